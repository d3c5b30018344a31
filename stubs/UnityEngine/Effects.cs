// Stand-in for the Unity engine's Light, LensFlare and ParticleSystem: they keep what the scripts set.
namespace UnityEngine {
	/// <summary>A light (kept, nothing else).</summary>
	public sealed class Light : Behaviour {
		public float intensity = 1f;
		public Color color = Color.white;
	}

	/// <summary>A lens flare (kept, nothing else).</summary>
	public sealed class LensFlare : Behaviour {
		public float brightness = 1f;
	}

	/// <summary>A particle effect: only whether it plays.</summary>
	public sealed class ParticleSystem : Component {
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}

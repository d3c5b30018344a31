// Stand-in for the Unity engine's AudioSource and AudioClip: silent playback that keeps time.
namespace UnityEngine {
	/// <summary>A sound of a known length in seconds.</summary>
	public sealed class AudioClip : Object {
		public float length { get; private set; }

		/// <summary>A clip the host makes for a scene.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Plays its clip silently: isPlaying holds until the clip's length has passed in real time (scaled by pitch) unless it loops.</summary>
	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float minDistance = 1f;
		[System.NonSerialized] bool playing, paused;
		[System.NonSerialized] float played, resumedAt;

		float Position { get { return played + (paused ? 0f : (Time.realtimeSinceStartup - resumedAt) * pitch); } }

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || Position < clip.length); } }

		/// <summary>Starts the clip, or resumes it when paused.</summary>
		public void Play() {
			if (!paused || !playing) played = 0f;
			playing = true;
			paused = false;
			resumedAt = Time.realtimeSinceStartup;
		}

		public void Pause() { if (playing && !paused) { played = Position; paused = true; } }
		public void Stop() { playing = paused = false; }

		/// <summary>A sound over the current one; nothing to keep.</summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
	}
}

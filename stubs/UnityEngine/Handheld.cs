// Stand-in for the Unity engine's Handheld: the phone's vibrator.
namespace UnityEngine {
	/// <summary>Counts the vibrations asked for (tests read Vibrations).</summary>
	public static class Handheld {
		public static int Vibrations { get; internal set; }
		public static void Vibrate() { Vibrations++; }
	}
}

// Stand-in for the Unity engine's Screen and SleepTimeout: a 1280x720 landscape screen.
namespace UnityEngine {
	/// <summary>The screen's size in pixels and its sleep setting (kept, nothing else).</summary>
	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	/// <summary>Values for Screen.sleepTimeout.</summary>
	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}
}

// Stand-in for the Unity engine's Time: simulated frame time, never the wall clock.
namespace UnityEngine {
	/// <summary>Frame and fixed-step times; the engine stand-in advances them by 1/30 s a frame.</summary>
	public static class Time {
		/// <summary>Real length of one simulated frame.</summary>
		public const float FrameLength = 1f / 30f;

		internal static float scaledTime, realTime, scaledDelta, fixedTime;
		internal static bool inFixedStep;
		internal static int frames;

		public static float time { get { return inFixedStep ? fixedTime : scaledTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get { return FrameLength; } }
		public static float realtimeSinceStartup { get { return realTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Reset() {
			scaledTime = realTime = scaledDelta = fixedTime = 0f;
			inFixedStep = false;
			frames = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}

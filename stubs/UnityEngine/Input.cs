// Stand-in for the Unity engine's Input: touches, the back key and the device's tilt, all fed by the host.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>The stage of a touch.</summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>Keys the scripts read (Escape is the phone's back key).</summary>
	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>One finger on the screen during a frame.</summary>
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		/// <summary>Seconds since the touch last changed: one frame here.</summary>
		public float deltaTime { get; set; }
	}

	/// <summary>Input of the current frame, taken from what the host queued (Engine.QueueTouches, Swipe, PressBack, SetTilt).</summary>
	public static class Input {
		internal static readonly Queue<Touch[]> queued = new Queue<Touch[]>();
		internal static bool backQueued;
		static Touch[] touches = new Touch[0];
		static bool backDown;

		public static Vector3 acceleration { get; internal set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && backDown; }

		internal static void NextFrame() {
			touches = queued.Count > 0 ? queued.Dequeue() : new Touch[0];
			for (int i = 0; i < touches.Length; i++) touches[i].deltaTime = Time.unscaledDeltaTime;
			backDown = backQueued;
			backQueued = false;
		}

		internal static void Reset() {
			queued.Clear();
			touches = new Touch[0];
			backQueued = backDown = false;
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}
}

// Stand-in for the Unity engine's MonoBehaviour: base of the game's scripts, with Invoke and coroutines.
using System;
using System.Collections;

namespace UnityEngine {
	/// <summary>A script; the engine calls its Awake, OnEnable, Start, Update, ... by name.</summary>
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started, enabledCalled;

		/// <summary>Calls the named method after a delay in seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, at = Time.time + time }); }

		/// <summary>Runs the routine now up to its first yield, then resumes it each frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.MoveNext();
			return c;
		}

		public static void print(object message) { Debug.Log(message); }
	}
}

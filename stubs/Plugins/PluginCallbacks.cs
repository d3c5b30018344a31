// Stand-in for the plug-ins' native side handing its answers back to the game: each arrives on a later frame of the engine's loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component on the hidden "~PluginCallbacks" object; its Update runs what Later queued before
/// that frame.
/// </summary>
public class PluginCallbacks : MonoBehaviour {
	private static PluginCallbacks runner;
	private static readonly List<Action> pending = new List<Action>();

	/// <summary>Runs the answer on the engine's next frame.</summary>
	public static void Later(Action answer) {
		if (runner == null) {
			// A new engine (or none yet): answers queued for the old one are dropped.
			pending.Clear();
			GameObject holder = new GameObject("~PluginCallbacks");
			runner = holder.AddComponent<PluginCallbacks>();
			UnityEngine.Object.DontDestroyOnLoad(holder);
		}
		pending.Add(answer);
	}

	private void Update() {
		Action[] due = pending.ToArray();
		pending.Clear();
		foreach (Action answer in due) {
			answer();
		}
	}
}

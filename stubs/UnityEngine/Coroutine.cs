// Stand-in for the Unity engine's Coroutine and yield instructions (WaitForSeconds).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Base of the things a coroutine can yield.</summary>
	public class YieldInstruction { }

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs inside it) and what it waits for.
	/// A yielded WWW holds the frame until its download is done, so simulated runs do not depend on the network's speed.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		float until;
		internal int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		/// <summary>Whether the coroutine may resume now (not in the frame it last ran).</summary>
		internal bool Ready() {
			if (frame == Time.frames) return false;
			if (waiting is WaitForSeconds) return Time.time >= until;
			if (waiting is WWW) { ((WWW)waiting).WaitDone(); return true; }
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			return true;
		}

		/// <summary>Runs the routine to its next yield.</summary>
		internal void MoveNext() {
			frame = Time.frames;
			waiting = null;
			try {
				while (stack.Count > 0) {
					IEnumerator top = stack.Peek();
					if (!top.MoveNext()) { stack.Pop(); continue; }
					if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
					waiting = top.Current;
					if (waiting is WaitForSeconds) until = Time.time + ((WaitForSeconds)waiting).seconds;
					return;
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			done = true;
		}
	}
}

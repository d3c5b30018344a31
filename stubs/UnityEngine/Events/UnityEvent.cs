// Stand-in for the Unity engine's UnityEvent: a list of listeners, as a button's onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	/// <summary>Calls its listeners in order; a copy made by Instantiate re-points listeners on copied objects.</summary>
	public class UnityEvent {
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) { listeners.Add(call); }
		public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }

		internal UnityEvent Copy(Dictionary<object, object> map) {
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (Action a in listeners) {
				object target;
				e.listeners.Add(a.Target != null && map.TryGetValue(a.Target, out target) ? (Action)Delegate.CreateDelegate(typeof(Action), target, a.Method) : a);
			}
			return e;
		}
	}
}

// Stand-in for the Unity engine's Object: base of every engine object, with its destroyed-equals-null rule.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Base of engine objects: name, Destroy, Instantiate, FindObjectsOfType; a destroyed object compares equal to null.</summary>
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public override bool Equals(object o) { return o == null ? destroyed : o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the frame, or after t seconds of scaled time.</summary>
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Keeps the object's whole hierarchy when a level loads.</summary>
		public static void DontDestroyOnLoad(Object obj) {
			GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
			while ((object)g.tr.parentTransform != null) g = g.tr.parentTransform.gameObject;
			g.keep = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }

		/// <summary>Every active scene object (GameObject or component) of the type; prefabs are never found.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.objects) {
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}
}

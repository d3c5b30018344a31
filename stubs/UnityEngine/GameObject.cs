// Stand-in for the Unity engine's GameObject: a named, tagged object holding components in a transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A scene object (or, made while Engine.MakingPrefabs is set, a prefab that never runs and is never found).</summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeSelfFlag = true, prefab, keep;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			prefab = Engine.MakingPrefabs;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!prefab) Engine.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && ((object)tr.parentTransform == null || tr.parentTransform.go.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		/// <summary>Activates or deactivates; newly active scripts wake (Awake, OnEnable), deactivated ones get OnDisable and lose their coroutines.</summary>
		public void SetActive(bool value) {
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy && !prefab && !destroyed) Engine.ActivityChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds a component; on an active scene object outside scene building it wakes at once. As in the engine, a second Rigidbody is refused (null).</summary>
		public Component AddComponent(Type type) {
			if (type == typeof(Rigidbody) && GetComponent<Rigidbody>() != null) return null;
			if (type == typeof(RectTransform) || (type.Namespace == "UnityEngine.UI" && !(tr is RectTransform))) {
				if (!(tr is RectTransform)) ReplaceTransform(new RectTransform());
				if (type == typeof(RectTransform)) return tr;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (!prefab) {
				Engine.Register(c);
				if (Engine.building == 0 && activeInHierarchy) Engine.Wake(c);
			}
			return c;
		}

		void ReplaceTransform(Transform n) {
			Transform o = tr;
			n.go = this;
			n.localPosition = o.localPosition; n.localRotation = o.localRotation; n.localScale = o.localScale;
			n.parentTransform = o.parentTransform;
			n.children.AddRange(o.children);
			foreach (Transform ch in n.children) ch.parentTransform = n;
			if ((object)o.parentTransform != null) o.parentTransform.children[o.parentTransform.children.IndexOf(o)] = n;
			components[components.IndexOf(o)] = n;
			tr = n;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T) return (T)(object)c; return default(T); }

		/// <summary>The first active scene object with that name, or the object at a path "a/b" from a root.</summary>
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string rootName = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject g in Engine.objects) {
					if ((object)g.tr.parentTransform != null || g.name != rootName || !g.activeSelfFlag) continue;
					Transform t = i < 0 ? g.tr : g.tr.Find(path.Substring(i + 1));
					if ((object)t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}

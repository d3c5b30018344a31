// Stand-in for the Unity engine's Component: something attached to a GameObject.
using System;

namespace UnityEngine {
	/// <summary>A part of a GameObject; forwards name, tag and component look-ups to it.</summary>
	public class Component : Object {
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}
}

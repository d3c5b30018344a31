using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders share to make objects as a scene file would hold them.
/// </summary>
public static class Build {

	/// <summary>A new object, a child of parent when one is given (prefab children stay prefab).</summary>
	public static GameObject Object(string name, GameObject parent = null) {
		GameObject g = new GameObject(name);
		if (parent != null) {
			g.transform.SetParent(parent.transform, false);
		}
		return g;
	}

	/// <summary>A new object at a local position.</summary>
	public static GameObject Object(string name, GameObject parent, Vector3 localPosition) {
		GameObject g = Object(name, parent);
		g.transform.localPosition = localPosition;
		return g;
	}

	/// <summary>A prefab: never runs and is never found; Instantiate makes scene objects of it.</summary>
	public static GameObject Prefab(string name) {
		return Engine.CreatePrefab(name);
	}

	public static Text Text(string name, GameObject parent, string text = "") {
		Text t = Object(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, GameObject parent) {
		return Object(name, parent).AddComponent<Image>();
	}

	/// <summary>A button with its image, wired to onClick as the inspector would.</summary>
	public static Button Button(string name, GameObject parent, Action onClick) {
		GameObject g = Object(name, parent);
		Image image = g.AddComponent<Image>();
		Button button = g.AddComponent<Button>();
		button.image = image;
		if (onClick != null) {
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>A box collider of this size (a trigger when asked).</summary>
	public static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false) {
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}
}

// Stand-in for the Unity engine's RectTransform: the transform of a UI element.
namespace UnityEngine {
	/// <summary>A UI transform: anchors at the parent's centre, pivot at the centre; anchoredPosition is the local position.</summary>
	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-s.x / 2f, -s.y / 2f, s.x, s.y); } }
	}
}

// Stand-in for the Unity engine's UI Image: a picture, possibly filled in part.
namespace UnityEngine.UI {
	/// <summary>A UI picture; keeps its sprite and fill amount (0..1).</summary>
	public sealed class Image : Graphic {
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}

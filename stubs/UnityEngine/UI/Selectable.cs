// Stand-in for the Unity engine's UI Selectable: base of the controls a person can use.
namespace UnityEngine.UI {
	/// <summary>A control with an interactable flag; image is its target picture (by default the Image on its object).</summary>
	public class Selectable : Behaviour {
		public bool interactable = true;
		Image targetImage;

		public Image image { get { return targetImage != null ? targetImage : GetComponent<Image>(); } set { targetImage = value; } }
	}
}

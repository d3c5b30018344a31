// Stand-in for the Unity engine's UI Text: a label.
namespace UnityEngine.UI {
	/// <summary>A UI label; keeps its text.</summary>
	public sealed class Text : Graphic {
		public string text = "";
	}
}

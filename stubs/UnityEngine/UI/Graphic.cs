// Stand-in for the Unity engine's UI Graphic: a coloured UI element.
namespace UnityEngine.UI {
	/// <summary>Base of Text and Image: a colour and the enabled flag.</summary>
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}
}

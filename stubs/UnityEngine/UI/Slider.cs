// Stand-in for the Unity engine's UI Slider: a value between a minimum and a maximum.
namespace UnityEngine.UI {
	/// <summary>A slider; value is kept within minValue..maxValue.</summary>
	public sealed class Slider : Selectable {
		public float minValue = 0f;
		public float maxValue = 1f;
		float current;

		public float value { get { return current; } set { current = value < minValue ? minValue : value > maxValue ? maxValue : value; } }
	}
}

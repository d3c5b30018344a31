// Stand-in for the Unity engine's UI Button: a clickable control with onClick listeners.
using UnityEngine.Events;

namespace UnityEngine.UI {
	/// <summary>A button; the host clicks it with Engine.Click (only when active, enabled and interactable).</summary>
	public sealed class Button : Selectable {
		/// <summary>The event type of onClick.</summary>
		public sealed class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

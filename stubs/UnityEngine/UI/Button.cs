// Stand-in for the Unity engine's UI Button: onClick listeners; the host or a test clicks it by
// calling onClick.Invoke() or Engine.Click(button).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Button : Selectable {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent {
		}

		ButtonClickedEvent click = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return click; } set { click = value; } }
	}
}

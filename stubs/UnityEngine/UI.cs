// Stand-in for the game engine (UnityEngine.UI, UnityEngine.Events): buttons, texts, images.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		// A listener's exception is logged, as the engine's event dispatch does.
		public void Invoke() {
			foreach (var c in calls.ToArray()) {
				try { c(); } catch (Exception e) { Engine.Fail(e); }
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Button : Behaviour {
		public class ButtonClickedEvent : UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
	public class Text : Behaviour {
		public string text = "";
	}
	public class Image : Behaviour {
		public Sprite sprite;
		[SerializeField] float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
}

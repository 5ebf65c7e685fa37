// Stand-in for the game engine (UnityEngine.EventSystems): the UI under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public static EventSystem current {
			get {
				foreach (var g in Engine.all) if (Engine.Active(g)) {
					var e = g.GetComponent<EventSystem>();
					if (e != null && e.enabled) return e;
				}
				return null;
			}
		}
		// The UI object the host put the pointer on (Engine.PointerDown), in the frame it is down.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			if (Engine.pointer && Engine.pointerUI != null) raycastResults.Add(new RaycastResult { gameObject = Engine.pointerUI });
		}
	}
	public class PointerEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) {}
	}
	public struct RaycastResult {
		public GameObject gameObject;
	}
}

// Stand-in for the Unity engine's event system types: the pointer handler interfaces a script can
// implement and PointerEventData; no pointer events are raised by the stand-in itself.
namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}
}

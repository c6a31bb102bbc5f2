// Stand-in for the Unity engine's UnityEngine.EventSystems: the pointer handler interfaces, PointerEventData
// and a bare EventSystem. No raycasting: the host (the example's taps, the tests) calls the handlers itself.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		/// <summary>Screen position of the pointer now.</summary>
		public Vector2 position { get; set; }
		/// <summary>Movement since the last event.</summary>
		public Vector2 delta { get; set; }
		/// <summary>Screen position where the press began.</summary>
		public Vector2 pressPosition { get; set; }
	}
}

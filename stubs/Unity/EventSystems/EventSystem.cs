// Stand-in for UnityEngine.EventSystems (the engine is not here): the event system of a device whose only touches
// are taps on UI objects (StandInEngine.Tap): the tapped object, or a clicked button, is selected, and during the tap
// the pointer is over it and a raycast finds it. Otherwise raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

		/// <summary>The enabled event system, or null when none is.</summary>
		public static EventSystem current
		{
			get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
		}

		public int pixelDragThreshold = 10;

		/// <summary>Set by a tap or a click: the object last tapped or clicked; and the one under the finger while a tap touches.</summary>
		internal static GameObject selected, pointerOver;

		public GameObject currentSelectedGameObject => selected;

		public bool IsPointerOverGameObject(int pointerId) { return pointerOver != null; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			if (pointerOver != null) raycastResults.Add(new RaycastResult { gameObject = pointerOver });
		}

		void OnEnable() { enabledSystems.Add(this); }

		void OnDisable() { enabledSystems.Remove(this); }
	}

	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }

	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

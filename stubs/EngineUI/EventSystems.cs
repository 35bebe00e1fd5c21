// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, PointerEventData and the
// handler interfaces) and UnityEngine.RectTransformUtility: not the engine; only the members the game's scripts call.
// There is no input module: the host sends pointer clicks and drags (Host.Click, Host.Drag in HostUI.cs), and they
// reach the handlers only while an enabled EventSystem is current, as in Unity.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// Enabled event systems, the current one first (Unity keeps the same list).
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		void OnEnable()
		{
			if (!systems.Contains(this)) systems.Add(this);
		}

		void OnDisable()
		{
			systems.Remove(this);
		}
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public enum InputButton { Left = 0 }

		/// <summary>Screen position of the pointer (pixels, y up from the bottom of the screen).</summary>
		public Vector2 position { get; set; }
		/// <summary>Movement since the last event of this pointer.</summary>
		public Vector2 delta { get; set; }
		public InputButton button => InputButton.Left;
		/// <summary>The camera of the canvas the press landed on (null for a screen-overlay canvas).</summary>
		public Camera pressEventCamera { get; internal set; }
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>
		/// The point of the rectangle's plane under a screen point, in the rectangle's local space. With no camera the
		/// canvas is a screen overlay, where world units are screen pixels.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin, direction;
			if (cam == null)
			{
				origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
				direction = Vector3.forward;
			}
			else if (!cam.ScreenRay(screenPoint, out origin, out direction))
				return false;

			// Intersect the ray with the plane through the rectangle facing its forward direction.
			Vector3 normal = rect.rotation * Vector3.forward;
			float along = Vector3.Dot(direction, normal);
			if (Mathf.Abs(along) < 1e-6f)
				return false;
			float t = Vector3.Dot(rect.position - origin, normal) / along;
			Vector3 hit = origin + direction * t;
			localPoint = rect.InverseTransformPoint(hit);
			return true;
		}
	}
}

// The stand-in's own host API (not part of Unity), UI part: pointer clicks and drags sent to the event handlers of
// an object, as Unity's event system sends them, and clicks at a point of the immediate-mode GUI.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StandIn
{
	public static partial class Host
	{
		/// <summary>
		/// A tap on the object at its own screen position (the centre of its transform through its canvas camera, or
		/// the main camera for an object outside a canvas). As in Unity the click goes to the nearest object from
		/// go upwards that has an active and enabled IPointerClickHandler (a Button runs its onClick when it is
		/// interactable), and to all such handlers on it. False, with nothing sent, when no enabled EventSystem is
		/// current, when go is inactive, or when nothing handles the click.
		/// </summary>
		public static bool Click(GameObject go)
		{
			if (!Reachable(go)) return false;
			GameObject target = HandlerFor<IPointerClickHandler>(go);
			if (target == null) return false;
			var data = NewPointer(go, ScreenPointOf(go));
			Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
			return true;
		}

		/// <summary>The object's own screen position (pixels, y up), where Click(GameObject) taps it.</summary>
		public static Vector2 ScreenPoint(GameObject go) => ScreenPointOf(go);

		/// <summary>
		/// A finger drag on the object from one screen point to another (pixels, y up) in five steps, a frame each: each step
		/// moves the pointer an equal part of the way, sends OnDrag (OnBeginDrag first, on the first step) with its
		/// position and delta, and steps a frame; OnEndDrag follows at the end point, with no frame after it. As in
		/// Unity, the events go to the nearest object from go upwards that has an active and enabled IDragHandler.
		/// False, with nothing sent, in the cases Click gives. Call it between frames.
		/// </summary>
		public static bool Drag(GameObject go, Vector2 from, Vector2 to)
		{
			if (!Reachable(go)) return false;
			GameObject target = HandlerFor<IDragHandler>(go);
			if (target == null) return false;
			var data = NewPointer(go, from);
			const int steps = 5;
			Vector2 previous = from;
			for (int i = 1; i <= steps; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
				data.position = p;
				data.delta = p - previous;
				previous = p;
				if (i == 1) Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
				Send<IDragHandler>(target, h => h.OnDrag(data));
				Step();
			}
			data.position = to;
			data.delta = Vector2.zero;
			Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
			return true;
		}

		/// <summary>
		/// A click at a point of the immediate-mode GUI (pixels, y down from the top of the screen): in the next frame,
		/// the first GUI.Button whose rect holds the point returns true.
		/// </summary>
		public static void ClickGUI(Vector2 point)
		{
			guiClick = point;
			guiClickFrame = Time.frameCount + 1;
		}

		static Vector2? guiClick;
		static int guiClickFrame;

		// For GUI.Button: is the host's click for this frame inside the rect? A click is used by one button only.
		internal static bool TakeGUIClick(Rect rect)
		{
			if (guiClick == null || guiClickFrame != Time.frameCount) return false;
			Vector2 p = guiClick.Value;
			if (p.x < rect.x || p.x >= rect.x + rect.width || p.y < rect.y || p.y >= rect.y + rect.height) return false;
			guiClick = null;
			return true;
		}

		// An event reaches go when an enabled event system is current and go is active.
		static bool Reachable(GameObject go) => go != null && go.activeInHierarchy && EventSystem.current != null;

		// Unity sends an event to a component when it is not a Behaviour, or is an active and enabled one.
		static bool Receives<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);

		static GameObject HandlerFor<T>(GameObject go) where T : IEventSystemHandler
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (var c in t.GetComponents<Component>())
					if (Receives<T>(c)) return t.gameObject;
			return null;
		}

		static void Send<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
		{
			foreach (var c in target.GetComponents<Component>())
			{
				if (!Receives<T>(c)) continue;
				try { call((T)(object)c); }
				catch (Exception e) { ReportException(e); }
			}
		}

		static PointerEventData NewPointer(GameObject go, Vector2 position)
		{
			var data = new PointerEventData();
			data.position = position;
			data.pressEventCamera = EventCamera(go);
			return data;
		}

		// The camera that sees go: its canvas's camera (null for an overlay canvas), or the main camera.
		static Camera EventCamera(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			return canvas != null ? canvas.worldCamera : Camera.main;
		}

		static Vector2 ScreenPointOf(GameObject go)
		{
			Camera cam = EventCamera(go);
			Vector3 p = go.transform.position;
			return cam != null ? cam.WorldToScreen(p) : new Vector2(p.x, p.y);
		}
	}
}

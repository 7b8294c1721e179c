// Stand-in for Unity's UIBehaviour, EventSystem and ExecuteEvents. The console's tap and drag come in through Tap and Drag:
// they send the pointer and drag events to the handlers on the element and above it, as a touch on it would.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public static class ExecuteEvents
	{
		public static bool Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			foreach (var h in handlers)
				try { functor(h, data); } catch (Exception e) { Debug.LogException(e); }
			return handlers.Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root?.transform; t != null; t = t.parent)
				if (t.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, Action<T, BaseEventData> functor) where T : IEventSystemHandler
		{
			var target = GetEventHandler<T>(root);
			Execute(target, data, functor);
			return target;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; private set; }
		protected override void OnEnable() => current = this;

		public static Vector2 Centre(GameObject go) => go.transform.TransformPoint(((RectTransform)go.transform).rect.center);

		static bool Inside(Transform t, Vector2 p)
		{
			var r = ((RectTransform)t).rect;
			Vector2 a = t.TransformPoint(r.min), b = t.TransformPoint(r.max);
			return p.x >= Math.Min(a.x, b.x) && p.x <= Math.Max(a.x, b.x) && p.y >= Math.Min(a.y, b.y) && p.y <= Math.Max(a.y, b.y);
		}

		// the front-most graphic that takes rays at a screen point: under an enabled canvas with an enabled raycaster,
		// inside every mask above it, no canvas group above it blocking rays
		public static GameObject Raycast(Vector2 p)
		{
			GameObject hit = null;
			void Walk(Transform t, bool rays)
			{
				if (t.GetComponent<Canvas>() is Canvas c) { if (!c.enabled) return; rays = t.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && r.enabled; }
				if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return;
				if (t.GetComponent<Mask>() is Mask m && m.isActiveAndEnabled && !Inside(t, p)) return;
				if (rays && t.GetComponent<Graphic>() is Graphic g && g.isActiveAndEnabled && g.raycastTarget && Inside(t, p)) hit = t.gameObject;
				foreach (var child in t.children.Where(x => x.gameObject.activeSelf).ToList()) Walk(child, rays);
			}
			foreach (var root in GameObject.all.Where(g => g.transform.parent == null && g.activeInHierarchy && g.GetComponent<Canvas>() != null).ToList())
				Walk(root.transform, false);
			return hit;
		}

		PointerEventData Press(GameObject hit, Vector2 position)
		{
			var data = new PointerEventData(this) { position = position, pressPosition = position };
			data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(hit, data, (h, d) => h.OnPointerDown((PointerEventData)d))
				?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
			return data;
		}

		void Release(GameObject hit, PointerEventData data)
		{
			ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp((PointerEventData)d));
			if (!data.dragging && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit))
				ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick((PointerEventData)d));
			if (!data.dragging) return;
			ExecuteEvents.ExecuteHierarchy<IDropHandler>(Raycast(data.position), data, (h, d) => h.OnDrop((PointerEventData)d));
			ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag((PointerEventData)d));
		}

		// a touch at the element's centre, on whatever takes it there; false if nothing does
		public bool Tap(GameObject go)
		{
			var hit = Raycast(Centre(go));
			if (hit != null) Release(hit, Press(hit, Centre(go)));
			return hit != null;
		}

		// a touch at the element's centre moved by delta in a few moves, then lifted
		public bool Drag(GameObject go, Vector2 delta, int moves = 5)
		{
			var hit = Raycast(Centre(go));
			if (hit == null) return false;
			var data = Press(hit, Centre(go));
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
			ExecuteEvents.Execute<IInitializePotentialDragHandler>(data.pointerDrag, data, (h, d) => h.OnInitializePotentialDrag((PointerEventData)d));
			for (int i = 0; i < moves; i++)
			{
				data.delta = delta / moves;
				data.position += data.delta;
				if (!data.dragging) ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
				data.dragging = true;
				ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag((PointerEventData)d));
			}
			Release(hit, data);
			return true;
		}
	}
}

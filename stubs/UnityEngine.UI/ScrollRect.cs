// Stand-in for Unity's ScrollRect: dragging moves the content (clamped, elastic or free), normalizedPosition maps to the
// content's place in the viewport, changes are announced once a frame and shown on the scrollbars, hidden when not needed.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public float elasticity = 0.1f;
		public Scrollbar horizontalScrollbar, verticalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity { get; set; }
		Vector2 dragStart, contentStart, previous;
		bool dragging;

		RectTransform view => viewport != null ? viewport : (RectTransform)transform;

		// the content's rect in the view's space, grown about its pivot to the view's size where smaller
		Rect ContentBounds()
		{
			var r = content.rect;
			Vector2 min = view.InverseTransformPoint(content.TransformPoint(r.min)), max = view.InverseTransformPoint(content.TransformPoint(r.max));
			var excess = view.rect.size - (max - min);
			for (int a = 0; a < 2; a++)
				if (excess[a] > 0) { min[a] -= excess[a] * content.pivot[a]; max[a] += excess[a] * (1 - content.pivot[a]); }
			return new Rect(min, max - min);
		}

		float Normalized(int axis)
		{
			Rect c = ContentBounds(), v = view.rect;
			var hidden = c.size[axis] - v.size[axis];
			return hidden <= 0 ? (v.min[axis] > c.min[axis] ? 1 : 0) : (v.min[axis] - c.min[axis]) / hidden;
		}

		public Vector2 normalizedPosition
		{
			get => new Vector2(Normalized(0), Normalized(1));
			set
			{
				for (int a = 0; a < 2; a++)
				{
					Rect c = ContentBounds(), v = view.rect;
					content.anchoredPosition[a] += v.min[a] - value[a] * (c.size[a] - v.size[a]) - c.min[a];
				}
			}
		}

		// how far the content must move back to stay over the view
		Vector2 Offset()
		{
			Rect c = ContentBounds(), v = view.rect;
			var offset = Vector2.zero;
			for (int a = 0; a < 2; a++)
				if (movementType != MovementType.Unrestricted && (a == 0 ? horizontal : vertical))
					offset[a] = c.min[a] > v.min[a] ? v.min[a] - c.min[a] : c.max[a] < v.max[a] ? v.max[a] - c.max[a] : 0;
			return offset;
		}

		Vector2 Local(PointerEventData e) => view.InverseTransformPoint(e.position);

		public void OnBeginDrag(PointerEventData e)
		{
			if (!IsActive()) return;
			dragging = true;
			dragStart = Local(e);
			contentStart = content.anchoredPosition;
		}

		public void OnDrag(PointerEventData e)
		{
			if (!dragging || !IsActive()) return;
			var target = contentStart + Local(e) - dragStart;
			var old = content.anchoredPosition;
			for (int a = 0; a < 2; a++) if (a == 0 ? horizontal : vertical) content.anchoredPosition[a] = target[a];
			var offset = Offset();
			for (int a = 0; a < 2; a++)
				if (movementType == MovementType.Clamped) content.anchoredPosition[a] += offset[a];
				else if (movementType == MovementType.Elastic && offset[a] != 0)
					content.anchoredPosition[a] += offset[a] * (1 - .55f / (1 + Mathf.Abs(offset[a]) * .55f / view.rect.size[a]));
		}

		public void OnEndDrag(PointerEventData e) => dragging = false;

		protected override void OnDisable() => dragging = false;

		void LateUpdate()
		{
			var dt = Time.unscaledDeltaTime;
			if (dragging && dt > 0) velocity = Vector2.Lerp(velocity, (content.anchoredPosition - previous) / dt, dt * 10);
			else velocity = Vector2.zero;
			// After a drag, Elastic closes a fixed share dt / elasticity of the gap each frame
			// (0.02 s frames with elasticity 0.1 close 20%), where Unity eases back with
			// SmoothDamp.
			if (!dragging && movementType == MovementType.Elastic) content.anchoredPosition += Offset() * Mathf.Min(1, dt / elasticity);
			Rect c = ContentBounds(), v = view.rect;
			horizontalScrollbar?.gameObject.SetActive(c.width > v.width + .01f);
			verticalScrollbar?.gameObject.SetActive(c.height > v.height + .01f);
			if (content.anchoredPosition == previous) return;
			previous = content.anchoredPosition;
			var n = normalizedPosition;
			// The scrollbars are only written to here; moving a scrollbar does not scroll the
			// content as it does in Unity.
			if (horizontalScrollbar != null) horizontalScrollbar.value = n.x;
			if (verticalScrollbar != null) verticalScrollbar.value = n.y;
			onValueChanged.Invoke(n);
		}
	}
}

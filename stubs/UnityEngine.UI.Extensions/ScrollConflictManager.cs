// Stand-in for Unity UI Extensions' ScrollConflictManager: on a scroll rect inside another, a drag mostly across its own
// scrolling direction goes to the parent scroll rect instead.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class ScrollConflictManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public ScrollRect ParentScrollRect;
		ScrollRect own;
		bool toParent;

		void Awake() => own = GetComponent<ScrollRect>();

		public void OnBeginDrag(PointerEventData eventData)
		{
			var across = own.horizontal ? Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x) : Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
			toParent = across && ParentScrollRect != null;
			if (!toParent) return;
			own.enabled = false;
			ParentScrollRect.OnBeginDrag(eventData);
		}

		public void OnDrag(PointerEventData eventData) { if (toParent) ParentScrollRect.OnDrag(eventData); }

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!toParent) return;
			ParentScrollRect.OnEndDrag(eventData);
			own.enabled = true;
			toParent = false;
		}
	}
}

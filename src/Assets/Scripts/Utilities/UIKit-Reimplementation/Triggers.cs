/*
 * Three MonoBehaviours that re-raise EventSystem begin-drag, end-drag and pointer-down callbacks
 * on their GameObject as UnityEvents, which CollectionView subscribes to on its scroll view and
 * scrollbars. The event fields are readonly, which Unity does not serialize, so listeners are
 * added in code rather than in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BravaNex.UIKit
{
    public class BeginDragEvent : UnityEvent<PointerEventData> { }

    public class BeginDragTrigger : MonoBehaviour, IBeginDragHandler
    {
        public readonly BeginDragEvent onBeginDrag = new BeginDragEvent();

        public void OnBeginDrag(PointerEventData data)
        {
            onBeginDrag.Invoke(data);
        }
    }

    public class EndDragEvent : UnityEvent<PointerEventData> { }

    public class EndDragTrigger : MonoBehaviour, IEndDragHandler
    {
        public readonly EndDragEvent onEndDrag = new EndDragEvent();

        public void OnEndDrag(PointerEventData data)
        {
            onEndDrag.Invoke(data);
        }
    }

    public class PointerDownEvent : UnityEvent<PointerEventData> { }

    public class PointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        public readonly PointerDownEvent onPointerDown = new PointerDownEvent();

        public void OnPointerDown(PointerEventData data)
        {
            onPointerDown.Invoke(data);
        }
    }
}

/*
 * Builds the ScrollView object tree in code. The root is transparent and carries a ScrollRect and
 * drag triggers. Under it sit a masked viewport holding the content, and horizontal and vertical
 * scrollbars. Element creates each RectTransform child with its anchors, pivot and size, and
 * AddScrollbar adds a bar's image, canvas group, triggers and Scrollbar. Build wires the viewport,
 * content and bars into the ScrollRect and returns the root without a parent.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;

// The prefab "ScrollView" that CollectionView loads from Resources, built in code:
// a scroll view with a masked viewport, its content and a scrollbar for each direction.
public static class ScrollView
{
    public static GameObject Build()
    {
        var scrollView = Element("ScrollView", null, Vector2.zero, Vector2.one, new Vector2(0.5f, 0.5f), Vector2.zero);
        // A fully transparent Image is still a raycast target, so drags on empty parts of the view
        // reach the ScrollRect.
        scrollView.AddComponent<Image>().color = Color.clear;
        var scrollRect = scrollView.AddComponent<ScrollRect>();
        scrollView.AddComponent<BeginDragTrigger>();
        scrollView.AddComponent<EndDragTrigger>();

        var viewport = Element("Viewport", scrollView.transform, Vector2.zero, Vector2.one, new Vector2(0, 1), Vector2.zero);
        viewport.AddComponent<Image>();
        // The viewport Image only defines the masked area and is not drawn.
        viewport.AddComponent<Mask>().showMaskGraphic = false;
        scrollRect.viewport = (RectTransform)viewport.transform;
        // Content stretches across the top edge with a top-left pivot. Its zero sizeDelta gives it
        // the viewport's width and zero height until something resizes it.
        scrollRect.content = (RectTransform)Element("Content", viewport.transform, new Vector2(0, 1), Vector2.one, new Vector2(0, 1), Vector2.zero).transform;
        // The horizontal bar runs the full width along the bottom, 20 units tall. The vertical bar
        // runs the full height along the right edge, 20 units wide.
        scrollRect.horizontalScrollbar = AddScrollbar("Scrollbar Horizontal", scrollView.transform, Vector2.zero, new Vector2(1, 0), Vector2.zero, new Vector2(0, 20));
        scrollRect.verticalScrollbar = AddScrollbar("Scrollbar Vertical", scrollView.transform, new Vector2(1, 0), Vector2.one, Vector2.one, new Vector2(20, 0));
        return scrollView;
    }

    static Scrollbar AddScrollbar(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 sizeDelta)
    {
        var scrollbar = Element(name, parent, anchorMin, anchorMax, pivot, sizeDelta);
        scrollbar.AddComponent<Image>();
        scrollbar.AddComponent<CanvasGroup>();
        scrollbar.AddComponent<BeginDragTrigger>();
        scrollbar.AddComponent<PointerDownTrigger>();
        return scrollbar.AddComponent<Scrollbar>();
    }

    static GameObject Element(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 sizeDelta)
    {
        var element = new GameObject(name, typeof(RectTransform));
        var rectTransform = (RectTransform)element.transform;
        // With worldPositionStays false, the anchors and size apply relative to the new parent. A
        // null parent leaves the object at the root.
        rectTransform.SetParent(parent, false);
        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
        rectTransform.pivot = pivot;
        rectTransform.sizeDelta = sizeDelta;
        return element;
    }
}

/*
 * Extension helpers for RectTransform. They turn normalized points into pivot-relative local
 * offsets, map points between transforms, reparent UI elements and measure world-space bounds.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class RectTransformExtensions {
		public static Vector2 LocalPositionForNormalizedPoint(
			this RectTransform rectTransform,
			Vector2 normalizedPoint) {
			// Local positions are measured from the pivot, so the pivot is subtracted before
			// scaling by the rect size.
			var pivotOffset = normalizedPoint - rectTransform.pivot;
			return pivotOffset.ScaledBy(rectTransform.rect.size);
		}

		public static Vector2 AnchoredPositionForLocalPoint(this RectTransform rectTransform, Vector2 point) {
			return rectTransform.anchoredPosition + point;
		}
		
		public static Vector2 TransformPoint(this RectTransform rectTransform, Vector2 point, RectTransform to) {
		    var localPoint = rectTransform.TransformPoint(point);
		    return to.InverseTransformPoint(localPoint);
		}

		public static void SetUIParent(this RectTransform rectTransform, Transform parent) {
			// Passing false keeps the local position, rotation and scale instead of the world
			// values, so the anchored layout survives reparenting.
			rectTransform.SetParent(parent, false);
		}

		public static Rect WorldSpaceRectangle(this RectTransform rectTransform) {
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right. So corner 3
			// minus corner 0 is the width, corner 1 minus corner 0 is the height, and the rect
			// starts at bottom-left.
			float width = corners[3].x - corners[0].x;
			float height = corners[1].y - corners[0].y;
			return new Rect(corners[0], new Vector2(width, height));
		}
	}
}

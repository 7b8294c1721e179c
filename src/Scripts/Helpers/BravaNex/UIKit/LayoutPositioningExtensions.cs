/*
 * Places a RectTransform so that a chosen normalized point of it, not necessarily its pivot, lands
 * at a given anchored position. It can also align one rect's point with a point of another rect by
 * going through the canvas's space.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class LayoutPositioningExtensions {
		public static void SetAnchoredPosition(
			this RectTransform rectTransform,
			Vector2 position,
			Vector2? referencePoint = null) {
			// With no reference point, the pivot's own normalized position is used.
			var referencePointOffset =
				rectTransform.LocalPositionForNormalizedPoint(referencePoint ?? rectTransform.pivot);
			rectTransform.anchoredPosition = position - referencePointOffset;
		}

		public static void SetAnchoredPosition(
			this RectTransform rectTransform,
			Vector2 position,
			ReferencePoint? referencePoint = null) {
			var point = referencePoint != null ? (Vector2?)referencePoint.Value.NormalizedPosition() : null;
			rectTransform.SetAnchoredPosition(position, point);
		}

		public static void SetOffset(
			this RectTransform rectTransform,
			ReferencePoint fromReferencePoint,
			ReferencePoint toReferencePoint,
			RectTransform ofRectTransform,
			Vector2 toOffset = default) {
			// Requires UICanvas.instance and a RectTransform parent, since both are dereferenced
			// below.
			var canvas = UICanvas.instance.rectTransform;
			var pointToReferenceInRect = ofRectTransform.LocalPositionForNormalizedPoint(
				toReferencePoint.NormalizedPosition());
			var pointToReferenceInCanvas = ofRectTransform.TransformPoint(pointToReferenceInRect, canvas);
			// toOffset is added after the point is taken into the canvas rect's space, so it is
			// measured in canvas units rather than in either rect's own space.
			var pointWithOffset = pointToReferenceInCanvas + toOffset;
			var parent = rectTransform.parent as RectTransform;
			var parentPoint = canvas.TransformPoint(pointWithOffset, parent);
			var anchorMin = rectTransform.GetAnchors().min;
			var anchoredPosition = LayoutUtilities.ConvertAnchoredPosition(parentPoint, parent.pivot, anchorMin, parent.rect.size);
			rectTransform.SetAnchoredPosition(anchoredPosition, fromReferencePoint);
		}
	}
}

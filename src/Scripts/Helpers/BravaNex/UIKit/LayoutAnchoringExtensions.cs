/*
 * Sets a RectTransform's anchors from named points and lines, then places it relative to them.
 * Each public helper picks an Anchors value and a reference point and funnels into the private
 * AnchorTo. That method writes the anchors first, optionally moves the pivot onto the reference
 * point, and only then sets the anchored position, since that position is measured against the
 * anchors just written. Anchors holds min and max as normalized points of the parent's rect.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class LayoutAnchoringExtensions {
		public static Anchors GetAnchors(this RectTransform rectTransform) {
			return new Anchors(rectTransform.anchorMin, rectTransform.anchorMax);
		}

		public static void AnchorToStretchInParent(this RectTransform rectTransform) {
			rectTransform.AnchorTo(Anchors.FullyStretched(), ReferencePoint.Center, Vector2.zero, false);
			// Stretched anchors alone keep the old sizeDelta as extra size, so zeroing it makes
			// the rect match the parent exactly.
			rectTransform.SetDimensionValues(Vector2.zero);
		}

		/// <summary>
		/// Proportion 0.5 gives anchors (0.25, 0.25) to (0.75, 0.75); sizeDelta is left untouched
		/// here.
		/// </summary>
		public static void AnchorToProportionallyStretchInParent(this RectTransform rectTransform, float proportion) {
			rectTransform.AnchorTo(Anchors.CenteredStretchedTo(proportion), ReferencePoint.Center, Vector2.zero, false);
		}

		public static void AnchorToStretchAlong(this RectTransform rectTransform, ReferenceLine referenceLine, bool adjustPivot = false) {
			rectTransform.AnchorTo(Anchors.StretchedAlong(referenceLine), referenceLine.Center(), Vector2.zero, adjustPivot);
		}

		public static void AnchorTo(this RectTransform rectTransform, ReferencePoint referencePoint, Vector2? offset = null, bool adjustPivot = false) {
			// Min and max coincide at the point, so the rect's size comes from sizeDelta alone.
			var anchors = Anchors.For(referencePoint);
			rectTransform.AnchorTo(anchors, referencePoint, offset ?? Vector2.zero, adjustPivot);
		}

		public static void SetAnchorsTo(this RectTransform rectTransform, Anchors anchors) {
			rectTransform.anchorMin = anchors.min;
			rectTransform.anchorMax = anchors.max;
		}

		private static void AnchorTo(
			this RectTransform rectTransform,
			Anchors anchors,
			ReferencePoint referencePoint,
			Vector2 offset,
			bool adjustPivot) {
			rectTransform.SetAnchorsTo(anchors);
			var normalizedPoint = referencePoint.NormalizedPosition();
			if (adjustPivot) {
				rectTransform.pivot = normalizedPoint;
			}
			rectTransform.SetAnchoredPosition(offset, normalizedPoint);
		}
	}

	public struct Anchors {
		public readonly Vector2 min;
		public readonly Vector2 max;

		public Anchors(Vector2 min, Vector2 max) {
			this.min = min;
			this.max = max;
		}

		public static Anchors FullyStretched() {
			return CenteredStretchedTo(1);
		}

		/// <summary>
		/// Centered on (0.5, 0.5): proportion 1 spans 0 to 1, and proportions above 1 reach outside
		/// the parent.
		/// </summary>
		public static Anchors CenteredStretchedTo(float proportion) {
			var size = Vector2.one * proportion;
			var lowerAnchor = ReferencePoint.Center.NormalizedPosition() - (size / 2f);
			var higherAnchor = ReferencePoint.Center.NormalizedPosition() + (size / 2f);
			return new Anchors(lowerAnchor, higherAnchor);
		}

		/// <summary>
		/// Anchors run between the line's two ends, e.g. Top is (0, 1) to (1, 1) and
		/// CentralVertical is (0.5, 0) to (0.5, 1), so the rect stretches along that axis only.
		/// </summary>
		public static Anchors StretchedAlong(ReferenceLine referenceLine) {
			switch (referenceLine) {
				case ReferenceLine.Top:
					return new Anchors(Corner.TopLeft.NormalizedPosition(), Corner.TopRight.NormalizedPosition());
				case ReferenceLine.Bottom:
					return new Anchors(Corner.BottomLeft.NormalizedPosition(), Corner.BottomRight.NormalizedPosition());
				case ReferenceLine.Left:
					return new Anchors(Corner.BottomLeft.NormalizedPosition(), Corner.TopLeft.NormalizedPosition());
				case ReferenceLine.Right:
					return new Anchors(Corner.BottomRight.NormalizedPosition(), Corner.TopRight.NormalizedPosition());
				case ReferenceLine.CentralHorizontal:
					return new Anchors(Edge.Left.NormalizedCenterPosition(), Edge.Right.NormalizedCenterPosition());
				case ReferenceLine.CentralVertical:
					return new Anchors(Edge.Bottom.NormalizedCenterPosition(), Edge.Top.NormalizedCenterPosition());
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		public static Anchors For(ReferencePoint referencePoint) {
			var position = referencePoint.NormalizedPosition();
			return new Anchors(position, position);
		}
	}
}

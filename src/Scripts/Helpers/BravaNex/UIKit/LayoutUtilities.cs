/*
 * Re-expresses an anchored position against a different anchor. It adds the old anchor's offset,
 * scaled by the parent size, and subtracts the new anchor's offset.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class LayoutUtilities {
		public static Vector2 ConvertAnchoredPosition(Vector2 point, Vector2 fromAnchorPoint, Vector2 toAnchorPoint, Vector2 parentSize) {
			var fromOffset = fromAnchorPoint.ScaledBy(parentSize);
			var toOffset = toAnchorPoint.ScaledBy(parentSize);
			var anchoredPoint = fromOffset + point;
			return anchoredPoint - toOffset;
		}
	}
}

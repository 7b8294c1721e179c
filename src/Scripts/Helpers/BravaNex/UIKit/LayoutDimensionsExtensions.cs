/*
 * Sets a RectTransform's width or height by writing sizeDelta, optionally derived from a dimension
 * of itself, another rect or its parent. The MatchDimension overloads read the source rect's
 * current size, apply the multiplier and then the offset, and all end in SetDimensionValue.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class LayoutDimensionsExtensions {
		public static void MatchDimension(
			this RectTransform rectTransform,
			Dimension dimension,
			Dimension toDimension,
			RectTransform ofRectTransform,
			float offset = 0f,
			float multiplier = 1f) {
			var value = DimensionValue(toDimension, ofRectTransform.rect.size);
			// A source width of 200 with multiplier 0.5 and offset 10 gives 110.
			var newValue = multiplier * value + offset;
			rectTransform.SetDimensionValue(dimension, newValue);
		}

		public static void MatchDimension(
			this RectTransform rectTransform,
			Dimension dimension,
			Dimension toDimension,
			float offset = 0f,
			float multiplier = 1f) {
			rectTransform.MatchDimension(dimension, toDimension, rectTransform, offset: offset, multiplier: multiplier);
		}

		public static void MatchDimensionWithParent(
			this RectTransform rectTransform,
			Dimension dimension,
			float offset = 0f,
			float multiplier = 1f) {
			// Requires a RectTransform parent; otherwise parent is null and reading its rect
			// throws.
			var parent = rectTransform.parent as RectTransform;
			rectTransform.MatchDimension(dimension, dimension, parent, offset: offset, multiplier: multiplier);
		}

		public static void MatchDimensionsWithParent(this RectTransform rectTransform) {
			rectTransform.MatchDimensionsWithParent(Vector2.zero);
		}

		public static void MatchDimensionsWithParent(
			this RectTransform rectTransform,
			Vector2 offset) {
			rectTransform.MatchDimensionWithParent(Dimension.Width, offset: offset.x, multiplier: 1f);
			rectTransform.MatchDimensionWithParent(Dimension.Height, offset: offset.y, multiplier: 1f);
		}

		public static void SetDimensionValues(this RectTransform rectTransform, Vector2 values) {
			rectTransform.SetDimensionValue(Dimension.Width, values.x);
			rectTransform.SetDimensionValue(Dimension.Height, values.y);
		}

		/// <summary>
		/// sizeDelta equals the actual size only when the anchors on that axis coincide; with
		/// stretched anchors the value is added to the anchor span.
		/// </summary>
		public static void SetDimensionValue(this RectTransform rectTransform, Dimension dimension, float value) {
			// Values other than Width and Height leave sizeDelta unchanged.
			switch (dimension) {
				case Dimension.Width:
					rectTransform.sizeDelta = new Vector2(value, rectTransform.sizeDelta.y);
					break;
				case Dimension.Height:
					rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, value);
					break;
			}
		}

		static private float DimensionValue(Dimension dimension, Vector2 vector) {
			// Any value other than Width reads the y component.
			var index = (dimension == Dimension.Width) ? 0 : 1;
			return vector[index];
		}
	}
}

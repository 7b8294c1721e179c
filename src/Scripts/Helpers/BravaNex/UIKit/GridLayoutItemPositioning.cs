/*
 * Converts between item indices and positions along one scroll axis of a grid, using padding, item
 * size, spacing and pivot. SnapPosition rounds a position to the nearest index and turns it back
 * into that item's position. AxisValue picks the x or y component for the chosen axis, and the
 * other coordinate is always set to the padding on that axis.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
	public class GridLayoutItemPositioning
	{
		private readonly ScrollAxis scrollAxis;
		private readonly Vector2 padding;
		private readonly Vector2 itemSize;
		private readonly Vector2 vectorToPivot;
		private readonly Vector2 spacing;

		public GridLayoutItemPositioning(
			ScrollAxis scrollAxis,
			RectOffset padding,
			Vector2 itemSize,
			Vector2 itemPivot,
			Vector2 spacing)
		{
			this.scrollAxis = scrollAxis;
			// Only the left and top padding are kept; right and bottom are never used.
			this.padding = new Vector2(padding.left, padding.top);
			this.itemSize = itemSize;
			this.spacing = spacing;
			// The pivot is shifted by -1 in y. For example, pivot (0.5, 0.5) gives (0.5, -0.5), so
			// along a vertical axis the offset is minus half an item.
			vectorToPivot = new Vector2(0f, -1f) + itemPivot;
		}

		private float paddingAlongAxis
		{
			get { return AxisValue(padding, scrollAxis); }
		}

		private float itemSizeAlongAxis
		{
			get { return AxisValue(itemSize, scrollAxis); }
		}

		private float spacingAlongAxis
		{
			get { return AxisValue(spacing, scrollAxis); }
		}

		private float normalizedOffsetToPivotAlongAxis
		{
			get { return AxisValue(vectorToPivot, scrollAxis); }
		}

		public Vector2 SnapPosition(Vector2 position)
		{
			var index = IndexForItemAtPosition(position);
			return PositionForItemAtIndex(index);
		}

		public Vector2 PositionForItemAtIndex(int index)
		{
			var position = PositionForItemAtIndex(
				index,
				paddingAlongAxis,
				itemSizeAlongAxis,
				spacingAlongAxis,
				normalizedOffsetToPivotAlongAxis);
			// The cross-axis coordinate is the padding, not a value computed from the index.
			return (scrollAxis == ScrollAxis.Horizontal)
				? new Vector2(position, padding.y)
				: new Vector2(padding.x, position);
		}

		public int IndexForItemAtPosition(Vector2 position)
		{
			var value = AxisValue(position, scrollAxis);
			return IndexForItemAtPosition(
				value,
				paddingAlongAxis,
				itemSizeAlongAxis,
				spacingAlongAxis,
				normalizedOffsetToPivotAlongAxis);
		}

		private float PositionForItemAtIndex(
			int index,
			float padding,
			float itemSize,
			float spacing,
			float normalizedOffsetToPivot)
		{
			// For example, padding 10, size 100, spacing 20 and offset 0.5 give index 2 at 10 + 2
			// * 120 + 50 = 300.
			return padding + index * (itemSize + spacing) + normalizedOffsetToPivot * itemSize;
		}

		private int IndexForItemAtPosition(
			float position,
			float padding,
			float itemSize,
			float spacing,
			float normalizedOffsetToPivot)
		{
			// This inverts the formula above. Position 350 gives (350 - 10 - 50) / 120 ≈ 2.4,
			// which rounds to 2. The result is not clamped, so positions before the first item
			// give negative indices.
			return Mathf.RoundToInt((position - padding - normalizedOffsetToPivot * itemSize) / (itemSize + spacing));
		}

		private float AxisValue(Vector2 vector, ScrollAxis axis)
		{
			return (axis == ScrollAxis.Horizontal) ? vector.x : vector.y;
		}
	}
}

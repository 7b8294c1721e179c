/*
 * Maps each corner to its position in a unit square whose origin is the bottom-left, so TopRight
 * is (1, 1); undefined values throw.
 */
using System;
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class CornerExtensions {
		public static Vector2 NormalizedPosition(this Corner corner) {
			switch (corner) {
				case Corner.TopLeft:
					return new Vector2(0, 1);
				case Corner.TopRight:
					return new Vector2(1, 1);
				case Corner.BottomLeft:
					return new Vector2(0, 0);
				case Corner.BottomRight:
					return new Vector2(1, 0);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}

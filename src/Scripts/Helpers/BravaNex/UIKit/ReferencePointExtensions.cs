/*
 * Converts a reference point to normalized coordinates in the unit square with origin at
 * bottom-left. It reuses the corner and edge mappings, so all three enums agree on positions;
 * Center is (0.5, 0.5), and undefined values throw.
 */
using System;
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class ReferencePointExtensions {
		/// <summary>
		/// The anchoring and positioning helpers use this as their shared coordinate system for
		/// anchors, pivots and reference points.
		/// </summary>
		public static Vector2 NormalizedPosition(this ReferencePoint referencePoint) {
			switch (referencePoint) {
				case ReferencePoint.TopLeft:
					return Corner.TopLeft.NormalizedPosition();
				case ReferencePoint.TopRight:
					return Corner.TopRight.NormalizedPosition();
				case ReferencePoint.BottomLeft:
					return Corner.BottomLeft.NormalizedPosition();
				case ReferencePoint.BottomRight:
					return Corner.BottomRight.NormalizedPosition();
				case ReferencePoint.Top:
					return Edge.Top.NormalizedCenterPosition();
				case ReferencePoint.Bottom:
					return Edge.Bottom.NormalizedCenterPosition();
				case ReferencePoint.Left:
					return Edge.Left.NormalizedCenterPosition();
				case ReferencePoint.Right:
					return Edge.Right.NormalizedCenterPosition();
				case ReferencePoint.Center:
					return new Vector2(0.5f, 0.5f);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}

/*
 * Maps a reference line to the point at its middle: each border line gives that edge's midpoint,
 * and both central lines give the center; undefined values throw.
 */
using System;

namespace BravaNex.UIKit
{
	public static class ReferenceLineExtensions {
		public static ReferencePoint Center(this ReferenceLine line) {
			switch (line) {
				case ReferenceLine.Top:
					return ReferencePoint.Top;
				case ReferenceLine.Bottom:
					return ReferencePoint.Bottom;
				case ReferenceLine.Left:
					return ReferencePoint.Left;
				case ReferenceLine.Right:
					return ReferencePoint.Right;
				case ReferenceLine.CentralVertical:
				case ReferenceLine.CentralHorizontal:
					return ReferencePoint.Center;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}

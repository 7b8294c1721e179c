/*
 * Maps each edge to its midpoint in a unit square with the origin at bottom-left, so Left is (0,
 * 0.5); undefined values throw.
 */
using System;
using UnityEngine;

namespace BravaNex.UIKit
{
	public static class EdgeExtensions {
		public static Vector2 NormalizedCenterPosition(this Edge edge) {
			switch (edge) {
				case Edge.Top:
					return new Vector2(0.5f, 1);
				case Edge.Bottom:
					return new Vector2(0.5f, 0);
				case Edge.Left:
					return new Vector2(0, 0.5f);
				case Edge.Right:
					return new Vector2(1, 0.5f);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}

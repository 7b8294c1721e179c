/*
 * Component-wise vector products returned as new values, leaving the receiver unchanged.
 */
namespace BravaNex
{
	using UnityEngine;

	public static class VectorExtensions {
		public static Vector2 ScaledBy(this Vector2 vector, Vector2 other) {
			// The 2D case goes through Vector3 with z as 0, then drops z on return.
			return ((Vector3)vector).ScaledBy((Vector3)other);
		}

		public static Vector3 ScaledBy(this Vector3 vector, Vector3 other) {
			var result = vector;
			result.Scale(other);
			return result;
		}
	}
}

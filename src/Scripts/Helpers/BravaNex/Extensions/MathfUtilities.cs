/*
 * Float comparisons that count a difference only once it passes a tolerance, plus a helper for the
 * fractional part of a number.
 */
using UnityEngine;

namespace BravaNex
{
	public static class MathfUtilities {
		public static bool IsGreater(float first, float second) {
			return IsGreater(first, second, Mathf.Epsilon);
		}

		public static bool IsGreater(float first, float second, float epsilon) {
			return (first - second) > epsilon;
		}

		public static bool IsLess(float first, float second) {
			return IsLess(first, second, Mathf.Epsilon);
		}

		public static bool IsLess(float first, float second, float epsilon) {
			return (first - second) < -epsilon;
		}

		/// <summary>
		/// Casting to int truncates toward zero, so -2.75 gives -0.75 and the sign is kept.
		/// </summary>
		public static float DecimalPart(float number) {
			return number - ((int)number);
		}
	}
}

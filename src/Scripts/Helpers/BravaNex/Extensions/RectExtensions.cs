/*
 * Tests whether a point lies in a rectangle, counting it inside when it is at most epsilon beyond
 * any edge; with epsilon 0.1, x = max.x + 0.05 passes.
 */
namespace BravaNex
{
	public static class RectExtensions {

		public static bool ContainsWithPrecision(this UnityEngine.Rect rect, UnityEngine.Vector2 point, float epsilon) {
			if (MathfUtilities.IsLess(point.x, rect.min.x, epsilon)) {
				return false;
			}
			if (MathfUtilities.IsGreater(point.x, rect.max.x, epsilon)) {
				return false;
			}
			if (MathfUtilities.IsGreater(point.y, rect.max.y, epsilon)) {
				return false;
			}
			if (MathfUtilities.IsLess(point.y, rect.min.y, epsilon)) {
				return false;
			}
			return true;
		}
	}
}

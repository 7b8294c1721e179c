/*
 * Names the four corners of a rectangle.
 */
namespace BravaNex.UIKit
{
	public enum Corner { TopLeft, TopRight, BottomLeft, BottomRight }
}

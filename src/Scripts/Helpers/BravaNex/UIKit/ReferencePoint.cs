/*
 * Nine named points, listed row by row from top left to bottom right.
 */
namespace BravaNex.UIKit
{
	public enum ReferencePoint { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
}

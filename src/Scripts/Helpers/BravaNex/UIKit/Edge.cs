/*
 * Names the four edges of a rectangle.
 */
namespace BravaNex.UIKit
{
	public enum Edge { Top, Bottom, Left, Right }
}

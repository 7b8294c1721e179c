/*
 * Chooses horizontal or vertical as a scrolling direction.
 */
namespace BravaNex.UIKit
{
	public enum ScrollAxis { Horizontal, Vertical }
}

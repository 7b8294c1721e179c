/*
 * Chooses between a rectangle's width and its height.
 */
namespace BravaNex.UIKit
{
	public enum Dimension { Width, Height }
}

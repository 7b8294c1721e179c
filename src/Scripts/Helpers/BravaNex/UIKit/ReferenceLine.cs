/*
 * Rect edges and centre lines; Horizontal equals Left, Vertical equals Top.
 */
namespace BravaNex.UIKit
{
	public enum ReferenceLine { Top, Bottom, Left, Right, CentralHorizontal, CentralVertical, Horizontal = Left, Vertical = Top }
}

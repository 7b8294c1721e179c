/*
 * Three positions, left, centre or right, for snapping.
 */
namespace BravaNex.UIKit
{
    public enum SnapPosition { Left, Center, Right }
}

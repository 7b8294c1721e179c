/*
 * Scales and fades every cell according to how far it is, along the scroll axis, from a focal
 * point in the visible area. UpdateLayout finds that point in content coordinates from the current
 * scroll position and the view size. It measures each cell's distance to the point and blends
 * between the in-focus and on-edge attributes. Prepare simply runs the same update.
 */
using System.Linq;
using UnityEngine;

namespace BravaNex.UIKit
{
    public class FocusedCollectionViewLayoutController : CollectionViewLayoutController
    {
        public Vector2 focalPoint = ReferencePoint.Center.NormalizedPosition();
        /// <summary>
        /// Distance in content units at which a cell is fully at cellAttributesOnEdge; nearer cells
        /// are blended toward cellAttributesInFocus.
        /// </summary>
        public float focalRadius = 200;

        public CollectionViewCellLayoutAttributes
          cellAttributesOnEdge = new CollectionViewCellLayoutAttributes(alpha: 0.3f, scale: 0.6f * Vector2.one);

        public CollectionViewCellLayoutAttributes
          cellAttributesInFocus = new CollectionViewCellLayoutAttributes(alpha: 1f, scale: Vector2.one);

        public override void Prepare()
        {
            UpdateLayout();
        }
        
        public override void UpdateLayout()
        {
            var anchoredOffset = collectionView.DenormalizeOffset(collectionView.normalizedPosition);
            // The normalized focal point is shifted by (0, -1) and then scaled by the view's rect
            // size. This turns it into an offset that is added to the anchored scroll offset.
            var focalOffset = (new Vector2(0f, -1f) + focalPoint).ScaledBy(collectionView.rectTransform.rect.size);
            var focalPointInContentView = anchoredOffset + focalOffset;
            collectionView.cells.ForEach(cell =>
                                         {
                                             // Only the component along the scroll axis counts.
                                             // Cells offset across the axis are treated as in
                                             // focus.
                                             var focalOffsetToCell = focalPointInContentView - cell.rectTransform.anchoredPosition;
                                             var offsetAlongScrollAxis = collectionView.scrollAxis == ScrollAxis.Horizontal
                                                 ? focalOffsetToCell.x
                                                 : focalOffsetToCell.y;
                                             // The distance is divided by the radius and clamped
                                             // to 0..1. With a radius of 200, a cell 100 away
                                             // gives t = 0.5, halfway between the two attribute
                                             // sets. A cell 200 or more away gets exactly the
                                             // on-edge attributes.
                                             var focalDistanceInTermsOfRadius = Mathf.Abs(offsetAlongScrollAxis) / focalRadius;
                                             var focalInterpolationScalar = Mathf.Clamp01(focalDistanceInTermsOfRadius);
                                             var cellAttributes = CollectionViewCellLayoutAttributes.Lerp(
                                               from: cellAttributesInFocus,
                                               to: cellAttributesOnEdge,
                                               t: focalInterpolationScalar
                                             );

                                             // The z scale is kept at 1 and only x and y come from
                                             // the blend.
                                             cell.rectTransform.localScale = new Vector3(cellAttributes.scale.x,
                                                                                         cellAttributes.scale.y,
                                                                                         1f);
                                             cell.canvasGroup.alpha = cellAttributes.alpha;
                                         });
        }
    }
}

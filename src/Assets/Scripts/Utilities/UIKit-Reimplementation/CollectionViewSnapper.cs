/*
 * Adjusts where a dragged CollectionView comes to rest so that it lines up with a grid cell. On
 * Awake it finds the CollectionView on the same GameObject and listens for the end of a drag
 * inside bounds. The handler converts the target position to a content offset and shifts it by the
 * chosen snap edge. It then snaps the offset to the grid and shifts it back. The result is written
 * into the event's target position.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
    public class CollectionViewSnapper : MonoBehaviour
    {
        private CollectionView collectionView;
        public ReferencePoint itemPivot = ReferencePoint.Center;
        public SnapPosition snapPosition = SnapPosition.Center;

        /// <summary>
        /// Needs a CollectionView on the same GameObject. The listener added here is removed in
        /// OnDestroy.
        /// </summary>
        private void Awake()
        {
            collectionView = GetComponent<CollectionView>();
            collectionView.onEndDragInsideBounds.AddListener(SnapTargetPosition);
        }
        
        private void OnDestroy()
        {
            collectionView.onEndDragInsideBounds.RemoveListener(SnapTargetPosition);
        }

        private void SnapTargetPosition(CollectionView.EndDragInsideBoundsEventData data)
        {
            var layout = new GridLayoutItemPositioning(collectionView.scrollAxis,
                                                       collectionView.layout.padding,
                                                       collectionView.layout.cellSize,
                                                       itemPivot.NormalizedPosition(),
                                                       collectionView.layout.spacing);

            // The shift by AlignmentOffset is removed before snapping and added back after. This
            // puts the cell pivot at the chosen left, centre or right point of the view, rather
            // than at the view's origin.
            var denormalizedOffset = collectionView.DenormalizeOffset(data.targetNormalizedPosition);
            var viewAnchoredOffset = denormalizedOffset - AlignmentOffset();
            var snappedOffset = layout.SnapPosition(viewAnchoredOffset);
            var offsetToMoveToToShowSnappedOffsetAtSnap = snappedOffset + AlignmentOffset();
            var normalizedOffset = collectionView.NormalizeOffset(offsetToMoveToToShowSnappedOffsetAtSnap);
            
            data.ChangeTargetNormalizedPosition(normalizedOffset);
        }

        /// <summary>
        /// Shifts only along x. On an 800-wide view, Right gives (-800, 0) and Center gives (-400,
        /// 0). Any other SnapPosition value throws.
        /// </summary>
        private Vector2 AlignmentOffset()
        {
            var collectionViewSize = collectionView.rectTransform.rect.size;

            switch (snapPosition)
            {
                case SnapPosition.Left:
                    return Vector2.zero;
                case SnapPosition.Right:
                    return new Vector2(-collectionViewSize.x, 0);
                case SnapPosition.Center:
                    return new Vector2(-collectionViewSize.x / 2, 0);
            }

            throw new System.IndexOutOfRangeException();
        }
    }
}

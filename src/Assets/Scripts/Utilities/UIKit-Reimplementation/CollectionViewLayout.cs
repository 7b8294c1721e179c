/*
 * Supplies the pieces that CollectionView puts together: a grid layout that raises an event after
 * each layout pass, a per-cell alpha and scale value with interpolation, the abstract controller
 * that CollectionView wires to layout and scroll events, and a DOTween animator for the normalized
 * scroll position. The animator writes through CollectionView.SetNormalizedPosition with animated
 * false. It keeps at most one tween, killing it before starting another, on completion, or once
 * the position leaves the allowed overflow band.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class CollectionViewLayout : GridLayoutGroup
    {
        public UnityEvent onLayoutUpdated = new UnityEvent();

        /// <summary>
        /// Unity places the horizontal axis before the vertical one, so by this point both axes are
        /// laid out when listeners such as Prepare run.
        /// </summary>
        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();
            onLayoutUpdated.Invoke();
        }
    }
    
    public struct CollectionViewCellLayoutAttributes
    {
        public readonly float alpha;
        public readonly Vector2 scale;

        public CollectionViewCellLayoutAttributes(float alpha, Vector2 scale)
        {
            this.alpha = alpha;
            this.scale = scale;
        }

        /// <summary>
        /// Both Mathf.Lerp and Vector2.Lerp clamp t to 0..1. Alpha 0→1 and scale (1,1)→(2,2) at t
        /// 0.25 give 0.25 and (1.25,1.25).
        /// </summary>
        public static CollectionViewCellLayoutAttributes Lerp(CollectionViewCellLayoutAttributes from,
                                                              CollectionViewCellLayoutAttributes to,
                                                              float t)
        {
            var alpha = Mathf.Lerp(from.alpha, to.alpha, t);
            var scale = Vector2.Lerp(from.scale, to.scale, t);

            return new CollectionViewCellLayoutAttributes(alpha, scale);
        }
    }

    /// <summary>
    /// CollectionView sets collectionView on assignment, calls UpdateLayout on each scroll change
    /// and calls Prepare after each layout pass.
    /// </summary>
    public abstract class CollectionViewLayoutController
    {
        public CollectionView collectionView;

        public abstract void Prepare();

        public abstract void UpdateLayout();
    }

    [Serializable]
    public class CollectionViewScrollAnimator
    {
        private readonly CollectionView collectionView;

        private DG.Tweening.Tween tween;
        /// <summary>
        /// Measured in content units per second along the scroll axis.
        /// </summary>
        public float scrollSpeed = 1000f;
        public float minimumSlowdownDuration = 0.6f;
        /// <summary>
        /// Fraction of the collection view's own rect size that the position may pass beyond 0..1
        /// before the tween is stopped.
        /// </summary>
        public float overflowPercentBeforeBumpingBack = 0.2f;

        public CollectionViewScrollAnimator(CollectionView collectionView)
        {
            this.collectionView = collectionView;
        }

        /// <summary>
        /// Kills any running tween first, so only one tween drives the position at a time.
        /// </summary>
        public void AnimateTo(Vector2 normalizedPosition)
        {
            StopAnimation();
            tween = CreateNormalizedScrollToTween(normalizedPosition);
            tween.Play();
        }

        /// <summary>
        /// Does nothing when no tween is running, so drag listeners and tween callbacks can call it
        /// freely. Kill(false) leaves the position where it stopped rather than jumping to the end.
        /// </summary>
        public void StopAnimation()
        {
            if (tween == null)
                return;

            tween.Pause();
            tween.Kill(false);
            tween = null;
        }

        /// <summary>
        /// Only the scroll axis component counts. Trace: 0.5→0.7475 over a width of 1600 is 396
        /// units; at a speed of 1000 that takes 0.396 s, so the 0.6 s floor applies.
        /// </summary>
        private float AnimationDuration(Vector2 targetNormalizedPosition)
        {
            var scrollDistance = targetNormalizedPosition - collectionView.normalizedPosition;
            var scrollDelta = scrollDistance.ScaledBy(collectionView.scrollableAreaSize);
            var axisScrollDelta = collectionView.scrollAxis == ScrollAxis.Horizontal
                ? scrollDelta.x
                : scrollDelta.y;
            var speedBasedDuration = Mathf.Abs(axisScrollDelta / scrollSpeed);
            return Mathf.Max(minimumSlowdownDuration, speedBasedDuration);
        }
        
        /// <summary>
        /// The getter and setter read and write the live position. OutExpo does most of the motion
        /// early, and each update checks the overflow band.
        /// </summary>
        private DG.Tweening.Tween CreateNormalizedScrollToTween(Vector2 targetNormalizedPosition)
        {
            var duration = AnimationDuration(targetNormalizedPosition);
            
            return DG.Tweening.DOTween.To(() => collectionView.normalizedPosition,
                                          newValue => collectionView.SetNormalizedPosition(newValue, animated: false),
                                          targetNormalizedPosition,
                                          duration)
              .SetEase(DG.Tweening.Ease.OutExpo)
              .OnUpdate(() =>
                        {
                            if (ScrolledOutsideOfAllowedBounds())
                                StopAnimation();
                        })
              .OnComplete(() => { StopAnimation(); });
        }

        /// <summary>
        /// For a 1000×400 view at 0.2, the overflow is (200, 80). Normalized against a scrollable
        /// size of (1600, 0) it becomes (0.125, 0), so x may range over about -0.125..1.125, and
        /// the axis that cannot scroll gets no overflow.
        /// </summary>
        private bool ScrolledOutsideOfAllowedBounds()
        {
            var maximumOverflowSize = collectionView.rectTransform.rect.size * overflowPercentBeforeBumpingBack;
            var normalizedMaximumOverflow = collectionView.NormalizeOffset(maximumOverflowSize);
            var rect = new Rect(-normalizedMaximumOverflow, Vector2.one + 2 * normalizedMaximumOverflow);
            return !rect.Contains(collectionView.normalizedPosition);
        }
    }
}

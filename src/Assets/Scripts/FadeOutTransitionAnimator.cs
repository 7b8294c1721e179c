/*
 * Fades the outgoing screen's canvas group to alpha 0 over the fixed duration with DOTween and
 * then completes the transition; the incoming screen is not animated.
 */
using DG.Tweening;

namespace BravaNex.UIKit
{
    class FadeOutTransitionAnimator : ITransitionAnimator
    {
        private float  duration;

        public FadeOutTransitionAnimator(float duration)
        {
            this.duration = duration;
        }
        
        public float TransitionDuration(TransitionContext context)
        {
            return duration;
        }

        public void AnimateTransition(TransitionContext context)
        {
            var duration = TransitionDuration(context);
            context.fromScreen.view.canvasGroup.DOFade(0, duration).OnComplete(context.CompleteTransition);
        }
    }
}

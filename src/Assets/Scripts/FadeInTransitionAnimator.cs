/*
 * Fades the incoming screen in: its canvas group is set to alpha 0 and tweened with DOTween to 1
 * over the fixed duration, and then the context's completion callback runs.
 */
using DG.Tweening;

namespace BravaNex.UIKit
{
    class FadeInTransitionAnimator : ITransitionAnimator
    {
        private float  duration;

        public FadeInTransitionAnimator(float duration)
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
            context.toScreen.view.canvasGroup.alpha = 0;
            context.toScreen.view.canvasGroup.DOFade(1, duration).OnComplete(context.CompleteTransition);
        }
    }
}

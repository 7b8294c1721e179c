/*
 * Declares transition states, push and pop operations, and an animator that gives a transition's
 * duration and runs it.
 */
namespace BravaNex.UIKit
{
    public enum TransitionState { Starting, Completed }

    public enum TransitionOperation { Push, Pop }

    public interface ITransitionAnimator
    {
        float TransitionDuration(TransitionContext context);
        void AnimateTransition(TransitionContext context);
    }
}

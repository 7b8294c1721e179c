/*
 * Runs a screen transition inside one window. Before the animator starts, the screens stacked
 * between the two are hidden and both screens stop taking input. When the animator calls the
 * context's completion, those screens are shown again, both screens become interactable, and then
 * the caller's handler runs. The animator must invoke CompleteTransition, or the screens stay
 * locked.
 */
using System;
using System.Linq;
using BravaNex.DotNET;
using UnityEngine;

namespace BravaNex.UIKit
{
    class TransitionController
    {
        private readonly Window window;
                
        public TransitionController(Window window)
        {
            this.window = window;
        }

        public void StartTransition(Transition transition, ITransitionAnimator animator, Action completionHandler)
        {
            // Wraps the caller's handler so the window is restored before that handler runs.
            Action localCompletionHandler = () =>
            {
                ResolveTransition(transition);
                completionHandler();
            };
            
            PrepareForTransition(transition);
            
            var context = new TransitionContext(transition.fromScreen, transition.toScreen, localCompletionHandler);
            animator.AnimateTransition(context);
        }

        private void ResolveTransition(Transition transition)
        {
            UpdateTransitionState(transition, TransitionState.Completed);
        }

        private void PrepareForTransition(Transition transition)
        {
            UpdateTransitionState(transition, TransitionState.Starting);
        }

        private void UpdateTransitionState(Transition transition, TransitionState state)
        {
            ChangeVisibilityOfScreensInBetween(transition, state);
            ChangeInteractabilityOfScreensInTransition(transition, state);
        }

        private void ChangeVisibilityOfScreensInBetween(Transition transition, TransitionState state)
        {
            var isTransitionActive = state == TransitionState.Starting;
                        
            var indexOfFromView = transition.fromScreen.view.rectTransform.GetSiblingIndex();
            var indexOfToView = transition.toScreen.view.rectTransform.GetSiblingIndex();
            
            var indexOfFrontView = Mathf.Min(indexOfFromView, indexOfToView);
            var indexOfBackView = Mathf.Max(indexOfFromView, indexOfToView);
            
            // Example: views at sibling indexes 1 and 4 hide children 2 and 3 during the
            // transition and show them again afterwards.
            var screenIndexesInBetween = EnumerableUtilities.ClosedRange(indexOfFrontView + 1, indexOfBackView - 1).ToList();
            screenIndexesInBetween.ForEach(index =>
            {
                // Every child in between must carry a Canvas, as Screen views do; if GetComponent
                // returns null, this line throws.
                var windowChild = window.rectTransform.GetChild(index);
                var windowChildCanvas = windowChild.gameObject.GetComponent<Canvas>();
                windowChildCanvas.enabled = !isTransitionActive;
            });
        }

        private void ChangeInteractabilityOfScreensInTransition(Transition transition, TransitionState state)
        {
            // Both screens are disabled while Starting and enabled on Completed, whatever their
            // state was before the transition.
            var areScreensInteractable = state == TransitionState.Completed;
            var screens = new [] {transition.fromScreen, transition.toScreen}.ToList();
            screens.ForEach(screen => screen.interactable = areScreensInteractable);
        }
    }
}

/*
 * Keeps an ordered stack of screens whose last entry is the front one, and parents screen views
 * under the window. Push, pop, pop-to-screen and set-screens all go through PerformTransition. It
 * sends the will-resign and will-become calls at once. Editing the stack, the did-resign and
 * did-become calls and the caller's completion wait for the transition: they run at once when not
 * animated, otherwise they are handed to the transition controller as its completion callback.
 * Removed screens have their views destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;

namespace BravaNex.UIKit
{
    public class NavigationController
    {
        private readonly TransitionController transitionController;
        public List<Screen> navigationStack = new List<Screen>();
        private readonly Window window;

        internal NavigationController(Window window, TransitionController transitionController)
        {
            this.window = window;
            this.transitionController = transitionController;
        }

        /// <summary>
        /// Last() needs a non-empty stack, so the first screen must come in through SetScreens.
        /// </summary>
        public Screen TopScreen => navigationStack.Last();
        public bool isStackEmpty => navigationStack.Count <= 0;

        public void PushScreen(Screen screen,
                               bool animate = true,
                               ITransitionAnimator animator = null,
                               System.Action completionHandler = null)
        {
            // The screen joins the window before the transition so the animator can show it. It
            // joins the stack only on completion, so TopScreen stays the old screen until then.
            AddScreenToWindow(screen);

            PerformTransition(from: TopScreen,
                              to: screen,
                              TransitionOperation.Push,
                              animate,
                              animator,
                              adjustStack: () => { navigationStack.Add(screen); },
                              completionHandler);
        }

        /// <summary>
        /// Needs at least two screens. The current screen is captured so that completion removes
        /// that exact screen.
        /// </summary>
        public void PopScreen(bool animate, ITransitionAnimator animator = null, System.Action completionHandler = null)
        {
            Screen currentScreen = TopScreen;
            Screen previousToScreen = navigationStack[navigationStack.Count - 2];

            PerformTransition(from: currentScreen,
                              to: previousToScreen,
                              TransitionOperation.Pop,
                              animate,
                              animator,
                              adjustStack: () => { RemoveScreenFromStack(currentScreen); },
                              completionHandler);
        }

        public void PopToRoot(bool animate, ITransitionAnimator animator = null, System.Action completionHandler = null)
        {
            var root = navigationStack.First();

            PopToScreen(root, animate, animator, completionHandler);
        }

        /// <summary>
        /// The screens to remove are fixed now. For A,B,C,D, popping to B removes C and D, and only
        /// D and B get lifecycle calls. The screen must be in the stack, because IndexOf returns -1
        /// otherwise and Skip(0) would list every screen.
        /// </summary>
        public void PopToScreen(Screen screen,
                                bool animate,
                                ITransitionAnimator animator = null,
                                System.Action completionHandler = null)
        {
            int i = navigationStack.IndexOf(screen);
            var screensToRemove = navigationStack.Skip(i + 1).ToList();

            PerformTransition(from: TopScreen,
                              to: screen,
                              TransitionOperation.Pop,
                              animate,
                              animator,
                              adjustStack: () => { screensToRemove.ForEach(s => RemoveScreenFromStack(s)); },
                              completionHandler);
        }

        /// <summary>
        /// There are three cases. An empty stack is filled directly. A target already on top needs
        /// no transition. Otherwise the code pops to the target if the stack holds it and pushes it
        /// if not, and then the private SetScreens reconciles the whole stack to the array.
        /// </summary>
        public void SetScreens(Screen[] screens,
                               bool animate,
                               ITransitionAnimator animator = null,
                               System.Action completionHandler = null)
        {
            var toScreen = screens.Last();

            if (navigationStack.Count == 0)
            {
                SetScreens(screens);
                toScreen.ViewWillBecomeFront();
                toScreen.ViewDidBecomeFront();
                completionHandler?.Invoke();
                return;
            }

            if (TopScreen == toScreen)
            {
                SetScreens(screens);
                completionHandler?.Invoke();
                return;
            }

            bool isPopTransition = navigationStack.Contains(toScreen);
            TransitionOperation popOrPush = isPopTransition
                ? TransitionOperation.Pop
                : TransitionOperation.Push;
            System.Action animationCompleteCallback = () =>
                                                      {
                                                          SetScreens(screens);
                                                          completionHandler?.Invoke();
                                                      };

            if (popOrPush == TransitionOperation.Pop)
            {
                PopToScreen(toScreen, animate, animator, animationCompleteCallback);
            }
            else
            {
                PushScreen(toScreen, animate, animator, animationCompleteCallback);
            }
        }

        /// <summary>
        /// Screens absent from the array are destroyed, and new ones join the window. Sibling order
        /// follows array order, so later screens draw on top. The stack is then replaced wholesale.
        /// </summary>
        private void SetScreens(Screen[] screens)
        {
            var screensToBeRemoved = navigationStack.Where(screen => !screens.Contains(screen)).ToList();
            screensToBeRemoved.ForEach(RemoveScreenFromStack);

            screens
              .Where(screen => !navigationStack.Contains(screen))
              .ForEach(AddScreenToWindow);

            screens
              .Enumerated()
              .ForEach(index_screen => index_screen.item2.view.rectTransform.SetSiblingIndex(index_screen.item1));

            navigationStack.Clear();
            navigationStack.AddRange(screens);
        }

        private void PerformTransition(Screen from,
                                       Screen to,
                                       TransitionOperation operation,
                                       bool animated,
                                       ITransitionAnimator animator,
                                       System.Action adjustStack,
                                       System.Action completionHandler)
        {
            from.ViewWillResignFront();
            to.ViewWillBecomeFront();
            System.Action onTransitionCompleted = () =>
                                                  {
                                                      adjustStack.Invoke();
                                                      from.ViewDidResignFront();
                                                      to.ViewDidBecomeFront();
                                                      completionHandler?.Invoke();
                                                  };

            if (!animated)
            {
                onTransitionCompleted();
                return;
            }

            // A caller-supplied animator overrides these 0.3 s fades: fade in for a push, fade out
            // for a pop.
            ITransitionAnimator defaultAnimator = operation == TransitionOperation.Push
                ? new FadeInTransitionAnimator(duration: 0.3f)
                : new FadeOutTransitionAnimator(duration: 0.3f);

            var transition = new Transition(from, to, operation);

            transitionController.StartTransition(transition, animator ?? defaultAnimator, onTransitionCompleted);
        }

        private void RemoveScreenFromStack(Screen screen)
        {
            // Disables the canvas before destroying the view, then drops the screen from the list.
            screen.viewCanvas.enabled = false;
            screen.view.gameObject.DeactivateAndDestroy();
            navigationStack.Remove(screen);
        }

        private void AddScreenToWindow(Screen screen)
        {
            screen.AssembleViewIfNeeded();
            screen.view.rectTransform.SetUIParent(window.rectTransform);
            screen.view.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// CompleteTransition runs the stored completion, which edits the stack and sends the
    /// did-calls. Call it once per transition: a second call on a push would add the screen again.
    /// </summary>
    public struct TransitionContext
    {
        internal readonly Screen fromScreen;
        internal readonly Screen toScreen;

        private readonly System.Action onTransitionCompleted;

        public TransitionContext(Screen fromScreen,
                                 Screen toScreen,
                                 System.Action onTransitionCompleted)
        {
            this.fromScreen = fromScreen;
            this.toScreen = toScreen;
            this.onTransitionCompleted = onTransitionCompleted;
        }

        public void CompleteTransition()
        {
            onTransitionCompleted();
        }
    }

    internal struct Transition
    {
        public readonly Screen fromScreen;
        public readonly Screen toScreen;
        public readonly TransitionOperation operation;

        public Transition(Screen fromScreen, Screen toScreen, TransitionOperation operation)
        {
            this.fromScreen = fromScreen;
            this.toScreen = toScreen;
            this.operation = operation;
        }
    }
}

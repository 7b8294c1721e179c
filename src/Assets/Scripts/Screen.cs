/*
 * Base class for a screen whose full-screen view is built once, on demand, with its own Canvas and
 * GraphicRaycaster. Subclasses fill the view in through the AssembleView and ViewDidAssemble hooks
 * and respond to changes of the front screen through the empty virtual callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class Screen
    {
        public View view { get; private set; }
        public Canvas viewCanvas { get; private set; }
        private bool assembled = false;
        private GraphicRaycaster raycaster;

        public bool interactable
        {
            // raycaster is set only when the view is built, so reading or writing this before
            // AssembleViewIfNeeded throws NullReferenceException.
            get { return raycaster.enabled; }
            set { raycaster.enabled = value; }
        }

        public void AssembleViewIfNeeded()
        {
            if (assembled) return;
            view = CreateFullscreenView();
            // The view is created inactive, and nothing in this class activates it.
            view.gameObject.SetActive(false);
            AssembleView();
            assembled = true;
            ViewDidAssemble();
        }

        public virtual void ViewWillBecomeFront(){}

        public virtual void ViewDidBecomeFront(){}

        public virtual void ViewWillResignFront(){}

        public virtual void ViewDidResignFront(){}

        protected virtual void AssembleView(){}

        protected virtual void ViewDidAssemble(){}

        View CreateFullscreenView()
        {
            var viewName = $"{this.GetType().Name} - View";
            var view = UIObject.CreateUIElement<View>(viewName);
            view.rectTransform.AnchorToStretchInParent();
            viewCanvas = view.gameObject.AddComponent<Canvas>();
            raycaster = view.gameObject.AddComponent<GraphicRaycaster>();
            return view;
        }
    }
}

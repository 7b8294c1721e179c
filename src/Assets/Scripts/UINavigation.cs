/*
 * Creates the main window under the canvas and binds the navigation and transition controllers to
 * it; further windows can be added or removed later.
 */
using System.Collections.Generic;
using System.Linq;

namespace BravaNex.UIKit
{
    public class UINavigation
    {
        public readonly NavigationController navigationController;
        public readonly List<Window> windows = new List<Window>();

        private readonly UICanvas canvas;

        public UINavigation(UICanvas canvas)
        {
            this.canvas = canvas;
            var mainWindow = AddWindow("MainWindow");
            var transitionController = new TransitionController(mainWindow);
            navigationController = new NavigationController(mainWindow, transitionController);
        }

        /// <summary>
        /// Returns whichever window is first in the list, which is the main window unless that
        /// window has been removed.
        /// </summary>
        public Window MainWindow => windows.First();

        public Window AddWindow()
        {
            // Names are numbered by the current count, so the first extra window is "Window 1".
            var name = "Window " + windows.Count;
            return AddWindow(name);
        }
        
        public void RemoveWindow(Window window)
        {
            windows.Remove(window);
            window.gameObject.DeactivateAndDestroy();
        }

        private Window AddWindow(string name)
        {
            var window = UIObject.CreateUIElement<Window>(name);
            window.rectTransform.SetUIParent(canvas.rectTransform);            
            windows.Add(window);
            return window;
        }
    }
}

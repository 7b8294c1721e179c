/*
 * Full-window container that, in Initialize, stretches to fill its parent and adds a Canvas and a
 * GraphicRaycaster, so its contents get their own canvas and raycasting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class Window : UIElement
    {
        public Canvas contentCanvas { get; private set; }
        
        public override void Initialize()
        {
            base.Initialize();
            rectTransform.AnchorToStretchInParent();
            contentCanvas = rectTransform.gameObject.AddComponent<Canvas>();
            rectTransform.gameObject.AddComponent<GraphicRaycaster>();
        }
    }
}

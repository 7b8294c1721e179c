/*
 * View component that adds its own CanvasGroup and background Image in Initialize; interactable
 * drives both the raycast blocking and the interaction of the group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class View : UIElement
    {
        public CanvasGroup canvasGroup;
        private Image backgroundImage;

        public bool interactable
        {
            // Reads only blocksRaycasts, which the setter keeps equal to interactable.
            get { return canvasGroup.blocksRaycasts; }
            set
            {
                canvasGroup.blocksRaycasts = value;
                canvasGroup.interactable = value;
            }
        }

        public Color backgroundColor
        {
            get { return backgroundImage.color; }
            set { backgroundImage.color = value; }
        }

        /// <summary>
        /// Both components stay unset until this runs, so the properties throw before Initialize.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
            backgroundImage = gameObject.AddComponent<Image>();
            interactable = true;
        }
    }
}

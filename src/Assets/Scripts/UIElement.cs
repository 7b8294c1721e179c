/*
 * Base for the UI components here; it caches the RectTransform on first access and offers
 * Initialize as a hook that View and Window extend.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
    public class UIElement : MonoBehaviour, IInitializable
    {
        private RectTransform _rectTransform;
        
        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {                    
                    _rectTransform = gameObject.GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        public virtual void Initialize() {}
    }
}

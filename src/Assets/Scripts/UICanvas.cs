/*
 * Finds and caches the scene's UICanvas, and sets its CanvasScaler to scale against a 750×1334
 * portrait reference. The scaler matches width or height depending on the device's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class UICanvas : UIElement
    {
        private static UICanvas _instance = null;

        public static UICanvas instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<UICanvas>();
                }
                return _instance;
            }
        }

        public void AdjustScaleFactorToCurrentDevice()
        {
            var scaler = instance.GetComponent<CanvasScaler>();
            var referenceResolution = new Vector2(750, 1334);
            var screenSize = GetScreenSize();

            scaler.referenceResolution = referenceResolution;
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // Narrower screens match width and wider ones match height: 1080×2340 (0.46 ≤ 0.56)
            // gives 0, while 1536×2048 (0.75) gives 1.
            scaler.matchWidthOrHeight = screenSize.x / screenSize.y <= referenceResolution.x / referenceResolution.y ? 0 : 1;
        }

        private float CalculateScaleFactor()
        {
            return CalculateDeviceBasedScaleFactor();
        }

        private float CalculateDeviceBasedScaleFactor()
        {
            return 1f;
        }

        private Vector2 GetScreenSize()
        {
            // Written fully qualified because Screen inside this namespace names the UIKit Screen
            // class.
            var screenWidth = UnityEngine.Screen.currentResolution.width;
            var screenHeight = UnityEngine.Screen.currentResolution.height;
            return new Vector2(screenWidth, screenHeight);
        }

    }
}

// Stand-in for Unity's CanvasScaler (sets its canvas's scale factor from the screen size) and GraphicRaycaster.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public ScaleMode uiScaleMode;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight, scaleFactor = 1;

		protected override void OnEnable() => Update();

		void Update()
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null) return;
			// ConstantPhysicalSize just uses scaleFactor here, unlike Unity, which scales from the
			// screen's DPI.
			canvas.scaleFactor = uiScaleMode != ScaleMode.ScaleWithScreenSize ? scaleFactor : (float)Math.Pow(2, Mathf.Lerp(
				(float)Math.Log(Screen.width / referenceResolution.x, 2), (float)Math.Log(Screen.height / referenceResolution.y, 2), matchWidthOrHeight));
		}
	}

	public class GraphicRaycaster : UIBehaviour { }
}

// Stand-in for Unity's Canvas (a root canvas covers the screen at its scale factor) and CanvasGroup.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		float _scaleFactor = 1;
		public RenderMode renderMode;
		public float scaleFactor { get => _scaleFactor; set { _scaleFactor = value; Drive(); } }

		internal void Drive()
		{
			// Drives any root canvas's rect whatever its render mode, whereas Unity leaves a
			// world-space canvas's rect undriven.
			if (transform.parent != null || !(transform is RectTransform rt)) return;
			rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(.5f, .5f);
			rt.sizeDelta = new Vector2(Screen.width, Screen.height) / _scaleFactor;
			rt.localScale = new Vector3(_scaleFactor, _scaleFactor, _scaleFactor);
			rt.anchoredPosition = new Vector2(Screen.width, Screen.height) / 2;
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
}

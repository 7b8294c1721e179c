// Stand-in for TextMesh Pro: a UI text with its font asset, sizes, alignment, margin and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, MidlineLeft, Midline, MidlineRight }

	public class TMP_FontAsset : Object { }

	public class TextMeshProUGUI : MaskableGraphic
	{
		public string text;
		public TMP_FontAsset font;
		public float fontSize = 36, fontSizeMin = 18, fontSizeMax = 72, lineSpacing;
		public bool enableAutoSizing, enableWordWrapping = true;
		public TextAlignmentOptions alignment;
		public Vector4 margin;
	}
}

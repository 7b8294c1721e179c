// Stand-in for Unity's UI graphics: Graphic, MaskableGraphic, Image (laid out at its sprite's size), RawImage, Text, Mask.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic, ILayoutElement
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public bool preserveAspect;
		/// <summary>
		/// Sliced and Tiled give 0 here, unlike Unity, which gives the sprite's border size. Sizes
		/// here also ignore pixels per unit, which Unity divides by.
		/// </summary>
		float SpriteSize(int axis) => sprite == null || type == Type.Sliced || type == Type.Tiled ? 0 : sprite.rect.size[axis];
		public void CalculateLayoutInputHorizontal() { }
		public void CalculateLayoutInputVertical() { }
		public float minWidth => 0;
		public float minHeight => 0;
		public float preferredWidth => SpriteSize(0);
		public float preferredHeight => SpriteSize(1);
		public float flexibleWidth => -1;
		public float flexibleHeight => -1;
		public int layoutPriority => 0;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Text : MaskableGraphic
	{
		public string text;
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic = true;
	}
}

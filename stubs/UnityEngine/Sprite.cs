// Stand-in for Unity's Sprite and Texture: named blank images of a size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture { }

	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
		public Texture2D texture { get; internal set; }
	}
}

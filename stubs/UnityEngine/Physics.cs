// Stand-in for Unity's physics types that UniRx's triggers name (nothing here uses physics), and WWW's URL escaping.
namespace UnityEngine
{
	public class Collision { }
	public class Collision2D { }
	public class Collider : Component { }
	public class Collider2D : Component { }
	public class WWW
	{
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}
}

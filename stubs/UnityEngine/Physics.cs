// Stand-in for Unity's physics and download types that UniRx's triggers and yield-type list name; nothing here uses physics or WWW.
namespace UnityEngine
{
	public class Collision { }
	public class Collision2D { }
	public class Collider : Component { }
	public class Collider2D : Component { }
	public class WWW { }
}

// Stand-in for Unity's integer value types that UniRx's equality comparers name: Vector3Int, RangeInt, RectInt, BoundsInt.
namespace UnityEngine
{
	public struct Vector3Int { public int x, y, z; }
	public struct RangeInt { public int start, length; }
	public struct RectInt { public int x, y, width, height; }
	public struct BoundsInt { public Vector3Int position, size; }
}

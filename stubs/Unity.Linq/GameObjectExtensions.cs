// Stand-in for UniRx's LINQ to GameObject (Unity.Linq): the Destroy that callers use.
using UnityEngine;

namespace Unity.Linq
{
	public static class GameObjectExtensions
	{
		public static void Destroy(this GameObject self, bool useDestroyImmediate = false, bool detachParent = false)
		{
			if (self == null) return;
			if (detachParent) self.transform.SetParent(null);
			if (useDestroyImmediate) Object.DestroyImmediate(self); else Object.Destroy(self);
		}
	}
}

// Stand-in for Unity's UnityEngine.Object: name, destruction (a destroyed object equals null), lookups, Instantiate.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) { bool x = !a, y = !b; return x || y ? x && y : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		internal virtual void DestroyNow() => destroyed = true;

		public static void Destroy(Object obj, float t = 0f) { if (obj) EngineLoop.destroyQueue.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? target as GameObject).keepOnLoad = true;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		// A prefab made in code (Resources) is instantiated by building it afresh.
		public static T Instantiate<T>(T original) where T : Object
		{
			var go = (original as Component)?.gameObject ?? original as GameObject;
			// The copy is built afresh by the prefab's builder, so changes made to the original
			// after loading do not carry over, as they would with Unity's clone.
			var copy = go.builder();
			return original is Component ? copy.GetComponent(original.GetType()) as T : copy as T;
		}
	}
}

// Stand-in for Unity's GameObject: name, active state, components, hierarchy lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> builder;
		internal bool keepOnLoad;
		bool active = true;

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			all.Add(this);
			AddComponent(components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
			foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active) return;
			var was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) EngineLoop.Activate(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform tr)
			{
				if (transform != null) { tr.Adopt(transform); components[0] = tr; }
				else components.Add(tr);
				transform = tr;
				return c;
			}
			components.Add(c);
			if (activeInHierarchy) EngineLoop.Wake(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			transform.SelfAndDescendants(includeInactive).Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T c && c != null) return c;
			return default;
		}

		public void SendMessage(string methodName) { foreach (var c in components.OfType<MonoBehaviour>().ToList()) EngineLoop.Send(c, methodName); }

		/// <summary>
		/// Only an exact name is matched, so a path with '/' finds nothing, unlike Unity's Find,
		/// which walks the hierarchy by path.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) EngineLoop.Activate(this, false);
			foreach (var t in transform.SelfAndDescendants(true).ToList())
			{
				foreach (var c in t.gameObject.components.ToList()) c.DestroyNow();
				t.gameObject.destroyed = true;
				all.Remove(t.gameObject);
			}
			transform.parent?.children.Remove(transform);
		}
	}
}

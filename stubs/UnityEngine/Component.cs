// Stand-in for Unity's Component, Behaviour and MonoBehaviour: component lookups, enabled state, coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, isEnabled, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is MonoBehaviour b) { EngineLoop.Sleep(b); b.StopAllCoroutines(); if (awoken) EngineLoop.Send(b, "OnDestroy"); }
			destroyed = true;
			if (!(this is Transform)) gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				_enabled = value;
				if (!(this is MonoBehaviour b)) return;
				if (value && gameObject.activeInHierarchy) EngineLoop.Wake(b);
				else if (!value) EngineLoop.Sleep(b);
			}
		}
		public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!"); return null; }
			var co = new Coroutine(this, routine);
			EngineLoop.Advance(co);
			if (!co.done) EngineLoop.coroutines.Add(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineLoop.coroutines.Where(c => c.routine == routine)) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in EngineLoop.coroutines.Where(c => c.owner == this)) c.done = true; }
	}
}

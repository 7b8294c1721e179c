// Stand-in for Unity's Transform: parent, children, sibling order, local position and scale, point conversion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal int layoutKey;
		Transform _parent;
		Vector3 _localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public virtual Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Transform parent { get => _parent; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public Transform Find(string n) => n.Split('/').Aggregate(this, (t, part) => t?.children.FirstOrDefault(c => c.name == part));

		public int GetSiblingIndex() => _parent?.children.IndexOf(this) ?? 0;
		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);
		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		/// <summary>
		/// Angles are only added up, and only the z angle counts in point conversion, whereas Unity
		/// rotates in full 3D.
		/// </summary>
		public void Rotate(Vector3 eulers) => localEulerAngles += eulers;

		// scaled, turned about z by localEulerAngles.z, moved; then the same for each parent
		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localPosition + Turn(Mul(localScale, p), localEulerAngles.z);
			return _parent == null ? local : _parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var d = Turn((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition, -localEulerAngles.z);
			return new Vector3(d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
		}
		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static Vector3 Turn(Vector3 v, float degrees)
		{
			if (degrees % 360 == 0) return v;
			double r = degrees * Math.PI / 180, c = Math.Round(Math.Cos(r), 6), s = Math.Round(Math.Sin(r), 6);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == _parent) return;
			Vector3 world = position, scale = lossyScale;
			var was = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			// Only world position and scale are kept; rotation stays as it was locally, unlike
			// Unity, which also keeps the world rotation.
			if (worldPositionStays)
			{
				var ps = p?.lossyScale ?? Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
				position = world;
			}
			if (was != gameObject.activeInHierarchy) EngineLoop.Activate(gameObject, !was);
		}

		internal void Adopt(Transform old)
		{
			foreach (var c in old.children) c._parent = this;
			children.AddRange(old.children);
			_parent = old._parent;
			if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
		}

		internal IEnumerable<Transform> SelfAndDescendants(bool all) =>
			new[] { this }.Concat(children.ToList().Where(c => all || c.gameObject.activeSelf).SelectMany(c => c.SelfAndDescendants(all)));
	}
}

// Stand-in for Unity's UI layout: the layout interfaces, LayoutGroup, VerticalLayoutGroup, GridLayoutGroup, ContentSizeFitter,
// LayoutElement, and the pass that lays out each frame what changed (sizes children first, then places parents first).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }

	static class Layout
	{
		static bool On(object c) => !(c is Behaviour b) || b.isActiveAndEnabled;

		// kind 0 min, 1 preferred, 2 flexible: the value of the enabled layout elements of highest priority that give one
		internal static float Size(RectTransform rt, int axis, int kind)
		{
			float value = 0;
			int best = int.MinValue;
			foreach (var e in rt.GetComponents<ILayoutElement>().Where(On))
			{
				var v = kind == 0 ? (axis == 0 ? e.minWidth : e.minHeight) : kind == 1 ? (axis == 0 ? e.preferredWidth : e.preferredHeight) : (axis == 0 ? e.flexibleWidth : e.flexibleHeight);
				if (v < 0 || e.layoutPriority < best) continue;
				value = e.layoutPriority > best ? v : Math.Max(value, v);
				best = e.layoutPriority;
			}
			return kind == 1 ? Math.Max(value, Size(rt, axis, 0)) : value;
		}

		internal static void Run()
		{
			foreach (var canvas in GameObject.all.Where(g => g.transform.parent == null && g.activeInHierarchy).Select(g => g.GetComponent<Canvas>()).Where(c => c != null).ToList())
			{
				canvas.Drive();
				Calculate(canvas.transform, 0);
				var dirty = new List<Transform>();
				Track(canvas.transform, dirty);
				foreach (var root in dirty.Distinct().ToList()) Control(root, 0);
				Calculate(canvas.transform, 1);
				foreach (var root in dirty.Distinct().ToList()) Control(root, 1);
			}
		}

		static IEnumerable<Transform> Children(Transform t) => t.children.Where(c => c.gameObject.activeSelf).ToList();

		static void Calculate(Transform t, int axis)
		{
			foreach (var c in Children(t)) Calculate(c, axis);
			foreach (var e in t.GetComponents<ILayoutElement>().Where(On))
				if (axis == 0) e.CalculateLayoutInputHorizontal(); else e.CalculateLayoutInputVertical();
		}

		// As Unity lays out only what changed, a layout controller is run again when what it works from changed since the
		// last frame: its rect's size, its enabled state and settings, its own and its children's sizes and the children
		// themselves. It is run with the controllers above it that lay it out and those below that it lays out.
		static void Track(Transform t, List<Transform> dirty)
		{
			var controllers = t.GetComponents<ILayoutController>();
			if (controllers.Length > 0)
			{
				var key = new HashCode();
				key.Add(((RectTransform)t).rect.size);
				foreach (var c in controllers)
				{
					key.Add(On(c));
					foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) key.Add(f.GetValue(c));
				}
				foreach (var c in new[] { t }.Concat(t.children))
				{
					key.Add(c);
					key.Add(c.gameObject.activeSelf);
					key.Add(((RectTransform)c).rect.size);
					for (int i = 0; i < 6; i++) key.Add(Size((RectTransform)c, i % 2, i / 2));
				}
				if (key.ToHashCode() != t.layoutKey)
				{
					t.layoutKey = key.ToHashCode();
					var root = t;
					while (root.parent != null && root.parent.GetComponents<ILayoutGroup>().Any(On)) root = root.parent;
					dirty.Add(root);
				}
			}
			foreach (var c in Children(t)) Track(c, dirty);
		}

		static void Control(Transform t, int axis)
		{
			var controllers = t.GetComponents<ILayoutController>().Where(On).OrderBy(c => c is ILayoutSelfController ? 0 : 1).ToList();
			foreach (var c in controllers)
				if (axis == 0) c.SetLayoutHorizontal(); else c.SetLayoutVertical();
			if (controllers.Count > 0) foreach (var c in Children(t)) Control(c, axis);
		}
	}

	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
		protected List<RectTransform> rectChildren = new List<RectTransform>();
		readonly float[] totals = new float[6];

		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void CalculateLayoutInputHorizontal() =>
			rectChildren = transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
		public abstract void CalculateLayoutInputVertical();
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();
		public float minWidth => totals[0];
		public float preferredWidth => totals[1];
		public float flexibleWidth => totals[2];
		public float minHeight => totals[3];
		public float preferredHeight => totals[4];
		public float flexibleHeight => totals[5];
		public int layoutPriority => 0;

		protected void SetLayoutInputForAxis(float min, float preferred, float flexible, int axis)
		{
			totals[axis * 3] = min;
			totals[axis * 3 + 1] = preferred;
			totals[axis * 3 + 2] = flexible;
		}
		protected float Total(int kind, int axis) => totals[axis * 3 + kind];
		protected float Padding(int axis) => axis == 0 ? padding.horizontal : padding.vertical;
		protected float Alignment(int axis) => (axis == 0 ? (int)childAlignment % 3 : (int)childAlignment / 3) * .5f;

		// where content of the given size starts along the axis, from the padding and the alignment of the surplus space
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding) =>
			(axis == 0 ? padding.left : padding.top) + (rectTransform.rect.size[axis] - requiredSpaceWithoutPadding - Padding(axis)) * Alignment(axis);
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float? size = null) => rect.SetEdge(axis, pos, size ?? rect.sizeDelta[axis]);
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true;

		bool Control(int axis) => axis == 0 ? childControlWidth : childControlHeight;
		bool Across(int axis) => this is VerticalLayoutGroup == (axis == 0);

		(float min, float pref, float flex) ChildSizes(RectTransform c, int axis)
		{
			var s = Control(axis) ? (Layout.Size(c, axis, 0), Layout.Size(c, axis, 1), Layout.Size(c, axis, 2)) : (c.sizeDelta[axis], c.sizeDelta[axis], 0f);
			if (axis == 0 ? childForceExpandWidth : childForceExpandHeight) s.Item3 = Math.Max(s.Item3, 1);
			return s;
		}

		protected void CalcAlongAxis(int axis)
		{
			float min = 0, pref = 0, flex = 0;
			foreach (var s in rectChildren.Select(c => ChildSizes(c, axis)))
				if (Across(axis)) { min = Math.Max(min, s.min); pref = Math.Max(pref, s.pref); flex = Math.Max(flex, s.flex); }
				else { min += s.min + spacing; pref += s.pref + spacing; flex += s.flex; }
			if (!Across(axis) && rectChildren.Count > 0) { min -= spacing; pref -= spacing; }
			SetLayoutInputForAxis(min + Padding(axis), Math.Max(min, pref) + Padding(axis), flex, axis);
		}

		// across the stacking axis each child fills what it may of the inner size; along it, children share the size
		// between their minimum and preferred sizes, then any surplus by flexibility (or it goes to the alignment)
		protected void SetChildrenAlongAxis(int axis)
		{
			float size = rectTransform.rect.size[axis], pos = axis == 0 ? padding.left : padding.top, perFlex = 0, t = 0;
			float min = Total(0, axis), pref = Total(1, axis), flex = Total(2, axis);
			if (!Across(axis))
			{
				if (size > pref) { if (flex == 0) pos = GetStartOffset(axis, pref - Padding(axis)); else perFlex = (size - pref) / flex; }
				if (min != pref) t = Mathf.Clamp01((size - min) / (pref - min));
			}
			foreach (var c in rectChildren)
			{
				var s = ChildSizes(c, axis);
				var space = Across(axis) ? Mathf.Clamp(size - Padding(axis), s.min, s.flex > 0 ? size : s.pref) : Mathf.Lerp(s.min, s.pref, t) + s.flex * perFlex;
				var at = Across(axis) ? GetStartOffset(axis, space) : pos;
				if (Control(axis)) SetChildAlongAxis(c, axis, at, space);
				else SetChildAlongAxis(c, axis, at + (space - c.sizeDelta[axis]) * Alignment(axis));
				pos += space + spacing;
			}
		}
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0); }
		public override void CalculateLayoutInputVertical() => CalcAlongAxis(1);
		public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0);
		public override void SetLayoutVertical() => SetChildrenAlongAxis(1);
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Corner startCorner;
		public Axis startAxis;
		public Vector2 cellSize = new Vector2(100, 100), spacing;
		public Constraint constraint;
		public int constraintCount = 2;

		int Count => rectChildren.Count;
		static int Ceil(float f) => (int)Math.Ceiling(f - 0.001f);
		float Span(int axis, int cells) => Padding(axis) + (cellSize[axis] + spacing[axis]) * cells - spacing[axis];
		int Fitting(int axis) => Math.Max(1, (int)Math.Floor((rectTransform.rect.size[axis] - Padding(axis) + spacing[axis] + 0.001f) / (cellSize[axis] + spacing[axis])));

		// columns and rows of the grid as the constraint and the rect allow
		(int, int) Cells() =>
			constraint == Constraint.FixedColumnCount ? (constraintCount, Math.Max(1, Ceil(Count / (float)constraintCount))) :
			constraint == Constraint.FixedRowCount ? (Math.Max(1, Ceil(Count / (float)constraintCount)), constraintCount) : (Fitting(0), Fitting(1));

		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			var (min, pref) = constraint == Constraint.FixedColumnCount ? (constraintCount, constraintCount) :
				constraint == Constraint.FixedRowCount ? (Ceil(Count / (float)constraintCount), Ceil(Count / (float)constraintCount)) : (1, (int)Math.Ceiling(Math.Sqrt(Count)));
			SetLayoutInputForAxis(Span(0, min), Span(0, pref), -1, 0);
		}

		public override void CalculateLayoutInputVertical()
		{
			var rows = constraint == Constraint.FixedColumnCount ? Ceil(Count / (float)constraintCount) :
				constraint == Constraint.FixedRowCount ? constraintCount : (int)Math.Ceiling(Count / (float)Fitting(0));
			SetLayoutInputForAxis(Span(1, rows), Span(1, rows), -1, 1);
		}

		public override void SetLayoutHorizontal()
		{
			foreach (var c in rectChildren) { c.anchorMin = c.anchorMax = new Vector2(0, 1); c.sizeDelta = cellSize; }
		}

		public override void SetLayoutVertical()
		{
			var (cols, rows) = Cells();
			bool byRow = startAxis == Axis.Horizontal;
			int perLine = byRow ? cols : rows, lines = Math.Max(1, Ceil(Count / (float)perLine));
			int usedCols = Math.Max(1, byRow ? Math.Min(cols, Count) : Math.Min(cols, lines)), usedRows = Math.Max(1, byRow ? Math.Min(rows, lines) : Math.Min(rows, Count));
			var start = new Vector2(GetStartOffset(0, usedCols * cellSize.x + (usedCols - 1) * spacing.x), GetStartOffset(1, usedRows * cellSize.y + (usedRows - 1) * spacing.y));
			for (int i = 0; i < Count; i++)
			{
				int x = byRow ? i % perLine : i / perLine, y = byRow ? i / perLine : i % perLine;
				if ((int)startCorner % 2 == 1) x = usedCols - 1 - x;
				if ((int)startCorner / 2 == 1) y = usedRows - 1 - y;
				SetChildAlongAxis(rectChildren[i], 0, start.x + (cellSize.x + spacing.x) * x, cellSize.x);
				SetChildAlongAxis(rectChildren[i], 1, start.y + (cellSize.y + spacing.y) * y, cellSize.y);
			}
		}
	}

	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
		public void SetLayoutHorizontal() => Fit(0, horizontalFit);
		public void SetLayoutVertical() => Fit(1, verticalFit);
		void Fit(int axis, FitMode mode)
		{
			var rt = (RectTransform)transform;
			if (mode != FitMode.Unconstrained) rt.SetSize(axis, Layout.Size(rt, axis, mode == FitMode.MinSize ? 0 : 1));
		}
	}

	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		public float minWidth { get; set; } = -1;
		public float minHeight { get; set; } = -1;
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
		public float flexibleWidth { get; set; } = -1;
		public float flexibleHeight { get; set; } = -1;
		/// <summary>
		/// Fixed at 1 here, unlike Unity's LayoutElement, whose layoutPriority can be set and is 1
		/// by default.
		/// </summary>
		public int layoutPriority => 1;
		public void CalculateLayoutInputHorizontal() { }
		public void CalculateLayoutInputVertical() { }
	}
}

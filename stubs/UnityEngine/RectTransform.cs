// Stand-in for Unity's RectTransform: anchors, pivot, sizeDelta, anchoredPosition; rect and position worked out from the parent's rect as Unity does.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(.5f, .5f), anchorMax = new Vector2(.5f, .5f), pivot = new Vector2(.5f, .5f);
		public Vector2 sizeDelta = new Vector2(100, 100), anchoredPosition;
		float z;

		Rect parentRect => (parent as RectTransform)?.rect ?? default;

		public Rect rect
		{
			get
			{
				var p = parentRect.size;
				var size = new Vector2(p.x * (anchorMax.x - anchorMin.x), p.y * (anchorMax.y - anchorMin.y)) + sizeDelta;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 anchorReference
		{
			get
			{
				var p = parentRect;
				var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
				return p.min + Vector2.Scale(p.size, a);
			}
		}

		public override Vector3 localPosition
		{
			get { var v = anchorReference + anchoredPosition; return new Vector3(v.x, v.y, z); }
			set { anchoredPosition = (Vector2)value - anchorReference; z = value.z; }
		}

		// size along an axis whatever the anchors, as SetSizeWithCurrentAnchors
		internal void SetSize(int axis, float size) => sizeDelta[axis] = size - parentRect.size[axis] * (anchorMax[axis] - anchorMin[axis]);

		// anchored to the parent's left (axis 0) or top (axis 1) edge, inset and sized, as SetInsetAndSizeFromParentEdge
		internal void SetEdge(int axis, float inset, float size)
		{
			float edge = axis == 1 ? 1 : 0;
			anchorMin[axis] = anchorMax[axis] = edge;
			sizeDelta[axis] = size;
			anchoredPosition[axis] = axis == 1 ? -inset - size * (1 - pivot[axis]) : inset + size * pivot[axis];
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}

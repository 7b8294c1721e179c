/*
 * Layout group that computes no layout input itself and instead raises events during Unity's
 * layout pass, so listeners can do the layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BravaNex.UIKit
{
	public class FullControlLayoutGroup : LayoutGroup
	{
		public readonly UnityEvent onLayoutUpdate = new UnityEvent();
		public readonly UnityEvent onLayoutDidUpdate = new UnityEvent();
		
		public override void CalculateLayoutInputHorizontal()
		{
		}
		
		public override void CalculateLayoutInputVertical()
		{
		}
		
		public override void SetLayoutHorizontal()
		{
			onLayoutUpdate.Invoke();
		}
		
		public override void SetLayoutVertical()
		{
			// Unity runs the vertical step after the horizontal one, so this fires after
			// onLayoutUpdate.
			onLayoutDidUpdate.Invoke();
		}
	}
}

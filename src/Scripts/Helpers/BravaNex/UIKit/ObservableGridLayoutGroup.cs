/*
 * Grid layout group that raises didLayout right after the base grid finishes its vertical layout
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BravaNex.UIKit
{
	class ObservableGridLayoutGroup : GridLayoutGroup
	{
		public readonly UnityEvent didLayout = new UnityEvent();

		public override void SetLayoutVertical()
		{
			base.SetLayoutVertical();
			didLayout.Invoke();
		}
	}
}

// Stand-in for Unity's UI controls: Selectable, Button (clicked by a tap), Toggle, Slider, Scrollbar, InputField, Dropdown.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1, fadeDuration = .1f };
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }

		// interactable itself and by every canvas group above it, up to one that ignores its parents
		public bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
					else if (g.enabled && g.ignoreParentGroups) return interactable;
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Any pointer button clicks here, where Unity's Button answers only the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		/// <summary>
		/// The value fields of Toggle, Slider and Scrollbar are plain fields: setting them fires no
		/// onValueChanged and nothing is clamped, unlike Unity's setters.
		/// </summary>
		public bool isOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public float value;
		public SliderEvent onValueChanged = new SliderEvent();
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		public float value;
		public ScrollEvent onValueChanged = new ScrollEvent();
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public string text;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
	}

	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }
		public int value;
		public DropdownEvent onValueChanged = new DropdownEvent();
	}
}

/*
 * Builds a tappable menu entry: a button stretched over the whole view, plus a left-aligned white
 * label in a separate child box. SetupWith supplies the button's sprite and SetText supplies the
 * label. Both, along with tapped, use objects created in Initialize, so they must come after it.
 * Each layout pass of the FullControlLayoutGroup re-places the label box and caps its font size.
 */
using System;
using BravaNex.UIKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MenuButton : View
{
  View buttonView;
  View buttonTextView;
  Button button;
  TextMeshProUGUI buttonText;

  public IObservable<Unit> tapped => button.OnClickAsObservable();

  public override void Initialize()
  {
    base.Initialize();

    backgroundColor = ThemeColor.clear;

    buttonView = UIObject.CreateUIElement<View>(name: "ButtonView");
    buttonView.rectTransform.SetParent(rectTransform);
    buttonView.rectTransform.AnchorToStretchInParent();
    button = buttonView.gameObject.AddComponent<Button>();

    buttonTextView = UIObject.CreateUIElement<View>("ButtonTextView");
    buttonTextView.rectTransform.SetParent(rectTransform);
    buttonTextView.backgroundColor = ThemeColor.clear;
    buttonTextView.interactable = false;

    buttonText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("ButtonText");
    buttonText.rectTransform.SetParent(buttonTextView.rectTransform);
    buttonText.rectTransform.AnchorToStretchInParent();
    buttonText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    buttonText.enableAutoSizing = true;
    buttonText.fontSizeMin = 1;
    buttonText.alignment = TextAlignmentOptions.MidlineLeft;
    buttonText.color = ThemeColor.white;

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
  }

  public void SetupWith(BundleImage image)
  {
    // This is the Image on the button's own GameObject, so the sprite becomes the button's
    // artwork.
    button.GetComponent<Image>().sprite = Bundle.SpriteFor(image);
  }

  public void SetText(string text)
  {
    buttonText.text = text;
  }

  void UpdateLayout()
  {
    buttonTextView.rectTransform.SetDimensionValues(new Vector2(440, 70));
    // The label box is 440x70, shifted 160 right and 8 up from the button view's left edge,
    // leaving room on the left for the sprite.
    buttonTextView.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, buttonView.rectTransform, new Vector2(160, 8));

    int fontSize = 48;

    buttonText.fontSize = fontSize;
    // Auto-sizing stays on, so long text shrinks below 48 instead of overflowing.
    buttonText.fontSizeMax = fontSize;
  }
}

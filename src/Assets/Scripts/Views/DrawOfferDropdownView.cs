/*
 * Builds a "Draw offer" banner from three children of this view: a background image, a label and a
 * checkmark button. Their sizes and positions are not set at creation. Each layout pass of the
 * FullControlLayoutGroup places them with fixed pixel values, positioning the label and button
 * relative to the background. Callers listen to checkmarkTapped, which reads the button created in
 * Initialize, so it can only be used after Initialize.
 */
using System;
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class DrawOfferDropdownView : View
{
  Image imageBackground;
  TextMeshProUGUI textView;
  Button checkmarkButton;

  public override void Initialize()
  {
    base.Initialize();

    backgroundColor = ThemeColor.clear;

    imageBackground = UIObject.CreateUIElementWithComponent<Image>("BackgroundImage");
    imageBackground.rectTransform.SetParent(rectTransform);
    imageBackground.sprite = Bundle.SpriteFor(BundleImage.drawOfferDropdownBackground);

    textView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("DrawOfferText");
    textView.rectTransform.SetParent(rectTransform);
    textView.alignment = TextAlignmentOptions.Midline;
    textView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    textView.enableAutoSizing = true;
    textView.fontSizeMin = 1;
    textView.fontSizeMax = 55;
    textView.color = ThemeColor.profileRankNumber;
    textView.text = "Draw offer";

    var checkmarkButtonView = UIObject.CreateUIElement<View>(name);
    checkmarkButtonView.rectTransform.SetParent(rectTransform);
    checkmarkButton = checkmarkButtonView.gameObject.AddComponent<Button>();
    checkmarkButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.drawOfferDropdownCheckmark);

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
  }

  void UpdateLayout()
  {
    // The background is fixed at 457x86 and pinned to the top edge of this view, whatever this
    // view's own size.
    imageBackground.rectTransform.SetDimensionValues(new Vector2(457, 86));
    imageBackground.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, rectTransform, Vector2.zero);
    
    textView.rectTransform.SetDimensionValues(new Vector2(230, 86));
    // The label is 230 wide, with its left edge 115 in from the background's left edge.
    textView.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, imageBackground.rectTransform, new Vector2(115, 0));

    checkmarkButton.image.rectTransform.SetDimensionValues(new Vector2(74, 73));
    // The 74x73 checkmark sits 6 in from the background's right edge, vertically centred on it.
    checkmarkButton.image.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Right, imageBackground.rectTransform, new Vector2(-6, 0));
  }

  /// <summary>
  /// Each access returns a fresh click stream from the button.
  /// </summary>
  public IObservable<Unit> checkmarkTapped => checkmarkButton.OnClickAsObservable();
}

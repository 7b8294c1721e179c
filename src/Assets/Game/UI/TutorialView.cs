/*
 * Clickable card with a hat image and a two-line caption that reports clicks to a view model once
 * bound to it. Initialize builds the card and hooks layout updates to UpdateLayout. UpdateLayout
 * sizes and positions each piece relative to the button's image.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class TutorialView : View
{
  TutorialViewModel viewModel;
  private Image imageHat;
  private TextMeshProUGUI textLearnToPlay;
  private Button startTutorialButton;

  public override void Initialize()
  {
    base.Initialize();

    backgroundColor = ThemeColor.clear;

    View labelButton = UIObject.CreateUIElement<View>("StartTutorialButton");
    labelButton.rectTransform.SetParent(rectTransform);
    startTutorialButton = labelButton.gameObject.AddComponent<Button>();
    // This is the card's backdrop sprite; UpdateLayout later sizes the button to the sprite's
    // pixel size.
    startTutorialButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackground);

    imageHat = UIObject.CreateUIElementWithComponent<Image>("HatImage");
    imageHat.rectTransform.SetParent(labelButton.rectTransform);
    imageHat.sprite = Bundle.SpriteFor(BundleImage.tutorialHat);

    textLearnToPlay = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("TextOpponentName");
    textLearnToPlay.rectTransform.SetParent(labelButton.rectTransform);
    textLearnToPlay.alignment = TextAlignmentOptions.Center;
    textLearnToPlay.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    // The text shrinks to fit its 80-unit-tall box, from size 36 down to 1.
    textLearnToPlay.enableAutoSizing = true;
    textLearnToPlay.fontSizeMin = 1;
    textLearnToPlay.fontSizeMax = 36;
    textLearnToPlay.color = ThemeColor.blue;
    textLearnToPlay.text = "Learn to play\nColour Chess!";

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ =>
    {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(TutorialViewModel viewModel)
  {
    this.viewModel = viewModel;

    // This subscription is owned by the view model's disposables, not by this view. Calling
    // SetUpWith again adds another one, so each click would then call StartTutorialTapped once per
    // call.
    startTutorialButton.OnClickAsObservable().Subscribe(_ =>
    {
      this.viewModel.StartTutorialTapped();
    }).AddTo(viewModel.disposables);
  }

  public void UpdateLayout()
  {
    startTutorialButton.image.rectTransform.SetDimensionValues(startTutorialButton.image.sprite.rect.size);
    startTutorialButton.image.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, rectTransform);

    imageHat.rectTransform.SetDimensionValues(imageHat.sprite.rect.size);
    // Offsets are measured down from the card's top edge: the hat sits 46 below it and the caption
    // box runs from 208 to 288 below it.
    imageHat.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, startTutorialButton.image.rectTransform, new Vector2(0, -46));

    textLearnToPlay.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, 80));
    textLearnToPlay.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, startTutorialButton.image.rectTransform, new Vector2(0, -208));
  }
}

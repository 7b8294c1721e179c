/*
 * Clickable card with a globe image, a three-line caption and an arrow that forwards clicks to a
 * view model's OpenWebPageTapped. Initialize builds the pieces as children of the card and runs
 * UpdateLayout on each layout update. UpdateLayout places the pieces relative to the button's
 * image.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class WebPageView : View
{
  private Image imageGlobe;
  private TextMeshProUGUI textGoToWeb;
  private Button openWebPageButton;
  private Image imagePlay;

  public override void Initialize()
  {
    base.Initialize();

    backgroundColor = ThemeColor.clear;

    View labelButton = UIObject.CreateUIElement<View>("OpenWebPageButton");
    labelButton.rectTransform.SetParent(rectTransform);
    openWebPageButton = labelButton.gameObject.AddComponent<Button>();
    // Sets the button's backdrop sprite, whose pixel size later becomes the card size.
    openWebPageButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackground);

    imageGlobe = UIObject.CreateUIElementWithComponent<Image>("GlobeImage");
    imageGlobe.rectTransform.SetParent(labelButton.rectTransform);
    imageGlobe.sprite = Bundle.SpriteFor(BundleImage.createGameOnline);

    textGoToWeb = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("TextGoToWeb");
    textGoToWeb.rectTransform.SetParent(labelButton.rectTransform);
    textGoToWeb.alignment = TextAlignmentOptions.Center;
    textGoToWeb.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    // The caption is auto-sized between 1 and 36 to fit its 110-unit-tall box across three lines.
    textGoToWeb.enableAutoSizing = true;
    textGoToWeb.fontSizeMin = 1;
    textGoToWeb.fontSizeMax = 36;
    textGoToWeb.color = ThemeColor.blue;
    textGoToWeb.text = "Visit the\nColour Chess\nwebsite";

    imagePlay = UIObject.CreateUIElementWithComponent<Image>("PlayImage");
    imagePlay.rectTransform.SetParent(labelButton.rectTransform);
    imagePlay.sprite = Bundle.SpriteFor(BundleImage.arrowRight);

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ =>
    {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(WebPageViewModel viewModel)
  {
    // This subscription lives as long as the view. Each extra SetUpWith call adds one more, so a
    // single click then opens the page once per call.
    openWebPageButton.OnClickAsObservable().Subscribe(_ =>
    {
      viewModel.OpenWebPageTapped();
    }).AddTo(this);
  }

  public void UpdateLayout()
  {
    openWebPageButton.image.rectTransform.SetDimensionValues(openWebPageButton.image.sprite.rect.size);
    openWebPageButton.image.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, rectTransform);

    imageGlobe.rectTransform.SetDimensionValues(imageGlobe.sprite.rect.size);
    // Offsets are measured down from the card's top edge: the globe sits 26 below it and the
    // caption box runs from 133 to 243 below it.
    imageGlobe.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, openWebPageButton.image.rectTransform, new Vector2(0, -26));

    textGoToWeb.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, 110));
    textGoToWeb.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, openWebPageButton.image.rectTransform, new Vector2(0, -133));

    imagePlay.rectTransform.SetDimensionValues(imagePlay.sprite.rect.size);
    // The arrow sits flush on the card's bottom edge.
    imagePlay.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, openWebPageButton.image.rectTransform, Vector2.zero);
  }
}

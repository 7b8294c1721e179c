/*
 * Main-menu tab that shows a web-link card in its content area and passes a view model on to it.
 * It repositions the card whenever the attached layout group reports a layout update.
 */
using BravaNex.UIKit;
using UniRx;
using UnityEngine;

public class WebPageTab : MainMenuTab
{
  private WebPageView webPageView;

  public override void Initialize()
  {
    base.Initialize();

    header.SetupWith(BundleImage.tabButtonWebPage);
    header.SetText("Colour Chess Web");

    openContentHeight = 400;

    webPageView = UIObject.CreateUIElement<WebPageView>("WebPageView");
    webPageView.rectTransform.SetParent(content.rectTransform);

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ =>
    {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(WebPageViewModel webPageViewModel)
  {
    webPageView.SetUpWith(webPageViewModel);
  }

  private void UpdateLayout()
  {
    base.UpdateLayout();

    // Uses the same fixed 245 by 368 size as the tutorial card, pinned to the top of the content
    // area.
    webPageView.rectTransform.SetDimensionValues(new Vector2(245, 368));
    webPageView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform);
  }
}

/*
 * Main-menu tab that places a tutorial start card in its content area and passes a view model on
 * to it. It repositions the card whenever the attached layout group reports a layout update.
 */
using BravaNex.UIKit;
using UniRx;
using UnityEngine;

public class TutorialTab : MainMenuTab
{
  private TutorialView tutorialView;

  public override void Initialize()
  {
    base.Initialize();

    header.SetupWith(BundleImage.tabButtonTutorial);
    header.SetText("Tutorial");

    openContentHeight = 400;

    tutorialView = UIObject.CreateUIElement<TutorialView>("TutorialView");
    tutorialView.rectTransform.SetParent(content.rectTransform);

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ =>
    {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(TutorialViewModel tutorialViewModel)
  {
    tutorialView.SetUpWith(tutorialViewModel);
  }

  private void UpdateLayout()
  {
    base.UpdateLayout();

    // The card has a fixed 245 by 368 size and is pinned to the top of the content area on every
    // layout pass.
    tutorialView.rectTransform.SetDimensionValues(new Vector2(245, 368));
    tutorialView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform);
  }
}

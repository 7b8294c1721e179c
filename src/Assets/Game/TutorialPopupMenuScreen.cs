/*
 * A popup with a Continue button and a Main menu button stacked in one column over a full-screen
 * backdrop. AssembleView builds the hierarchy and stores the buttons and the backdrop tap stream
 * in fields. ViewDidAssemble then wires those to the closePopup and returnToMainMenu subjects,
 * which outside code observes. The constructor flag decides whether Continue is shown.
 * UpdateLayout sizes the panel from the number of active buttons each time the layout group fires.
 */
using System;
using System.Linq;
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class TutorialPopupMenuScreen : BravaNex.UIKit.Screen
{
  public Subject<Unit> closePopup = new Subject<Unit>();
  public Subject<Unit> returnToMainMenu = new Subject<Unit>();

  private BackgroundView backgroundView;
  private TabHeaderView resumeButton;
  private TabHeaderView mainMenuButton;
  private Image frameView;

  /// <summary>
  /// Click stream of the full-screen CloseView; it stays null until AssembleView runs.
  /// </summary>
  public IObservable<UnityEngine.EventSystems.PointerEventData> closeTapped;
  private View buttonsContainer;

  private GridLayoutGroup buttonsLayoutGroup;

  private bool shouldDisplayResumeButton;

  /// <summary>
  /// Passing true hides the Continue button, leaving only Main menu.
  /// </summary>
  public TutorialPopupMenuScreen(bool isEndOfTutorial)
  {
    shouldDisplayResumeButton = !isEndOfTutorial;
  }

  /// <summary>
  /// Needs AssembleView to have run first, because the buttons and closeTapped used here are only
  /// set there.
  /// </summary>
  protected override void ViewDidAssemble()
  {
    base.ViewDidAssemble();

    resumeButton.SetText("Continue");
    mainMenuButton.SetText("Main menu");
    // Deactivating the button here also removes it from the count that UpdateLayout uses to size
    // the panel.
    resumeButton.gameObject.SetActive(shouldDisplayResumeButton);

    // Tapping Continue or tapping anywhere on the backdrop both close the popup; these
    // subscriptions end with the view.
    Observable.Merge(resumeButton.tapped, closeTapped.AsUnitObservable()).Subscribe(_ =>
    {
      closePopup.OnNext(Unit.Default);
    }).AddTo(view);

    mainMenuButton.tapped.Subscribe(_ =>
    {
      returnToMainMenu.OnNext(Unit.Default);
    }).AddTo(view);
  }

  protected override void AssembleView()
  {
    base.AssembleView();

    view.backgroundColor = ThemeColor.popupBackgroundBlue;

    // Created before the panel elements, so those later siblings are drawn above this full-screen
    // tap catcher.
    View closeView = UIObject.CreateUIElement<View>("CloseView");
    closeView.rectTransform.SetParent(view.rectTransform);
    closeView.rectTransform.AnchorToStretchInParent();
    closeView.backgroundColor = ThemeColor.clear;

    var closeTrigger = closeView.gameObject.AddComponent<UniRx.Triggers.ObservablePointerClickTrigger>();
    closeTapped = closeTrigger.OnPointerClickAsObservable();

    backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
    backgroundView.rectTransform.SetParent(view.rectTransform);

    frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
    frameView.rectTransform.SetParent(view.rectTransform);
    frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
    frameView.type = Image.Type.Sliced;

    buttonsContainer = UIObject.CreateUIElement<View>("ButtonsContainer");
    buttonsContainer.rectTransform.SetParent(view.rectTransform);
    buttonsContainer.backgroundColor = ThemeColor.clear;

    buttonsLayoutGroup = buttonsContainer.gameObject.AddComponent<GridLayoutGroup>();
    // A single fixed column stacks the buttons vertically.
    buttonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
    buttonsLayoutGroup.constraintCount = 1;

    resumeButton = UIObject.CreateUIElement<TabHeaderView>("ResumeButton");
    resumeButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    resumeButton.SetupWith(BundleImage.popupMenuButtonResume);

    mainMenuButton = UIObject.CreateUIElement<TabHeaderView>("MainMenuButton");
    mainMenuButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    mainMenuButton.SetupWith(BundleImage.popupMenuButtonMainMenu);

    var layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ =>
    {
      UpdateLayout();
    }).AddTo(view);
  }

  private void UpdateLayout()
  {
    var WIDTH = 568;
    // Button width is 508, which is 568 minus the 30-unit left and right padding.
    Vector2 buttonSize = new Vector2(WIDTH - 60, 153);
    Vector2 buttonSpacing = new Vector2(0, -30);

    var visibleButtonCount = buttonsContainer.transform.GetComponentsInChildren<TabHeaderView>()
      .Where(component => component.gameObject.activeSelf == true)
      .Count();

    // Panel height is the buttons plus the gaps plus 30 top and 30 bottom padding; the spacing is
    // negative, so each gap subtracts 30. With two buttons: 2*153 - 30 + 60 = 336. With Continue
    // hidden: 153 + 0 + 60 = 213.
    var height = visibleButtonCount * buttonSize.y + (visibleButtonCount - 1) * buttonSpacing.y + 60;	// 60=padding
    Vector2 backgroundViewSize = new Vector2(WIDTH, height);

    backgroundView.rectTransform.SetDimensionValues(backgroundViewSize);
    backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform);

    frameView.rectTransform.SetDimensionValues(backgroundViewSize);
    // The frame gets the panel size and its top-left corner, so it outlines the panel exactly; the
    // button container below does the same from the bottom.
    frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, backgroundView.rectTransform);

    buttonsContainer.rectTransform.SetDimensionValues(backgroundViewSize);
    buttonsContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, backgroundView.rectTransform);

    buttonsLayoutGroup.padding.top = 30;
    buttonsLayoutGroup.padding.left = 30;
    buttonsLayoutGroup.padding.right = 30;
    buttonsLayoutGroup.padding.bottom = 30;
    buttonsLayoutGroup.cellSize = buttonSize;
    buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
    buttonsLayoutGroup.spacing = buttonSpacing;
  }
}

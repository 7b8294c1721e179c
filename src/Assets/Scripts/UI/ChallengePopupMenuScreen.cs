/*
 * Builds a popup menu in code. AssembleView creates a full-screen transparent close area, a
 * background, a framed panel and a single-column grid of three buttons. ViewDidAssemble then sets
 * the labels and routes taps to the three public subjects. isChallengeSolved decides the resume
 * label and whether the next-challenge button is shown. Each layout update resizes the panel to
 * fit the buttons that are active. Subscriptions live as long as the view through AddTo(view).
 */
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using UniRx;
using System;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using System.Linq;

public class ChallengePopupMenuScreen : BravaNex.UIKit.Screen {

  public Subject<Unit> closePopup = new Subject<Unit>();
  public Subject<Unit> nextChallenge = new Subject<Unit>();
  public Subject<Unit> returnToMainMenu = new Subject<Unit>();

  readonly bool isChallengeSolved;

  BackgroundView backgroundView;
  TabHeaderView resumeButton;
  TabHeaderView nextChallengeButton;
  TabHeaderView mainMenuButton;
  Image frameView;

  /// <summary>
  /// Set in AssembleView and read in ViewDidAssemble, which therefore relies on AssembleView having
  /// run first, as it does for the buttons.
  /// </summary>
  public IObservable<PointerEventData> closeTapped;
  View buttonsContainer;
  GridLayoutGroup buttonsLayoutGroup;

  public ChallengePopupMenuScreen(bool isChallengeSolved) {
    this.isChallengeSolved = isChallengeSolved;
  }

  protected override void ViewDidAssemble() {
    base.ViewDidAssemble();
    resumeButton.SetText(isChallengeSolved ? "Analyze" : "Continue");
    nextChallengeButton.SetText("Next challenge");
    nextChallengeButton.gameObject.SetActive(isChallengeSolved);
    mainMenuButton.SetText("Main menu");
    // Tapping resume or tapping outside the panel both close the popup.
    resumeButton.tapped.Merge(closeTapped.AsUnitObservable()).Subscribe(_ => {
      closePopup.OnNext(Unit.Default);
    }).AddTo(this.view);
    nextChallengeButton.tapped.Subscribe(_ => {
      nextChallenge.OnNext(Unit.Default);
    }).AddTo(this.view);
    mainMenuButton.tapped.Subscribe(_ => {
      returnToMainMenu.OnNext(Unit.Default);
    }).AddTo(this.view);
  }

  protected override void AssembleView() {
    base.AssembleView();
    this.view.backgroundColor = ThemeColor.popupBackgroundBlue;

    // Created before the panel, so the panel, as a later sibling, sits above it and only taps
    // outside the panel land here.
    var closeView = UIObject.CreateUIElement<View>("CloseView");
    closeView.rectTransform.SetParent(view.rectTransform);
    closeView.rectTransform.AnchorToStretchInParent();
    closeView.backgroundColor = ThemeColor.clear;
    var pointerClickTrigger = closeView.gameObject.AddComponent<ObservablePointerClickTrigger>();
    this.closeTapped = pointerClickTrigger.OnPointerClickAsObservable();

    backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
    backgroundView.rectTransform.SetParent(view.rectTransform);

    frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
    frameView.rectTransform.SetParent(view.rectTransform);
    frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
    // Sliced keeps the sprite's borders at their size when the frame is stretched to the modal
    // size.
    frameView.type = Image.Type.Sliced;

    buttonsContainer = UIObject.CreateUIElement<View>("ButtonsContainer");
    buttonsContainer.rectTransform.SetParent(view.rectTransform);
    buttonsContainer.backgroundColor = ThemeColor.clear;

    buttonsLayoutGroup = buttonsContainer.gameObject.AddComponent<GridLayoutGroup>();
    // One fixed column stacks the buttons vertically.
    buttonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
    buttonsLayoutGroup.constraintCount = 1;

    resumeButton = UIObject.CreateUIElement<TabHeaderView>("ResumeButton");
    resumeButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    resumeButton.SetupWith(BundleImage.popupMenuButtonResume);

    nextChallengeButton = UIObject.CreateUIElement<TabHeaderView>("NextChallengeButton");
    nextChallengeButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    nextChallengeButton.SetupWith(BundleImage.popupMenuButtonResume);


    mainMenuButton = UIObject.CreateUIElement<TabHeaderView>("MainMenuButton");
    mainMenuButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    mainMenuButton.SetupWith(BundleImage.popupMenuButtonMainMenu);

    var layoutGroup = this.view.gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => {
      UpdateLayout();
    }).AddTo(view);
  }

  /// <summary>
  /// Height = buttons × 153 + (buttons − 1) × (−30) + 60, where 60 is the top and bottom padding
  /// and the negative spacing overlaps the cells. With 3 buttons: 459 − 60 + 60 = 459. With 2: 306
  /// − 30 + 60 = 336. Button width is 568 − 60 to leave the side padding.
  /// </summary>
  void UpdateLayout () {
    var width = 568;
    var buttonSize = new Vector2(width - 60, 153);
    var gridSpacing = new Vector2(0, -30);
    // Counts only active buttons, so the hidden next-challenge button reserves no space.
    var buttonsCount = buttonsContainer.transform.GetComponentsInChildren<TabHeaderView>().Where(component => component.gameObject.activeSelf == true).Count();
    var buttonsContainerSize = new Vector2(width, buttonsCount * buttonSize.y + (buttonsCount -1) * gridSpacing.y + 60);
    var modalSize = buttonsContainerSize;
    // The background is centered on screen. The frame is pinned top-left to it at the same size,
    // so it covers it exactly. The buttons container is bottom-aligned at that size, so it fills
    // the panel.
    backgroundView.rectTransform.SetDimensionValues(modalSize);
    backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);

    frameView.rectTransform.SetDimensionValues(modalSize);
    frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, backgroundView.rectTransform, Vector2.zero);

    buttonsContainer.rectTransform.SetDimensionValues(buttonsContainerSize);
    buttonsContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, backgroundView.rectTransform, Vector2.zero);
    buttonsLayoutGroup.padding.top = 30;
    buttonsLayoutGroup.padding.left = 30;
    buttonsLayoutGroup.padding.right = 30;
    buttonsLayoutGroup.padding.bottom = 30;
    buttonsLayoutGroup.cellSize = buttonSize;
    buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
    buttonsLayoutGroup.spacing = gridSpacing;
  }
}

/*
 * Builds the in-game popup menu: a full-screen clear layer that reports outside taps, a centred
 * background and frame, and a single-column stack of six buttons. AssembleView creates every
 * element, and ViewDidAssemble relies on those buttons already existing when it subscribes to
 * them. Injected observables show or hide the reset, abort, resign and draw buttons and set the
 * draw button's label and status, while each button tap is re-emitted on its own public subject.
 * Each layout update from the root layout group calls UpdateLayout, which sizes the panel to the
 * number of active buttons.
 */
using System;
using System.Linq;
using DG.Tweening;
using BravaNex.DotNET;
using BravaNex.UIKit;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupMenuScreen: BravaNex.UIKit.Screen {
  private BackgroundView backgroundView;
  private TabHeaderView resumeButton;
  private TabHeaderView resetButton;
  private TabHeaderView mainMenuButton;
  private TabHeaderView resignButton;
  private TabHeaderView abortButton;
  private TabHeaderView drawButton;
  private Image frameView;
  private IObservable<DrawOfferStatus> drawOfferStatus;
  private readonly IObservable<bool> shouldDisplayAbort;
  private readonly IObservable<bool> shouldDisplayReset;
  private readonly IObservable<bool> shouldDisplayResign;
  private readonly IObservable<bool> shouldDisplayDraw;

  /// <summary>
  /// Assigned only in AssembleView, so it is null until the view has been assembled.
  /// </summary>
  public IObservable<Unit> closeTapped;
  public Subject<Unit> returnToMainMenu = new Subject<Unit>();
  public Subject<Unit> resetGame = new Subject<Unit>();
  public Subject<Unit> drawTapped = new Subject<Unit>();
  public Subject<Unit> resignTapped = new Subject<Unit>();
  public Subject<Unit> abortTapped = new Subject<Unit>();
  public Subject<Unit> resumeTapped = new Subject<Unit>();
  private View buttonsContainer;
  private GridLayoutGroup buttonsLayoutGroup;

  public PopupMenuScreen(IObservable<DrawOfferStatus> drawOfferStatus, 
                         IObservable<bool> shouldDisplayReset, 
                         IObservable<bool> shouldDisplayAbort, 
                         IObservable<bool> shouldDisplayResign, 
                         IObservable<bool> shouldDisplayDraw) {
    this.drawOfferStatus = drawOfferStatus;
    this.shouldDisplayReset = shouldDisplayReset;
    this.shouldDisplayAbort = shouldDisplayAbort;
    this.shouldDisplayResign = shouldDisplayResign;
    this.shouldDisplayDraw = shouldDisplayDraw;
  }

  protected override void ViewDidAssemble() {
    base.ViewDidAssemble();
    // Each subscription is tied to the view with AddTo, so it ends when the view is destroyed.
    // Toggling a button's active state changes the count UpdateLayout uses for the panel height.
    shouldDisplayReset.Subscribe((shouldDisplay) =>
      { resetButton.gameObject.SetActive(shouldDisplay);
    }).AddTo(view);

    shouldDisplayAbort.Subscribe((shouldDisplay) =>
      { abortButton.gameObject.SetActive(shouldDisplay);
    }).AddTo(view);

    shouldDisplayResign.Subscribe((shouldDisplay) =>
      { resignButton.gameObject.SetActive(shouldDisplay);
    }).AddTo(view);

    shouldDisplayDraw.Subscribe((shouldDisplay) =>
      { drawButton.gameObject.SetActive(shouldDisplay);
    }).AddTo(view);

    // The draw button gets no fixed label below because SetDrawButton sets its text on every
    // status emission.
    drawOfferStatus.Subscribe((drawStatus) =>
      { SetDrawButton(drawStatus);
    }).AddTo(view);

    resumeButton.SetText("Resume");
    resetButton.SetText("Reset");
    resignButton.SetText("Resign");
    abortButton.SetText("Abort");
    mainMenuButton.SetText("Main menu");

    resetButton.tapped.Subscribe(_ => {
      resetGame.OnNext(Unit.Default);
    }).AddTo(view);

    mainMenuButton.tapped.Subscribe(_ => {
      returnToMainMenu.OnNext(Unit.Default);
    }).AddTo(view);

    drawButton.tapped.Subscribe(_ => {
      drawTapped.OnNext(Unit.Default);
    }).AddTo(view);

    resignButton.tapped.Subscribe(_ => {
      resignTapped.OnNext(Unit.Default);
    }).AddTo(view);

    abortButton.tapped.Subscribe(_ => {
      abortTapped.OnNext(Unit.Default);
    }).AddTo(view);

    resumeButton.tapped.Subscribe(_ => {
      resumeTapped.OnNext(Unit.Default);
    }).AddTo(view);
  }

  /// <summary>
  /// An opponent's offer turns the button into "Accept draw" with SetStatus(true, false). The
  /// player's own pending offer keeps "Offer draw" with SetStatus(false, true). Every other status
  /// falls through to "Offer draw" with both flags false.
  /// </summary>
  private void  SetDrawButton(DrawOfferStatus drawOfferStatus) {
    switch (drawOfferStatus) {
      case DrawOfferStatus.OpponentsOffer:
        drawButton.SetText("Accept draw");
        drawButton.SetStatus(true, false);
        break;
      case DrawOfferStatus.PlayersOffer:
        drawButton.SetText("Offer draw");
        drawButton.SetStatus(false, true);
        break;
      default:
        drawButton.SetText("Offer draw");
        drawButton.SetStatus(false, false);
        break;
    }
  }

  protected override void AssembleView() {
    base.AssembleView();

    view.backgroundColor = ThemeColor.popupBackgroundBlue;

    // Created before the background, frame and buttons, so it is the first child of the view and
    // lies behind them. It stretches over the whole screen, so clicks on it outside the panel feed
    // closeTapped.
    View closeView = UIObject.CreateUIElement<View>("CloseView");
    closeView.rectTransform.SetParent(view.rectTransform);
    closeView.rectTransform.AnchorToStretchInParent();
    closeView.backgroundColor = ThemeColor.clear;
    var closePointerTrigger = closeView.gameObject.AddComponent<ObservablePointerClickTrigger>();
    closeTapped = closePointerTrigger.OnPointerClickAsObservable().AsUnitObservable();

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
    // One fixed column stacks the buttons vertically in creation order: resume, reset, resign,
    // abort, draw, main menu.
    buttonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
    buttonsLayoutGroup.constraintCount = 1;

    resumeButton = UIObject.CreateUIElement<TabHeaderView>("ResumeButton");
    resumeButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    resumeButton.SetupWith(BundleImage.popupMenuButtonResume);

    resetButton = UIObject.CreateUIElement<TabHeaderView>("ResetButton");
    resetButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    resetButton.SetupWith(BundleImage.popupMenuButtonReset);

    resignButton = UIObject.CreateUIElement<TabHeaderView>("ForfeitButton");
    resignButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    resignButton.SetupWith(BundleImage.popupMenuButtonForfeit);

    // Uses the same sprite as the resign button.
    abortButton = UIObject.CreateUIElement<TabHeaderView>("AbortButton");
    abortButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    abortButton.SetupWith(BundleImage.popupMenuButtonForfeit);

    drawButton = UIObject.CreateUIElement<TabHeaderView>("DrawButton");
    drawButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    drawButton.SetupWith(BundleImage.popupMenuButtonDrawOffer);

    mainMenuButton = UIObject.CreateUIElement<TabHeaderView>("MainMenuButton");
    mainMenuButton.rectTransform.SetParent(buttonsContainer.rectTransform);
    mainMenuButton.SetupWith(BundleImage.popupMenuButtonMainMenu);

    // UpdateLayout runs only from this callback; it is never called directly.
    var fullControlLayoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
    fullControlLayoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => {
      UpdateLayout();
    }).AddTo(view);
  }

  private void UpdateLayout() {
    float width = 568;
    // Buttons are 508 by 153. The 60 taken off the width matches the 30 left and right padding set
    // below.
    var buttonSize = new Vector2(width - 60, 153); 
    // The vertical spacing is negative, so neighbouring buttons overlap by 30 units.
    var spacing = new Vector2(0, -30);

    // Only active buttons count, so buttons hidden by the display flags shrink the panel.
    int visibleButtonCount = buttonsContainer.transform.GetComponentsInChildren<TabHeaderView>().Where(component => component.gameObject.activeSelf == true).Count();
    // Height is count times 153, plus count minus one times -30, plus 60 of top and bottom
    // padding. For six buttons that is 918 - 150 + 60 = 828; for four it is 612 - 90 + 60 = 582;
    // for none it is 0 + 30 + 60 = 90.
    var contentSize = new Vector2(width,
                                  visibleButtonCount * buttonSize.y + (visibleButtonCount - 1) * spacing.y + 60);
    var containerSize = contentSize;

    backgroundView.rectTransform.SetDimensionValues(containerSize);
    // The background is centred on the screen. The frame and button container then take the same
    // size and anchor to its top-left and bottom, so all three cover the same rectangle.
    backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);

    frameView.rectTransform.SetDimensionValues(containerSize);
    frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, backgroundView.rectTransform, Vector2.zero);

    buttonsContainer.rectTransform.SetDimensionValues(contentSize);
    buttonsContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, backgroundView.rectTransform, Vector2.zero);
    // The 30 padding on each side accounts for both the 60 subtracted from the button width and
    // the 60 added to the content height.
    buttonsLayoutGroup.padding.top = 30;
    buttonsLayoutGroup.padding.left = 30;
    buttonsLayoutGroup.padding.right = 30;
    buttonsLayoutGroup.padding.bottom = 30;

    buttonsLayoutGroup.cellSize = buttonSize;
    buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
    buttonsLayoutGroup.spacing = spacing;
  }
}

/*
 * A collection cell that shows one active match: an opponent name above a board background, a
 * location badge, one turn icon and clock per side, and an overlay. Initialize builds every child
 * once and hooks a layout group so UpdateLayout runs on each layout pass. SetUpWith then
 * subscribes to the match data's reactive values and pushes the name, clock times and turn state
 * into those views. SetTurnPlayer swaps the background, both icons and the overlay colour
 * together, and each of its branches gives one side the play sprite and the other the pause
 * sprite. All subscriptions are bound to the cell with AddTo.
 */
using System;
using System.Linq;
using DG.Tweening;
using BravaNex;
using BravaNex.UIKit;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class ActiveMatchCell : CollectionViewCell
{
    private TextMeshProUGUI textOpponentName;
    private Image imageBackground;
    private Image imageBoard;
    private Image imageLocation;
    private Image imageOverlay;
    private Image imageIsOpponentsTurn;
    private Image imageIsPlayersTurn;
    private ClockView opponentsClockView;
    private ClockView playersClockView;

    private ObservablePointerClickTrigger pointerClickTrigger;

    /// <summary>
    /// Each subscription reads the trigger added in Initialize, so subscribing before Initialize
    /// has run dereferences a null field.
    /// </summary>
    public IObservable<Unit> tapped => pointerClickTrigger.OnPointerClickAsObservable().AsUnitObservable();


    public override void Initialize()
    {
        base.Initialize();
        // The click trigger has to exist before anything subscribes to tapped.
        pointerClickTrigger = gameObject.AddComponent<ObservablePointerClickTrigger>();
        backgroundColor = ThemeColor.clear;

        // Each child is appended under the cell in creation order. Unity UI draws later siblings
        // on top, so this order sets the stacking.
        textOpponentName = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("TextOpponentName");
        textOpponentName.rectTransform.SetParent(rectTransform);
        textOpponentName.alignment = TextAlignmentOptions.Midline;
        textOpponentName.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // Auto sizing shrinks long names to fit the 40-unit strip set in UpdateLayout, down to
        // size 1.
        textOpponentName.enableAutoSizing = true;
        textOpponentName.fontSizeMin = 1;
        textOpponentName.fontSizeMax = 35;
        textOpponentName.color = ThemeColor.blue;

        textOpponentName.text = "OpponentName";

        imageBackground = UIObject.CreateUIElementWithComponent<Image>("BackgroundImage");
        imageBackground.rectTransform.SetParent(rectTransform);
        imageBackground.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackground);

        imageBoard = UIObject.CreateUIElementWithComponent<Image>("BoardImage");
        imageBoard.rectTransform.SetParent(rectTransform);
        imageBoard.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBoard);

        imageLocation = UIObject.CreateUIElementWithComponent<Image>("LocationImage");
        imageLocation.rectTransform.SetParent(rectTransform);
        imageLocation.sprite = Bundle.SpriteFor(BundleImage.createGameLocal);

        imageIsOpponentsTurn = UIObject.CreateUIElementWithComponent<Image>("ImageIsOpponentsTurn");
        imageIsOpponentsTurn.rectTransform.SetParent(rectTransform);
        imageIsOpponentsTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPause);

        opponentsClockView = UIObject.CreateUIElement<ClockView>("OpponentsClockView");
        opponentsClockView.rectTransform.SetParent(rectTransform);
        // The clocks show five minutes until SetUpWith subscribes them to the data's time values.
        opponentsClockView.SetTime(TimeSpan.FromMinutes(5));

        imageIsPlayersTurn = UIObject.CreateUIElementWithComponent<Image>("ImageIsPlayerTurn");
        imageIsPlayersTurn.rectTransform.SetParent(rectTransform);
        imageIsPlayersTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPlay);

        playersClockView = UIObject.CreateUIElement<ClockView>("PlayersClockView");
        playersClockView.rectTransform.SetParent(rectTransform);
        playersClockView.SetTime(TimeSpan.FromMinutes(5));

        // The overlay is created last, so it draws above every other child.
        imageOverlay = UIObject.CreateUIElementWithComponent<Image>("OverlayImage");
        imageOverlay.rectTransform.SetParent(rectTransform);
        imageOverlay.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchOverlay);

        var layout = gameObject.AddComponent<FullControlLayoutGroup>();
        // The layout group's update event drives all positioning, and the subscription ends with
        // the cell.
        layout.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    /// <summary>
    /// True gives the locked background, a play icon on the opponent's side, a pause icon on the
    /// player's side, and a white, visible overlay. False reverses both icons and makes the overlay
    /// clear.
    /// </summary>
    public void SetTurnPlayer(bool opponentsTurn)
    {
        if (opponentsTurn)
        {
            imageBackground.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackgroundLocked);
            imageIsOpponentsTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPlay);
            imageIsPlayersTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPause);
            imageOverlay.color = ThemeColor.white;
        }
        else
        {
            imageBackground.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackground);
            imageIsOpponentsTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPause);
            imageIsPlayersTurn.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchPlay);
            imageOverlay.color = ThemeColor.clear;
        }
    }

    public void SetUpWith(ActiveMatchData data)
    {
        // The location is read once, while the other fields are observed and update the cell
        // whenever they change.
        var locationImage = data.isLocalGame ? BundleImage.createGameLocal : BundleImage.createGameOnline;
        imageLocation.sprite = Bundle.SpriteFor(locationImage);

        data.opponentName.Subscribe(opponentName =>
        {
            textOpponentName.text = opponentName;
        }).AddTo(this);

        data.opponentTime.Subscribe(time =>
        {
            opponentsClockView.SetTime(time);
        }).AddTo(this);

        data.playerTime.Subscribe(time =>
        {
            playersClockView.SetTime(time);
        }).AddTo(this);

        data.isOpponentsTurn.Subscribe(isOpponentsTurn =>
        {
            SetTurnPlayer(isOpponentsTurn);
        }).AddTo(this);

        // Only true values pass the filter. A finished game replaces the name with fixed text and
        // returns to the unlocked, player's-turn visuals.
        data.isGameFinished.Where(isGameFinished => isGameFinished == true)
            .Subscribe(isGameFinished =>
            {
                textOpponentName.text = "Game finished";
                SetTurnPlayer(false);
            })
            .AddTo(this);
    }

    public void UpdateLayout()
    {
        // The background keeps its sprite's native size and sits on the cell's bottom edge. Every
        // later element is placed relative to it.
        this.imageBackground.rectTransform.SetDimensionValues(this.imageBackground.sprite.rect.size);
        this.imageBackground.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom,
            this.rectTransform);

        // The name strip spans the full cell width, is 40 units tall, and sits 10 units above the
        // background's top edge.
        this.textOpponentName.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, 40f));
        this.textOpponentName.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top,
            this.imageBackground.rectTransform, new Vector2(0f, 10f));

        this.imageBoard.rectTransform.SetDimensionValues(this.imageBoard.sprite.rect.size);
        this.imageBoard.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center,
            this.imageBackground.rectTransform);

        // The location badge is drawn at twice its sprite size, centred on the board.
        this.imageLocation.rectTransform.SetDimensionValues(imageLocation.sprite.rect.size * 2);
        this.imageLocation.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center,
            this.imageBackground.rectTransform);

        this.imageIsOpponentsTurn.rectTransform.SetDimensionValues(this.imageIsOpponentsTurn.sprite.rect.size);
        // The turn icons sit 35 units in from the left edge and 32 units in from the top edge
        // (opponent) or the bottom edge (player).
        this.imageIsOpponentsTurn.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.TopLeft,
            this.imageBackground.rectTransform, new Vector2(35, -32));

        // 210 × 72 scaled by 0.7 gives 147 × 50.4. Dividing the height by 1.5 gives 33.6, so the
        // clock sits 33.6 units inside the top edge and 20 units from the right.
        var opponentsClockSize = new Vector2(210, 72) * 0.7f;
        this.opponentsClockView.rectTransform.SetDimensionValues(opponentsClockSize);
        this.opponentsClockView.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.TopRight,
            imageBackground.rectTransform, new Vector2(-20, -opponentsClockSize.y / 1.5f));

        this.imageIsPlayersTurn.rectTransform.SetDimensionValues(this.imageIsPlayersTurn.sprite.rect.size);
        this.imageIsPlayersTurn.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.BottomLeft,
            this.imageBackground.rectTransform, new Vector2(35, 32));
        
        // The player's clock reuses the opponent's size and mirrors its offset against the
        // bottom-right corner.
        this.playersClockView.rectTransform.SetDimensionValues(opponentsClockSize);
        this.playersClockView.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.BottomRight,
            imageBackground.rectTransform, new Vector2(-20, opponentsClockSize.y / 1.5f));

        // The overlay matches its sprite size and is centred over the background. SetTurnPlayer
        // shows or hides it through its colour.
        this.imageOverlay.rectTransform.SetDimensionValues(this.imageOverlay.sprite.rect.size);
        this.imageOverlay.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center,
            this.imageBackground.rectTransform);
    }
}

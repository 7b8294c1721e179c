/*
 * Builds and runs the end-of-game popup, showing the result, an optional reason line, a result
 * symbol and a column of Analyse, Reset and Main menu buttons. The constructor picks a symbol type
 * from the result, player colour and local flag. AssembleView then creates every UI element and
 * hooks a layout group whose callback runs UpdateLayout. ViewDidAssemble fills in texts and wires
 * button taps into the public subjects. ViewDidAssemble reads fields that AssembleView creates, so
 * it must run after it.
 */
using System;
using System.Linq;
using BravaNex.UIKit;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupEndMenuScreen:BravaNex.UIKit.Screen {
    Image star;
    Image draw;
    Image pieceFill;
    Image pieceOutline;
    Image winLoseGradient;
    TextMeshProUGUI gameEndText;
    BackgroundView backgroundView;
    TabHeaderView analyseButton;
    TabHeaderView resetButton;
    TabHeaderView mainMenuButton;
    Image frameView;
    /// <summary>
    /// Held for the popup's lifetime and read again in ViewDidAssemble to pick the headline and
    /// reason texts.
    /// </summary>
    readonly GameModel.GameResultWithReason resultWithReason;
    readonly GameModel.PlayerColor playerColor;
    readonly bool isLocalGame;
    /// <summary>
    /// Decided once in the constructor; AssembleView and UpdateLayout both switch on it, so the
    /// symbol images they touch always match.
    /// </summary>
    readonly WinSymbolType winSymbolType;
    View buttonsContainer;
    GridLayoutGroup buttonsLayoutGroup;
    TextMeshProUGUI gameEndSubtext;
    
    /// <summary>
    /// Null until AssembleView runs, because it is taken from the click trigger on the full-screen
    /// close view.
    /// </summary>
    public IObservable<PointerEventData> closeTapped;
    public Subject<Unit> closePopup=new Subject<Unit>();
    public Subject<Unit> returnToMainMenu=new Subject<Unit>();
    public Subject<Unit> resetGame=new Subject<Unit>();
    
    public PopupEndMenuScreen(GameModel.GameResultWithReason resultWithReason, GameModel.PlayerColor playerColor, bool isLocalGame) {
        this.resultWithReason = resultWithReason;
        this.playerColor = playerColor;
        this.isLocalGame = isLocalGame;
        switch(resultWithReason.result) {
            case GameModel.GameResult.White:
                // A local game shows the winning side's piece colour; otherwise a star appears
                // only if this player won. For example, White wins online while the player is
                // Black, giving None, so no symbol is drawn.
                winSymbolType=isLocalGame? WinSymbolType.White: (playerColor==GameModel.PlayerColor.White)? WinSymbolType.Star: WinSymbolType.None;
                break;
            case GameModel.GameResult.Black:
                winSymbolType=isLocalGame? WinSymbolType.Black: (playerColor==GameModel.PlayerColor.Black)? WinSymbolType.Star: WinSymbolType.None;
                break;
            case GameModel.GameResult.Draw:
                winSymbolType=WinSymbolType.Draw;
                break;
            default:
                // Any result other than White, Black or Draw also gets no symbol.
                winSymbolType=WinSymbolType.None;
                break;
        }
    }
    
    override protected void ViewDidAssemble() {
        base.ViewDidAssemble();
        // The Reset button exists only for local games; hiding it also shrinks the layout, since
        // UpdateLayout counts only active buttons.
        resetButton.gameObject.SetActive(this.isLocalGame);
        switch(resultWithReason.result) {
            case GameModel.GameResult.White:
                // "WINS" in a local game is paired with the coloured piece drawn above it; online
                // games get "YOU WIN" or "YOU LOSE" from the player's colour.
                gameEndText.text=isLocalGame? "WINS": 
                    (playerColor==GameModel.PlayerColor.White)? "YOU WIN": "YOU LOSE";
                break;
            case GameModel.GameResult.Black:
                gameEndText.text=isLocalGame? "WINS":
                    (playerColor==GameModel.PlayerColor.Black)? "YOU WIN": "YOU LOSE";
                break;
            case GameModel.GameResult.Draw:
                gameEndText.text="DRAW";
                // Results outside these three cases leave the headline text unset.
                break;
        }
        // The reason line is hidden when no end type is set or the game ended normally, so an
        // empty reason never takes visible space.
        bool isSubtextShown=(resultWithReason.endGameType.HasValue && resultWithReason.endGameType.Value!=GameModel.EndGameType.Normal);
        string endGameReasonText=this.ResultReasonText(resultWithReason.endGameType);
        gameEndSubtext.text=endGameReasonText;
        gameEndSubtext.gameObject.SetActive(isSubtextShown);
        
        analyseButton.SetText("Analyse");
        resetButton.SetText("Reset");
        mainMenuButton.SetText("Main menu");
        
        // Analyse, Reset and a tap on the background all close the popup. Main menu does not emit
        // closePopup; it only fires returnToMainMenu.
        Observable.Merge(analyseButton.tapped, resetButton.tapped, closeTapped.AsUnitObservable()).Subscribe(_ => {
            closePopup.OnNext(Unit.Default);
        }).AddTo(this.view);
        
        // Reset emits both closePopup, from the merge above, and resetGame.
        resetButton.tapped.Subscribe(_ => {
            resetGame.OnNext(Unit.Default);
        }).AddTo(this.view);
        
        mainMenuButton.tapped.Subscribe(_ => {
            returnToMainMenu.OnNext(Unit.Default);
        }).AddTo(this.view);
    }

    /// <summary>
    /// Maps the end type to a short reason word; null and any unlisted type, Normal included, give
    /// an empty string.
    /// </summary>
    private string ResultReasonText(GameModel.EndGameType? endGameType) {
        if(endGameType==null) {
            return string.Empty;
        }
        switch (endGameType.Value)
        {
            case GameModel.EndGameType.DrawRequest:
                return "agreed";
            case GameModel.EndGameType.Resign:
                return "resignation";
            case GameModel.EndGameType.TimeOut:
                return "time out";
            default:
                return string.Empty;
        }
    }

    override protected void AssembleView() {
        base.AssembleView();
        this.view.backgroundColor=ThemeColor.popupBackgroundBlue;
        
        // We first add a fullscreen button to close the popup when tapped.
        // It has to be placed first in the view tree to receive events first.
        // PointerClicked may need other interaction like the press time to distinguish between a click to close vs. others
        // So using a PointerClicked might be the best option
        View closeView = UIObject.CreateUIElement<View>("CloseView");
        // Being added to the view before every other element keeps this transparent view behind
        // the rest, so only taps outside the popup's content reach it.
        closeView.rectTransform.SetParent(view.rectTransform);
        closeView.rectTransform.AnchorToStretchInParent();
        closeView.backgroundColor=ThemeColor.clear;
        ObservablePointerClickTrigger closeTrigger = closeView.gameObject.AddComponent<ObservablePointerClickTrigger>();
        closeTapped = closeTrigger.OnPointerClickAsObservable();

        
        // Sized and centred in UpdateLayout; the frame and most other elements are placed relative
        // to it.
        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        
        frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
        frameView.rectTransform.SetParent(view.rectTransform);
        frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
        // A sliced sprite lets the frame stretch to whatever height UpdateLayout computes without
        // distorting its corners.
        frameView.type = Image.Type.Sliced;
        
        //win signs
        switch (winSymbolType) {
            case WinSymbolType.Star:
                this.star = UIObject.CreateUIElementWithComponent<Image>("WinStar");
                star.rectTransform.SetParent(this.view.rectTransform);
                star.sprite = Bundle.SpriteFor(BundleImage.winStar);
                break;
            case WinSymbolType.Draw:
                this.draw = UIObject.CreateUIElementWithComponent<Image>("DrawHandshake");
                draw.rectTransform.SetParent(this.view.rectTransform);
                draw.sprite = Bundle.SpriteFor(BundleImage.popupMenuEndingDraw);
                break;
            case WinSymbolType.Black:
            case WinSymbolType.White:
                this.pieceFill = UIObject.CreateUIElementWithComponent<Image>("PieceFill");
                pieceFill.rectTransform.SetParent(this.view.rectTransform);
                pieceFill.sprite = Bundle.SpriteFor(BundleImage.winPieceFill);
                // Fill and outline take opposite colours, so a white piece gets a black outline
                // and a black piece a white one.
                pieceFill.color=(winSymbolType==WinSymbolType.White)? ThemeColor.white: ThemeColor.black;
                
                // Created after the fill and given the same rect in UpdateLayout, so the outline
                // renders over the fill.
                this.pieceOutline = UIObject.CreateUIElementWithComponent<Image>("PieceOutline");
                pieceOutline.rectTransform.SetParent(this.view.rectTransform);
                pieceOutline.sprite = Bundle.SpriteFor(BundleImage.winPieceOutline);
                pieceOutline.color=(winSymbolType==WinSymbolType.White)? ThemeColor.black: ThemeColor.white;
                break;
        }
        
        //win/lose gradient
        this.winLoseGradient = UIObject.CreateUIElementWithComponent<Image>("WinLoseGradient");
        winLoseGradient.rectTransform.SetParent(this.view.rectTransform);
        winLoseGradient.sprite = Bundle.SpriteFor(BundleImage.winLoseGradient);
        //win/lose texts
        this.gameEndText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("WinLoseText");
        gameEndText.rectTransform.SetParent(this.view.rectTransform);
        gameEndText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // Auto-sizing shrinks the headline from 72 down to as small as 1 to fit the fixed 454x77
        // rect set in UpdateLayout.
        gameEndText.enableAutoSizing = true;
        gameEndText.fontSizeMin = 1f;
        gameEndText.fontSize = 72f;
        gameEndText.fontSizeMax = 72f;
        gameEndText.alignment = TextAlignmentOptions.Center;
        gameEndText.color = ThemeColor.white;
        
        //win/lose subtexts
        this.gameEndSubtext = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("WinLoseSubtext");
        this.gameEndSubtext.rectTransform.SetParent(this.view.rectTransform);
        this.gameEndSubtext.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        this.gameEndSubtext.enableAutoSizing = true;
        this.gameEndSubtext.fontSizeMin = 1f;
        this.gameEndSubtext.fontSizeMax = 36f;
        this.gameEndSubtext.alignment = TextAlignmentOptions.Center;
        this.gameEndSubtext.color = ThemeColor.white;
        
        //buttons
        this.buttonsContainer = UIObject.CreateUIElement<View>("ButtonsContainer");
        this.buttonsContainer.rectTransform.SetParent(view.rectTransform);
        buttonsContainer.backgroundColor=ThemeColor.clear;
        // One fixed column stacks the buttons vertically. Padding, cell size and spacing are
        // applied in UpdateLayout.
        this.buttonsLayoutGroup = buttonsContainer.gameObject.AddComponent<GridLayoutGroup>();
        buttonsLayoutGroup.constraint=GridLayoutGroup.Constraint.FixedColumnCount;
        buttonsLayoutGroup.constraintCount=1;
        
        this.analyseButton = UIObject.CreateUIElement<TabHeaderView>("AnalyseButton");
        this.analyseButton.rectTransform.SetParent(buttonsContainer.rectTransform);
        analyseButton.SetupWith(BundleImage.popupMenuButtonResume);
        
        this.resetButton = UIObject.CreateUIElement<TabHeaderView>("ResetButton");
        this.resetButton.rectTransform.SetParent(buttonsContainer.rectTransform);
        this.resetButton.SetupWith(BundleImage.popupMenuButtonReset);
        
        this.mainMenuButton = UIObject.CreateUIElement<TabHeaderView>("MainMenuButton");
        this.mainMenuButton.rectTransform.SetParent(buttonsContainer.rectTransform);
        this.mainMenuButton.SetupWith(BundleImage.popupMenuButtonMainMenu);
        
        // We use a custom layout group for the PopupEndMenu to
        // calculate all the positioning from start in the layoutGroup callback
        // That ensure that all the positioning are always right during the layout process
        FullControlLayoutGroup customLayoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        // Each layout callback reruns UpdateLayout, so every size and position is recomputed from
        // scratch rather than built up.
        customLayoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => {
            this.UpdateLayout();
        }).AddTo(view);

    }
    void UpdateLayout() {
        const int popupWidth = 568;
        // A button width of 508 plus the 30 left and 30 right padding gives exactly the 568 popup
        // width.
        Vector2 gameButtonSize = new Vector2(popupWidth-60, 153);
        Vector2 gameButtonsSpacing = new Vector2(0, -30);
        // Only active buttons count, so a hidden Reset button removes one row.
        int activeEndButtonsCount = this.buttonsContainer.transform.GetComponentsInChildren<TabHeaderView>()
            .Where(component => component.gameObject.activeSelf == true).Count();
        // The negative spacing makes neighbouring rows overlap by 30, and 76 + 4 equals the 30 top
        // plus 50 bottom padding. With three buttons the height is 3*153 - 2*30 + 80 = 479. With
        // two buttons it is 306 - 30 + 80 = 356.
        Vector2 buttonsContainerSize = new Vector2(popupWidth, activeEndButtonsCount * gameButtonSize.y + (activeEndButtonsCount - 1) * gameButtonsSpacing.y + 76 + 4);
        int topSpace = 300;
        // The 300 extra on top holds the symbol and texts. Three buttons give a background of
        // 568x779, two give 568x656.
        Vector2 backgroundSize = buttonsContainerSize + new Vector2(0, topSpace);
        
        //background and frame
        this.backgroundView.rectTransform.SetDimensionValues(backgroundSize);
        this.backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);
        
        this.frameView.rectTransform.SetDimensionValues(backgroundSize);
        // The frame copies the background's size and top-left corner, so it exactly outlines it.
        this.frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, backgroundView.rectTransform, Vector2.zero);
        
        //win/lose gradient and texts
        Vector2 winLoseGradientSize=new Vector2(454, 77);
        this.winLoseGradient.rectTransform.SetDimensionValues(winLoseGradientSize);
        // The gradient's top sits 190 below the background's top, leaving room above it for the
        // symbol.
        this.winLoseGradient.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, this.backgroundView.rectTransform, new Vector2(0, -190));
        this.gameEndText.rectTransform.SetDimensionValues(winLoseGradientSize);
        this.gameEndText.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, this.winLoseGradient.rectTransform, Vector2.zero);
        this.gameEndSubtext.rectTransform.SetDimensionValues(winLoseGradientSize/2);
        // The subtext box is half the gradient's size (227x38.5), and its top sits 5 below the
        // gradient's bottom edge.
        this.gameEndSubtext.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, this.winLoseGradient.rectTransform, new Vector2(0, -5));
        
        switch (winSymbolType) {
            case WinSymbolType.Star:
                this.star.rectTransform.SetDimensionValues(new Vector2(143, 135));
                // The star and the handshake hang from the background's top, while the piece
                // images below rest their bottom edge on the gradient's top.
                this.star.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, this.backgroundView.rectTransform, new Vector2(0, -56));
                break;
            case WinSymbolType.Draw:
                this.draw.rectTransform.SetDimensionValues(new Vector2(149, 110));
                this.draw.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, this.backgroundView.rectTransform, new Vector2(0, -66));
                break;
            case WinSymbolType.Black:
            case WinSymbolType.White:
                Vector2 pieceRenderSize=new Vector2(124, 126);
                this.pieceFill.rectTransform.SetDimensionValues(pieceRenderSize);
                this.pieceFill.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, this.winLoseGradient.rectTransform, Vector2.zero);
                this.pieceOutline.rectTransform.SetDimensionValues(pieceRenderSize);
                this.pieceOutline.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, this.winLoseGradient.rectTransform, Vector2.zero);
                break;
        }

        //buttons
        this.buttonsContainer.rectTransform.SetDimensionValues(buttonsContainerSize);
        // Anchoring the buttons to the background's bottom leaves the 300-unit top band free for
        // the header content.
        this.buttonsContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, this.backgroundView.rectTransform, Vector2.zero);
        this.buttonsLayoutGroup.padding.top=30;
        this.buttonsLayoutGroup.padding.left=30;
        this.buttonsLayoutGroup.padding.right=30;
        this.buttonsLayoutGroup.padding.bottom=50;
        // Cell size and spacing match the values used for buttonsContainerSize, so the computed
        // height fits the rows exactly.
        this.buttonsLayoutGroup.cellSize = gameButtonSize;
        this.buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        this.buttonsLayoutGroup.spacing = gameButtonsSpacing;
    }
}

/*
 * Builds a promotion picker: a pawn inside a ring, an arrow, and one row of rook, knight, bishop
 * and queen buttons over a black background and a sliced frame. Initialize creates the whole
 * hierarchy once and hooks a FullControlLayoutGroup event to UpdateLayout, which sizes and places
 * every part from the current width by scaling against a 668-unit reference. SetForPlayer and
 * SetupWith swap sprites and piece styles and record whether the view is rotated; that flag only
 * takes effect on the next layout pass. Clicks reach callers through promotePieceType as the
 * chosen piece type.
 */
using System;
using BravaNex.UIKit;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class PromoteView : View {
    private BackgroundView backgroundView;
    private Image frameView;
    private Image arrowImage;
    private Image pawnRingImage;
    private Image pawnImage;
    private View rookButtonWrapper;
    private View knightButtonWrapper;
    private View bishopButtonWrapper;
    private View queenButtonWrapper;
    private PieceView rookView;
    private PieceView knightView;
    private PieceView bishopView;
    private PieceView queenView;
    private Button rookButton;
    private Button knightButton;
    private Button bishopButton;
    private Button queenButton;
    private View promoteButtonsContainer;
    private GridLayoutGroup promoteButtonsLayoutGroup;

    /// <summary>
    /// Filled by CreatePieceButton in rook, knight, bishop, queen order, so SetForPlayer can
    /// restyle all four piece views in one pass.
    /// </summary>
    private readonly System.Collections.Generic.List<PieceView> pieceViews = new System.Collections.Generic.List<PieceView>();
    /// <summary>
    /// Multiplies every offset in UpdateLayout: 1 by default, -1 after SetForPlayer with isRotated
    /// true, which mirrors the placements.
    /// </summary>
    private float rotationCorrection = 1f;

    public PromoteView() { }

    public IObservable<GameModel.PieceType> promotePieceType {
        get {
            // Each read builds a new merged stream; a click on any of the four buttons emits that
            // button's piece type, one value per click.
            return Observable.Merge(
                rookButton.OnClickAsObservable().Select(_ => GameModel.PieceType.Rook),
                knightButton.OnClickAsObservable().Select(_ => GameModel.PieceType.Knight),
                bishopButton.OnClickAsObservable().Select(_ => GameModel.PieceType.Bishop),
                queenButton.OnClickAsObservable().Select(_ => GameModel.PieceType.Queen));
        }
    }

    public override void Initialize() {
        base.Initialize();

        backgroundColor = ThemeColor.black;

        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
        frameView.rectTransform.SetParent(rectTransform);
        frameView.rectTransform.AnchorToStretchInParent();
        frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
        frameView.type = Image.Type.Sliced;

        arrowImage = UIObject.CreateUIElementWithComponent<Image>("Arrow");
        arrowImage.rectTransform.SetParent(rectTransform);
        arrowImage.sprite = Bundle.SpriteFor(BundleImage.arrowRight);

        pawnRingImage = UIObject.CreateUIElementWithComponent<Image>("PawnRing");
        pawnRingImage.rectTransform.SetParent(rectTransform);

        pawnImage = UIObject.CreateUIElementWithComponent<Image>("Pawn");
        pawnImage.rectTransform.SetParent(rectTransform);

        promoteButtonsContainer = UIObject.CreateUIElement<View>("PromoteButtons");
        promoteButtonsContainer.rectTransform.SetParent(rectTransform);
        promoteButtonsContainer.backgroundColor = Color.clear;

        // One fixed row lays the four wrappers side by side in creation order, which is their
        // order on screen.
        promoteButtonsLayoutGroup = promoteButtonsContainer.gameObject.AddComponent<GridLayoutGroup>();
        promoteButtonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        promoteButtonsLayoutGroup.constraintCount = 1;

        rookButtonWrapper = UIObject.CreateUIElement<View>("RookButtonWrapper");
        rookButtonWrapper.rectTransform.SetParent(promoteButtonsContainer.rectTransform);

        knightButtonWrapper = UIObject.CreateUIElement<View>("KnightButtonWrapper");
        knightButtonWrapper.rectTransform.SetParent(promoteButtonsContainer.rectTransform);

        bishopButtonWrapper = UIObject.CreateUIElement<View>("BishopButtonWrapper");
        bishopButtonWrapper.rectTransform.SetParent(promoteButtonsContainer.rectTransform);

        queenButtonWrapper = UIObject.CreateUIElement<View>("QueenButtonWrapper");
        queenButtonWrapper.rectTransform.SetParent(promoteButtonsContainer.rectTransform);

        rookView = UIObject.CreateUIElement<PieceView>(null);
        knightView = UIObject.CreateUIElement<PieceView>(null);
        bishopView = UIObject.CreateUIElement<PieceView>(null);
        queenView = UIObject.CreateUIElement<PieceView>(null);

        // Each button starts with a white piece of the Original set; SetupWith and SetForPlayer
        // later replace the set and style.
        rookButton = CreatePieceButton(rookButtonWrapper, rookView, GameModel.Piece.WhiteRook, "RookButton");
        knightButton = CreatePieceButton(knightButtonWrapper, knightView, GameModel.Piece.WhiteKnight, "KnightButton");
        bishopButton = CreatePieceButton(bishopButtonWrapper, bishopView, GameModel.Piece.WhiteBishop, "BishopButton");
        queenButton = CreatePieceButton(queenButtonWrapper, queenView, GameModel.Piece.WhiteQueen, "QueenButton");

        var updateLayoutOnEvent = gameObject.AddComponent<FullControlLayoutGroup>();
        // UpdateLayout runs whenever the layout group raises its update event; AddTo disposes the
        // subscription together with this view.
        updateLayoutOnEvent.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetForPlayer(GameModel.PlayerColor playerColor, PieceSet pieceSet, bool isRotated) {
        var pawnImageType = BundleImage.PromotedPawn(playerColor, pieceSet);
        pawnImage.sprite = Bundle.SpriteFor(pawnImageType);

        var pawnRingImageType = BundleImage.PromotePawnBackground(playerColor, pieceSet);
        pawnRingImage.sprite = Bundle.SpriteFor(pawnRingImageType);

        var pieceStyle = PieceStyle.Promote(playerColor, pieceSet);

        // Applies the player's promote style to every piece view collected in pieceViews.
        pieceViews.ForEach(pieceView => pieceView.SetStyle(pieceStyle, playerColor));

        // Only stored here; the offsets flip on the next UpdateLayout call, which this method does
        // not trigger.
        rotationCorrection = isRotated ? -1f : 1f;
    }

    public void SetupWith(PieceSet pieceSet) {
        // Pieces are always set as white with the White promote style here; the player's colour
        // comes from SetForPlayer.
        var pieceStyle = PieceStyle.Promote(GameModel.PlayerColor.White, pieceSet);
        rookView.SetPiece(GameModel.Piece.WhiteRook, pieceStyle, pieceSet);
        knightView.SetPiece(GameModel.Piece.WhiteKnight, pieceStyle, pieceSet);
        bishopView.SetPiece(GameModel.Piece.WhiteBishop, pieceStyle, pieceSet);
        queenView.SetPiece(GameModel.Piece.WhiteQueen, pieceStyle, pieceSet);
    }

    /// <summary>
    /// Builds one button cell inside wrapper: a background sprite filling it, the piece view at
    /// 75/146 of its size, and last a clickable child at 95/146, so the click target sits above the
    /// other two and matches the 95-of-146 step UpdateLayout uses between buttons.
    /// </summary>
    private Button CreatePieceButton(View wrapper, PieceView pieceView, GameModel.Piece piece, string name = null) {
        wrapper.backgroundColor = ThemeColor.clear;

        var buttonBackground = UIObject.CreateUIElementWithComponent<Image>(null);
        buttonBackground.sprite = Bundle.SpriteFor(BundleImage.buttonPromoteTo);
        buttonBackground.rectTransform.SetParent(wrapper.rectTransform);
        buttonBackground.rectTransform.AnchorToStretchInParent();

        pieceView.rectTransform.SetParent(wrapper.rectTransform);
        pieceView.rectTransform.AnchorToProportionallyStretchInParent(75f / 146f);
        var pieceStyle = PieceStyle.Promote(GameModel.PlayerColor.White, PieceSet.Original);
        pieceView.SetPiece(piece, pieceStyle, PieceSet.Original);
        // Registering here is what lets SetForPlayer reach this view.
        pieceViews.Add(pieceView);

        var buttonWrapper = UIObject.CreateUIElement<View>(name);
        buttonWrapper.rectTransform.SetParent(wrapper.rectTransform);
        buttonWrapper.rectTransform.AnchorToProportionallyStretchInParent(95f / 146f);

        var button = buttonWrapper.gameObject.AddComponent<Button>();
        // With a white image, the colour block below shows as is: clear normally and on hover, a
        // 20% black shade while pressed.
        var image = button.gameObject.GetComponent<Image>();
        image.color = ThemeColor.white;
        var colors = buttonWrapper.GetComponent<Button>().colors;
        colors.normalColor = ThemeColor.clear;
        colors.highlightedColor = ThemeColor.clear;
        colors.pressedColor = new Color(0f, 0f, 0f, 0.2f);
        button.colors = colors;
        return button;
    }

    /// <summary>
    /// Recomputes every size and offset from the current width: paddings and spacings stay fixed in
    /// units, while sprite sizes scale by scaleFactor.
    /// </summary>
    private void UpdateLayout() {
        // Background paddings
        var paddingLeft = 34;
        var paddingRight = 26;
        var paddingTopBottom = 8;

        // Spacings between buttons
        var spacingBig = 10;
        var spacingSmall = 8;
        var spacingPieceSize = spacingSmall * 3;
        // Unscaled spacing: 24 + 34 + 26 + 8 + 10 = 102 units.
        var spacingTotal = spacingPieceSize + paddingLeft + paddingRight + paddingTopBottom + spacingBig;

        var viewWidth = rectTransform.rect.width;
        var referenceWidth = 668;
        // Scales only the width beyond the fixed spacing: a width of 668 gives 1, and 385 gives
        // (385 - 102) / (668 - 102) = 0.5.
        var scaleFactor = (viewWidth - spacingTotal) / (referenceWidth - spacingTotal);

        // Counts the four wrappers added in Initialize; any other child of the container would
        // change this count.
        var buttonsCount = promoteButtonsContainer.transform.childCount;

        var buttonHeight = 159f * scaleFactor;
        var buttonWidth = 146 * scaleFactor;

        // Each button advances only 95/146 of its cell plus the small spacing, so at scale 1 the
        // row is 4 × 95 + 3 × 8 = 404 units wide.
        var promotionButtonsWidth = buttonsCount * buttonWidth * 95 / 146f + (buttonsCount - 1) * spacingSmall;

        promoteButtonsLayoutGroup.cellSize = new Vector2(buttonWidth, buttonHeight);
        promoteButtonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;

        // Negative spacing overlaps neighbouring cells: at scale 1 it is 8 - 51 = -43, so each
        // 146-wide cell starts 103 units after the previous, the 95 + 8 step the container width
        // assumes. The cells then span 431s + 24 against a container of 380s + 24, and centred
        // alignment lets them overhang both ends by 25.5s.
        var spacingX = spacingSmall - (buttonWidth * 51f / 146f);
        promoteButtonsLayoutGroup.spacing = new Vector2(spacingX, 0f);

        rookButtonWrapper.rectTransform.SetDimensionValues(new Vector2(buttonWidth, buttonHeight));
        knightButtonWrapper.rectTransform.SetDimensionValues(new Vector2(buttonWidth, buttonHeight));
        bishopButtonWrapper.rectTransform.SetDimensionValues(new Vector2(buttonWidth, buttonHeight));
        queenButtonWrapper.rectTransform.SetDimensionValues(new Vector2(buttonWidth, buttonHeight));
        promoteButtonsContainer.rectTransform.SetDimensionValue(Dimension.Height, buttonHeight);
        promoteButtonsContainer.rectTransform.SetDimensionValue(Dimension.Width, promotionButtonsWidth);
        // Aligns the row's right side with the view's right side, offset by the unscaled right
        // padding and mirrored when rotationCorrection is -1.
        promoteButtonsContainer.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Right, rectTransform, new Vector2(-paddingRight, 0) * rotationCorrection);

        var arrowWidth = 99f * scaleFactor;
        var arrowHeight = 110f * scaleFactor;

        arrowImage.rectTransform.SetDimensionValue(Dimension.Height, arrowHeight);
        arrowImage.rectTransform.SetDimensionValue(Dimension.Width, arrowWidth);

        // At scale 1 this is 8 - 23 = -15, so the x offset passed below is 15: the fixed spacing
        // less 23/99 of the arrow's width, measured from the row's left side.
        var arrowRightOffset = spacingSmall - (arrowWidth * 23f / 99f);
        arrowImage.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Left, promoteButtonsContainer.rectTransform, new Vector2(-arrowRightOffset, -7f * scaleFactor) * rotationCorrection);

        // pawnRingImage
        var pawnRingWidth = 133f * scaleFactor;
        var pawnRingHeight = 132f * scaleFactor;
        pawnRingImage.rectTransform.SetDimensionValue(Dimension.Height, pawnRingHeight);
        pawnRingImage.rectTransform.SetDimensionValue(Dimension.Width, pawnRingWidth);
        // The ring's left side is aligned with the view's left, offset by the unscaled left
        // padding.
        pawnRingImage.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(paddingLeft, 0) * rotationCorrection);

        // pawnImage
        var pawnWidth = 69f * scaleFactor;
        var pawnHeight = 94f * scaleFactor;
        pawnImage.rectTransform.SetDimensionValue(Dimension.Width, pawnWidth);
        pawnImage.rectTransform.SetDimensionValue(Dimension.Height, pawnHeight);
        // Centres the pawn horizontally in the ring: at scale 1, 34 + (133 - 69) / 2 = 66.
        var pawnRightOffset = paddingLeft + ((pawnRingWidth - pawnWidth) / 2);
        pawnImage.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(pawnRightOffset, 0) * rotationCorrection);
    }
}

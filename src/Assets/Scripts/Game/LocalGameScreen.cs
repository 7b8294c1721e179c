/*
 * Builds and lays out the screen for a local game. AssembleView creates the parts that last for
 * the whole screen (background, mail button, opponent name, bottom navigation buttons, draw-offer
 * dropdown, promotion and mail overlays). ViewDidAssemble wires these parts to the view model.
 * Each time the view model emits a board view model, the board, clocks, move-info views and
 * captured-pieces views are destroyed and built again. UpdateLayout runs on each layout pass: it
 * centres a square board and stacks every other element above or below it, measured from the board
 * and from each other.
 */
using GameModel;
using BravaNex.DotNET;
using BravaNex.UIKit;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns no game logic; button taps and overlay choices are passed to the view model, and reactive
/// view-model values are turned into view updates.
/// </summary>
class LocalGameScreen : BravaNex.UIKit.Screen
{
    private TextMeshProUGUI opponentNameTextView;

    private BoardView boardView;
    private ClockView playerClockView; 
    private ClockView opponentClockView;
    private View opponentClockViewContainer;
    private MoveInfoView opponentReactionMoveInfoView;
    private MoveInfoView opponentActionMoveInfoView;
    private MoveInfoView playerReactionMoveInfoView;
    private MoveInfoView playerActionMoveInfoView;
    private Button jumpToFirstMoveButton;
    private Button previousMoveButton;
    private Button nextMoveButton;
    private Button jumpToLastMoveButton;
    private Button menuButton;
    private GridLayoutGroup bottomButtonsLayoutGroup;
    private CapturedPiecesView playerCapturedPieces;
    private CapturedPiecesView opponentCapturedPieces;
    private PromoteView promoteView;
    private MailView mailView;
    private Button mailButton;
    private View bottomButtonsContainer;
    private DrawOfferDropdownView drawOfferDropdownView;
    private LocalGameViewModel viewModel;
        
    public LocalGameScreen(LocalGameViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void SetDrawOfferVisible(bool isVisible)
    {
        drawOfferDropdownView.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Subscriptions are tied to the screen's view, so they are disposed with it. The opponent-name
    /// subscription is tied to the current boardView instead, so it goes away when a rebuild
    /// destroys that board and does not pile up one per rebuild.
    /// </summary>
    protected override void ViewDidAssemble()
    {
        viewModel.disposables.AddTo(view);
        viewModel.boardViewModel.AsObservable().Subscribe((IBoardViewModel boardViewModel) =>
        {
            // Nothing has been created before the first emission, so DestroyGameElements skips
            // null fields.
            DestroyGameElements();
            GenerateBoard(boardViewModel as BoardViewModel, viewModel.rotatedToBlackSide, viewModel.shouldAdjustGameElementsToOpponentsViewpoint, viewModel.playerColor.Opposite());
            GenerateClocks();            
            GenerateMoveInfoViews();
            GenerateCapturedPiecesViews();
            // The four move-info views are new objects after each rebuild, so their
            // reaction/action role has to be set again every time.
            playerReactionMoveInfoView.SetupWith(isReactionMove: true);
            playerActionMoveInfoView.SetupWith(isReactionMove: false);
            opponentReactionMoveInfoView.SetupWith(isReactionMove: true);
            opponentActionMoveInfoView.SetupWith(isReactionMove: false);

            // The regenerated elements are added to the view after the promote and mail views.
            // Moving the two overlays to last sibling keeps them drawn on top of the new board.
            promoteView.rectTransform.SetAsLastSibling();
            mailView.rectTransform.SetAsLastSibling();

            viewModel.opponentName.Subscribe((string opponentName) =>
            {
                opponentNameTextView.text = opponentName;
            }).AddTo(boardView);
        }).AddTo(view);

        mailButton.OnClickAsObservable().Subscribe((_) =>
        {
            mailView.gameObject.SetActive(true);
        }).AddTo(view);

        menuButton.OnClickAsObservable().Subscribe((_) =>
        {
            viewModel.MenuTapped();
        }).AddTo(view);
        jumpToFirstMoveButton.OnClickAsObservable().Subscribe((_) =>
        {
            viewModel.FirstMoveTapped();
        }).AddTo(view);
        previousMoveButton.OnClickAsObservable().Subscribe((_) =>
        {
            viewModel.PreviousMoveTapped();
        }).AddTo(view);
        nextMoveButton.OnClickAsObservable().Subscribe((_) =>
        {
            viewModel.NextMoveTapped();
        }).AddTo(view);
        jumpToLastMoveButton.OnClickAsObservable().Subscribe((_) =>
        {
            viewModel.LastMoveTapped();
        }).AddTo(view);

        // The tuple holds player time first and opponent time second.
        viewModel.clockTime.Subscribe((playerAndOpponentTime) =>
        {
            playerClockView.SetTime(playerAndOpponentTime.Item1);
            opponentClockView.SetTime(playerAndOpponentTime.Item2);
        }).AddTo(view);

        viewModel.allCapturedPieces.Subscribe((capturedPieces) =>
        {
            // Both lists are sorted by PieceType before display, so pieces of one type sit
            // together whatever order they were captured in.
            opponentCapturedPieces.SetPieces(capturedPieces.capturedByOpponent.OrderBy((piece) => piece.PieceType).ToList(), viewModel.pieceSet);
            playerCapturedPieces.SetPieces(capturedPieces.capturedByPlayer.OrderBy((piece) => piece.PieceType).ToList(), viewModel.pieceSet);
        }).AddTo(view);

        // The overlay hides itself before the choice reaches the view model, so it is already
        // closed when the game goes on.
        promoteView.promotePieceType.Subscribe((pieceType) =>
        {
            promoteView.gameObject.SetActive(false);
            viewModel.SelectedPromotePiece(pieceType);
        }).AddTo(view);

        mailView.selectedMailOption.Subscribe((mailOption) =>
        {
            mailView.gameObject.SetActive(false);
            viewModel.SelectedMailButton(mailOption);
        }).AddTo(view);

        // The emitted color picks the piece images. When shouldRotatePromoteView is set, the view
        // is turned 180 degrees; its pivot from UpdateLayout sits at the board's centre, so the
        // turn moves it from above the board to below it, facing the other side.
        viewModel.needsPromotePiece.Subscribe((playerColor) =>
        {
            var shouldRotate = viewModel.shouldRotatePromoteView;
            promoteView.SetForPlayer(playerColor, viewModel.pieceSet, shouldRotate);
            promoteView.rectTransform.localEulerAngles = shouldRotate ? new Vector3(0, 0, 180) : Vector3.zero;
            promoteView.gameObject.SetActive(true);
        }).AddTo(view);

        viewModel.lastMoveInfo.Subscribe((moveInfo) =>
        {
            // Tuple order is player reaction, player action, opponent reaction, opponent action.
            playerReactionMoveInfoView.UpdateWith(moveInfo.Item1);
            playerActionMoveInfoView.UpdateWith(moveInfo.Item2);
            opponentReactionMoveInfoView.UpdateWith(moveInfo.Item3);
            opponentActionMoveInfoView.UpdateWith(moveInfo.Item4);
        }).AddTo(view);

        viewModel.shouldDisplayDrawOfferDropdown.Subscribe((shouldDisplay) =>
        {
            SetDrawOfferVisible(shouldDisplay);
        }).AddTo(view);

        // The dropdown closes at once, and then a draw is signalled on the view model's drawTapped
        // stream.
        drawOfferDropdownView.checkmarkTapped.Subscribe((_) =>
        {
            SetDrawOfferVisible(false);
            viewModel.drawTapped.OnNext(UniRx.Unit.Default);
        }).AddTo(view);
    }

    public override void ViewDidBecomeFront()
    {
        base.ViewDidBecomeFront();
        // The device display stays awake while this screen is in front. The system setting comes
        // back when the screen leaves the front.
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        viewModel.ViewDidBecomeFront();
    }

    public override void ViewWillResignFront()
    {
        base.ViewWillResignFront();
        UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
        viewModel.ViewWillResignFront();
    }

    /// <summary>
    /// Creates the screen's lasting elements, all parented to view. Elements made later by a
    /// rebuild come after these as siblings. Sizes and positions are not set here; UpdateLayout
    /// sets them.
    /// </summary>
    protected override void AssembleView()
    {
        var backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        mailButton = CreateButton(view.rectTransform, "MailButton");
        mailButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.buttonMail);
        // The mail button starts hidden. UpdateLayout sizes and places it only while it is active.
        mailButton.gameObject.SetActive(false);

        opponentNameTextView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("Opponent name");
        opponentNameTextView.rectTransform.SetParent(view.rectTransform);
        opponentNameTextView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // With auto sizing, a minimum of 1 and a maximum of 48 (set in UpdateLayout), a long name
        // shrinks below 48 to fit its box.
        opponentNameTextView.enableAutoSizing = true;
        opponentNameTextView.fontSizeMin = 1f;
        opponentNameTextView.alignment = TextAlignmentOptions.Midline;
        opponentNameTextView.color = ThemeColor.blue;

        bottomButtonsContainer = UIObject.CreateUIElement<View>("BottomButtons");
        bottomButtonsContainer.rectTransform.SetParent(view.rectTransform);
        bottomButtonsContainer.backgroundColor = Color.clear;
        bottomButtonsLayoutGroup = bottomButtonsContainer.gameObject.AddComponent<GridLayoutGroup>();
        // A fixed count of one row puts the navigation buttons in a single horizontal line.
        bottomButtonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        bottomButtonsLayoutGroup.constraintCount = 1;
        // The order of creation is the left-to-right order in the grid. SetUpBottomButtons assigns
        // images by this same index order.
        jumpToFirstMoveButton = CreateButton(bottomButtonsContainer.rectTransform);
        previousMoveButton = CreateButton(bottomButtonsContainer.rectTransform);
        menuButton = CreateButton(bottomButtonsContainer.rectTransform);
        nextMoveButton = CreateButton(bottomButtonsContainer.rectTransform);
        jumpToLastMoveButton = CreateButton(bottomButtonsContainer.rectTransform);

        drawOfferDropdownView = UIObject.CreateUIElement<DrawOfferDropdownView>("DrawOfferDropdown");
        drawOfferDropdownView.rectTransform.SetParent(view.rectTransform);
        drawOfferDropdownView.gameObject.SetActive(true);

        promoteView = UIObject.CreateUIElement<PromoteView>();
        promoteView.SetupWith(viewModel.pieceSet);
        // Keeping local values (worldPositionStays false) stops the parent's world transform from
        // changing the new child's scale and position.
        promoteView.rectTransform.SetParent(view.rectTransform, worldPositionStays: false);
        promoteView.gameObject.SetActive(false);

        mailView = UIObject.CreateUIElement<MailView>();
        mailView.rectTransform.SetParent(view.rectTransform, worldPositionStays: false);
        mailView.gameObject.SetActive(false);

        SetUpBottomButtons();

        // UpdateLayout is driven by this layout group's update event, not called directly.
        var fullControlLayoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        fullControlLayoutGroup.onLayoutUpdate.AsObservable().Subscribe((_) =>
        {
            UpdateLayout();
        }).AddTo(view);
    }

    /// <summary>
    /// Tears down the elements that depend on the board. The rebuild in ViewDidAssemble then makes
    /// new ones and reassigns every listed field.
    /// </summary>
    private void DestroyGameElements()
    {
        var gameElements = new List<View>
        {
            boardView,
            playerClockView,
            opponentClockView,
            opponentClockViewContainer,
            playerActionMoveInfoView,
            playerReactionMoveInfoView,
            opponentActionMoveInfoView,
            opponentReactionMoveInfoView,
            playerCapturedPieces,
            opponentCapturedPieces
        };

        gameElements.Where((element) => element != null).ForEach((element) => element.gameObject.DeactivateAndDestroy());
    }

    private void GenerateBoard(BoardViewModel boardViewModel, bool rotatedToBlackSide, bool shouldRotateOpponentsPieces, PlayerColor opponentsColor)
    {
        boardView = UIObject.CreateUIElement<BoardView>();
        boardView.rectTransform.SetParent(view.rectTransform, worldPositionStays: false);
        boardView.SetUpWith(boardViewModel, rotatedToBlackSide, shouldRotateOpponentsPieces, opponentsColor);
    }

    /// <summary>
    /// The opponent clock sits inside a clear container that fills it. UpdateLayout sizes and
    /// places the container, and the 180-degree turn for the opponent's side is applied only to the
    /// inner clock, so the turn does not touch the container's layout.
    /// </summary>
    private void GenerateClocks()
    {
        playerClockView = UIObject.CreateUIElement<ClockView>();
        opponentClockViewContainer = UIObject.CreateUIElement<View>();
        opponentClockViewContainer.backgroundColor = ThemeColor.clear;
        new View[] { playerClockView, opponentClockViewContainer }.ForEach((v) => v.rectTransform.SetParent(view.rectTransform, worldPositionStays: false)); 

        opponentClockView = UIObject.CreateUIElement<ClockView>();
        opponentClockView.rectTransform.SetParent(opponentClockViewContainer.rectTransform, worldPositionStays: false);
        opponentClockView.rectTransform.AnchorToStretchInParent();
        if (viewModel.shouldAdjustGameElementsToOpponentsViewpoint)
        {
            opponentClockView.rectTransform.Rotate(new Vector3(0, 0, 180));
        }
    }

    private void GenerateMoveInfoViews()
    {
        playerReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        playerActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        opponentReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        opponentActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        // Only the opponent's views are turned, so someone sitting across the device reads them
        // upright.
        if (viewModel.shouldAdjustGameElementsToOpponentsViewpoint)
        {
            opponentReactionMoveInfoView.rectTransform.Rotate(new Vector3(0, 0, 180));
            opponentActionMoveInfoView.rectTransform.Rotate(new Vector3(0, 0, 180));
        }
        new View[]
        {
            playerReactionMoveInfoView,
            playerActionMoveInfoView,
            opponentReactionMoveInfoView,
            opponentActionMoveInfoView

        }.ForEach((v) => v.rectTransform.SetParent(view.rectTransform, worldPositionStays: false));
    }

    private void GenerateCapturedPiecesViews()
    {
        playerCapturedPieces = UIObject.CreateUIElement<CapturedPiecesView>();
        opponentCapturedPieces = UIObject.CreateUIElement<CapturedPiecesView>();
        if (viewModel.shouldAdjustGameElementsToOpponentsViewpoint)
        {
            opponentCapturedPieces.rectTransform.Rotate(new Vector3(0, 0, 180));
        }

        new View[] { playerCapturedPieces, opponentCapturedPieces }.ForEach((v) => v.rectTransform.SetParent(view.rectTransform, worldPositionStays: false));
    }

    /// <summary>
    /// The three lists are matched by index. The next and last buttons reuse the back and beginning
    /// images, mirrored by setting x scale to -1. For example, index 3 is nextMoveButton, which
    /// shows stepBack with scale (-1, 1, 1).
    /// </summary>
    private void SetUpBottomButtons()
    {
        var buttons = new List<Button> {
            jumpToFirstMoveButton,
            previousMoveButton,
            menuButton,
            nextMoveButton,
            jumpToLastMoveButton
        };
        var bottomButtonImages = new List<BundleImage>
        {
            BundleImage.jumpToBeginning,
            BundleImage.stepBack,
            BundleImage.menu,
            BundleImage.stepBack,
            BundleImage.jumpToBeginning
        };
        var bottomButtonImageFlipped = new List<bool>
        {
            false, false, false, true, true
        };
        buttons.Enumerated().ForEach((indexAndButton) =>
        {
            var buttonImage = indexAndButton.item2.gameObject.GetComponent<Image>();
            buttonImage.sprite = Bundle.SpriteFor(bottomButtonImages[indexAndButton.item1]);
            var scale = bottomButtonImageFlipped[indexAndButton.item1] ? -1 : 1;
            buttonImage.rectTransform.localScale = new Vector3(scale, 1, 1);
        });
    }

    /// <summary>
    /// Disabled buttons get the normal color, so turning a button off does not make it look dimmed.
    /// </summary>
    private Button CreateButton(RectTransform parent, string name=null)
    {
        var buttonView = UIObject.CreateUIElement<View>(name);
        buttonView.rectTransform.SetParent(parent);
        var button = buttonView.gameObject.AddComponent<Button>();
        var colorBlock = button.colors;
        colorBlock.disabledColor = colorBlock.normalColor;
        button.colors = colorBlock;
        return button;
    }

    private void UpdateLayout()
    {
        if (mailButton.gameObject.activeSelf)
        {
            mailButton.image.rectTransform.SetDimensionValues(new Vector2(159, 158));
            mailButton.image.rectTransform.AnchorTo(ReferencePoint.TopRight, new Vector2(-15, -22), adjustPivot: true);
        }

        // The board is placed within its parent. The board side is the smaller of the parent's
        // width and 0.5625 times its height. For example, a 1200x1600 area gives min(1200, 900) =
        // 900.
        var mainArea = boardView.rectTransform.parent as RectTransform;
        var width = mainArea.rect.width;
        var height = mainArea.rect.height;
        var fixedAspectRatio = 0.5625f;
        var maxBoardSide = Mathf.Min(width, fixedAspectRatio * height);

        boardView.rectTransform.SetDimensionValues(new Vector2(maxBoardSide, maxBoardSide));
        boardView.rectTransform.AnchorTo(ReferencePoint.Center);

        var clockSize = new Vector2(210, 72);
        var anchorSize = clockSize;
        int clockSideOffset = 18;
        // The captured-pieces strips are 28 narrower than the board and 74 high.
        var bottomSectionSize = new Vector2(maxBoardSide - 28, 74);
        // Each move-info view sits 18 beside the clock, so the clock's centre is 18 + 210/2 = 123
        // beyond that view's inner edge. In normalized width that is 123/210, about 0.586. The
        // reaction view's pivot is moved this far right and the action view's pivot this far left,
        // which puts both pivots near the clock's centre. The rotated opponent views then turn
        // about that point.
        var clockPivotOffset = new Vector2((clockSize.x / 2 + clockSideOffset) / anchorSize.x, 0);

        opponentClockViewContainer.rectTransform.SetDimensionValues(clockSize);
        // The vertical stack is: opponent clock 8 above the board, opponent captured pieces 8
        // above the clock, and opponent name 32 above those. Below the board come player clock,
        // player captured pieces and bottom buttons, each 8 below the one before.
        opponentClockViewContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, boardView.rectTransform, new Vector2(0, 8));

        opponentReactionMoveInfoView.rectTransform.SetDimensionValues(anchorSize);
        opponentReactionMoveInfoView.rectTransform.pivot = ReferencePoint.Right.NormalizedPosition() + clockPivotOffset;
        opponentReactionMoveInfoView.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Left, opponentClockViewContainer.rectTransform, new Vector2(-clockSideOffset, 0));

        opponentActionMoveInfoView.rectTransform.SetDimensionValues(anchorSize);
        opponentActionMoveInfoView.rectTransform.pivot = ReferencePoint.Left.NormalizedPosition() - clockPivotOffset;
        opponentActionMoveInfoView.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Right, opponentClockViewContainer.rectTransform, new Vector2(clockSideOffset, 0));

        opponentCapturedPieces.rectTransform.SetDimensionValues(bottomSectionSize);
        opponentCapturedPieces.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, opponentClockViewContainer.rectTransform, new Vector2(0, 8));

        playerClockView.rectTransform.SetDimensionValues(clockSize);
        playerClockView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, boardView.rectTransform, new Vector2(0, -8));

        // The player's move-info views stay unrotated, so they keep their default pivot.
        playerReactionMoveInfoView.rectTransform.SetDimensionValues(anchorSize);
        playerReactionMoveInfoView.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Left, playerClockView.rectTransform, new Vector2(-clockSideOffset, 0));

        playerActionMoveInfoView.rectTransform.SetDimensionValues(anchorSize);
        playerActionMoveInfoView.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Right, playerClockView.rectTransform, new Vector2(clockSideOffset, 0));

        playerCapturedPieces.rectTransform.SetDimensionValues(bottomSectionSize);
        playerCapturedPieces.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, playerClockView.rectTransform, new Vector2(0, -8));

        bottomButtonsContainer.rectTransform.SetDimensionValue(Dimension.Height, 88);
        bottomButtonsContainer.rectTransform.MatchDimension(Dimension.Width, Dimension.Width, boardView.rectTransform, -90, 1);
        bottomButtonsContainer.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, playerCapturedPieces.rectTransform, new Vector2(0, -8));

        opponentNameTextView.rectTransform.MatchDimensionWithParent(Dimension.Width, 0, 0.7f);
        opponentNameTextView.rectTransform.SetDimensionValue(Dimension.Height, 50);
        opponentNameTextView.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, opponentCapturedPieces.rectTransform, new Vector2(0, 32));

        // 48 is both the starting size and the upper limit for auto sizing. Text can only shrink
        // from 48.
        const int opponentNameTextSize = 48;
        opponentNameTextView.fontSize = opponentNameTextSize;
        opponentNameTextView.fontSizeMax = opponentNameTextSize;

        // Cells are 1.7 times the container height, so they extend past the 88-high container. The
        // width is 146/145 of the cell height. The gaps share out the leftover width. For example,
        // with a height of 88, each cell is 149.6 by about 150.6; five buttons use about 753.2, so
        // a width of 990 leaves (990 - 753.2) / 4 = 59.2 per gap.
        var bottomButtonsCount = bottomButtonsContainer.transform.childCount;
        var maxButtonHeight = 1.7f * bottomButtonsContainer.rectTransform.rect.height;
        var maxButtonWidth = 146f / 145f * maxButtonHeight;
        // The divisor is the gap count between the five buttons made in AssembleView.
        var optimalSpace = (bottomButtonsContainer.rectTransform.rect.width - bottomButtonsCount * maxButtonWidth) / (bottomButtonsCount - 1);
        bottomButtonsLayoutGroup.padding.top = 15;
        bottomButtonsLayoutGroup.cellSize = new Vector2(maxButtonWidth, maxButtonHeight);
        bottomButtonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        bottomButtonsLayoutGroup.spacing = new Vector2(optimalSpace, 0);

        drawOfferDropdownView.rectTransform.SetDimensionValues(new Vector2(457, 86));
        // The draw-offer dropdown is pinned to the top edge of the screen, whatever the board
        // position.
        drawOfferDropdownView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, view.rectTransform, Vector2.zero);

        // The promote view is at most 668 wide and keeps 84 clear of the board's width. Its height
        // is at most 240, and no more than half the space outside the board minus 40. For example,
        // a 1920-high view with a 1080 board gives min(240, 840/2 - 40 = 380) = 240.
        var maxPromoteViewSizeWidth = 668;
        var promoteViewMaxWidth = boardView.rectTransform.rect.width - 84;
        var promoteViewWidth = Mathf.Min(maxPromoteViewSizeWidth, promoteViewMaxWidth);
        var maxPromoteViewSizeHeight = 240;
        var promoteViewMaxHeight = (view.rectTransform.rect.height - boardView.rectTransform.rect.height) / 2 - 40;
        var promoteViewHeight = Mathf.Min(maxPromoteViewSizeHeight, promoteViewMaxHeight);

        var promoteViewSpacingAboveBoard = 20;

        // The pivot is moved down by half the board plus the 20 gap, in units of the view's
        // height. For example, a 900 board and a 240 height give 470/240, about 1.96 below the
        // bottom edge. That places the pivot at the board's centre, so the 180-degree turn from
        // needsPromotePiece mirrors the view to the other side of the board.
        var promoteViewDistanceToShiftUp = maxBoardSide / 2 + promoteViewSpacingAboveBoard;
        var promoteViewPivot = new Vector2(0, promoteViewDistanceToShiftUp / promoteViewHeight);

        promoteView.rectTransform.SetDimensionValues(new Vector2(promoteViewWidth, promoteViewHeight));
        promoteView.rectTransform.pivot = ReferencePoint.Bottom.NormalizedPosition() - promoteViewPivot;
        promoteView.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, boardView.rectTransform, new Vector2(0, promoteViewSpacingAboveBoard));

        // The mail overlay has a fixed size of 400x200 and sits 20 above the board, the same gap
        // as the promote view.
        mailView.rectTransform.SetDimensionValue(Dimension.Height, 200);
        mailView.rectTransform.SetDimensionValue(Dimension.Width, 400);
        mailView.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, boardView.rectTransform, new Vector2(0, 20));
    }
}

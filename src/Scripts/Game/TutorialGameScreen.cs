/*
 * Builds the tutorial screen's UI in code and binds it to a TutorialGameViewModel. AssembleView
 * creates the views: background, board, instruction text, four move info views, a transparent
 * full-screen tap catcher and a one-row strip of three buttons. It also hooks a layout group whose
 * updates call UpdateLayout. ViewDidAssemble then configures those views and resets the tutorial.
 * It sends button clicks and taps to the view model, and feeds the model's instruction text and
 * last-move tuples back into the views, with each subscription tied to the view's lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UniRx.Triggers;
using BravaNex.DotNET;
using BravaNex.UIKit;

public class TutorialGameScreen : BravaNex.UIKit.Screen
{
    private TutorialGameViewModel viewModel;
    private TextMeshProUGUI instructionsTextView;
    private BoardView boardView;
    private MoveInfoView opponentReactionMoveInfoView;
    private MoveInfoView opponentActionMoveInfoView;
    private MoveInfoView playerReactionMoveInfoView;
    private MoveInfoView playerActionMoveInfoView;
    private View buttonsContainer;
    private Button previousMoveButton;
    private Button nextMoveButton;
    private Button menuButton;
    private GridLayoutGroup buttonsLayoutGroup;
    /// <summary>
    /// Click stream from the transparent tap view. ViewDidAssemble merges it with the next button,
    /// so a tap outside the buttons also advances the tutorial.
    /// </summary>
    private IObservable<PointerEventData> nextInstructionTapped;

    public TutorialGameScreen(TutorialGameViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    /// <summary>
    /// Uses the fields AssembleView creates, so it depends on AssembleView having run first;
    /// nextInstructionTapped in particular is null until then.
    /// </summary>
    protected override void ViewDidAssemble()
    {
        // Disposes the view model's CompositeDisposable together with the view, the same lifetime
        // as the subscriptions below.
        viewModel.disposables.AddTo(view);

        SetupBoard(viewModel.boardViewModel, true, GameModel.PlayerColor.Black);

        opponentActionMoveInfoView.SetupWith(false);
        playerActionMoveInfoView.SetupWith(false);

        // Resets the board and step before anything subscribes. Because tutorialStep is a
        // ReactiveProperty, the instructionText subscription below still gets the first
        // instruction as soon as it subscribes.
        viewModel.SetToGameStart();

        // Buttons
        menuButton.OnClickAsObservable()
        .Subscribe(_ =>
        {
          viewModel.OpenPopupMenu();
        }).AddTo(view);

        previousMoveButton.OnClickAsObservable()
        .Subscribe(_ =>
        {
          viewModel.PreviousMoveTapped();
        }).AddTo(view);

        // The next button and a tap on the tap view do the same thing. AsUnitObservable turns the
        // pointer events into Unit so both streams share a type for Merge.
        Observable.Merge(
          nextMoveButton.OnClickAsObservable(),
          nextInstructionTapped.AsUnitObservable()
        )
        .Subscribe(_ =>
        {
          viewModel.NextMoveTapped();
        }).AddTo(view);

        viewModel.instructionText
          .Subscribe(text =>
          {
            SetInstructionsText(text);
          })
          .AddTo(view);

        // Tuple items arrive in the order player reaction, player action, opponent reaction,
        // opponent action, matching how the view model builds them.
        viewModel.lastMoveInfo
          .Subscribe(moveInfo =>
          {
            playerReactionMoveInfoView.UpdateWith(moveInfo.Item1);
            playerActionMoveInfoView.UpdateWith(moveInfo.Item2);
            opponentReactionMoveInfoView.UpdateWith(moveInfo.Item3);
            opponentActionMoveInfoView.UpdateWith(moveInfo.Item4);
          })
          .AddTo(view);
    }

    private void SetInstructionsText(string text)
    {
        instructionsTextView.text = text;
    }

    protected override void AssembleView()
    {
        var backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        boardView = UIObject.CreateUIElement<BoardView>();
        // Passing false keeps the board's local position, rotation and scale instead of adjusting
        // them to preserve its world placement; the other views use the default.
        boardView.rectTransform.SetParent(view.rectTransform, false);

        instructionsTextView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("Instructions");
        instructionsTextView.rectTransform.SetParent(view.rectTransform);
        instructionsTextView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // Auto-sizing fits the text between 1 and 35 points inside the 300-unit-tall box that
        // UpdateLayout gives it.
        instructionsTextView.enableAutoSizing = true;
        instructionsTextView.fontSizeMin = 1;
        instructionsTextView.fontSizeMax = 35;
        instructionsTextView.alignment = TextAlignmentOptions.Midline;
        instructionsTextView.color = ThemeColor.blue;

        playerReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        playerReactionMoveInfoView.rectTransform.SetParent(view.rectTransform);

        playerActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        playerActionMoveInfoView.rectTransform.SetParent(view.rectTransform);

        opponentReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        opponentReactionMoveInfoView.rectTransform.SetParent(view.rectTransform);

        opponentActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
        opponentActionMoveInfoView.rectTransform.SetParent(view.rectTransform);

        // It is added after the board, text and move info views but before the buttons container.
        // In sibling order it therefore sits above the former and below the buttons, so button
        // clicks still reach the buttons.
        var nextInstructionTapView = UIObject.CreateUIElement<View>("NextInstructionTapView");
        nextInstructionTapView.rectTransform.SetParent(view.rectTransform);
        nextInstructionTapView.rectTransform.AnchorToStretchInParent();
        nextInstructionTapView.backgroundColor = ThemeColor.clear;
        var tapTrigger = nextInstructionTapView.gameObject
          .AddComponent<ObservablePointerClickTrigger>();
        nextInstructionTapped = tapTrigger.OnPointerClickAsObservable();

        buttonsContainer = UIObject.CreateUIElement<View>("ButtonsContainer");
        buttonsContainer.rectTransform.SetParent(view.rectTransform);
        buttonsContainer.backgroundColor = ThemeColor.clear;
        // A fixed single row lays the buttons side by side; cell size and spacing come from
        // UpdateLayout.
        buttonsLayoutGroup = buttonsContainer.gameObject.AddComponent<GridLayoutGroup>();
        buttonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        buttonsLayoutGroup.constraintCount = 1;

        // Creation order is the left-to-right button order and must match the index-matched lists
        // in SetUpBottomButtons.
        previousMoveButton = CreateButton(buttonsContainer.rectTransform);
        menuButton = CreateButton(buttonsContainer.rectTransform);
        nextMoveButton = CreateButton(buttonsContainer.rectTransform);
        SetUpBottomButtons();

        // UpdateLayout runs on each update of this group, so sizes and offsets follow the view's
        // current rect instead of being set once.
        var layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();

        layoutGroup.onLayoutUpdate.AsObservable()
        .Subscribe(_ =>
        {
            UpdateLayout();
        })
        .AddTo(view);
    }

    private void SetupBoard(
        BoardViewModel boardViewModel, bool rotatedToBlackSide, GameModel.PlayerColor opponentsColor
    ) {
        boardView.SetUpWith(boardViewModel, rotatedToBlackSide, false, opponentsColor);
    }

    /// <summary>
    /// Copying the normal colour into disabledColor makes a non-interactable button look the same
    /// as an active one.
    /// </summary>
    private Button CreateButton(RectTransform parent, string name = null)
    {
        var buttonView = UIObject.CreateUIElement<View>(name);
        buttonView.rectTransform.SetParent(parent);
        var button = buttonView.gameObject.AddComponent<Button>();
        var buttonColors = button.colors;
        buttonColors.disabledColor = buttonColors.normalColor;
        button.colors = buttonColors;
        return button;
    }

    /// <summary>
    /// The three lists are matched by index. Previous and next share the stepBack image, and next
    /// is mirrored by scaling its image by -1 on x.
    /// </summary>
    private void SetUpBottomButtons()
    {
        var buttons = new List<Button>() { previousMoveButton, menuButton, nextMoveButton };
        var bottomButtonImages = new List<BundleImage>()
        {
            BundleImage.stepBack, BundleImage.menu, BundleImage.stepBack
        };
        var bottomButtonImageFlipped = new List<bool>() { false, false, true };

        buttons.Enumerated().ForEach(indexAndButton =>
        {
            var image = indexAndButton.item2.gameObject.GetComponent<Image>();
            image.sprite = Bundle.SpriteFor(bottomButtonImages[indexAndButton.item1]);
            var flip = bottomButtonImageFlipped[indexAndButton.item1] ? -1 : 1;
            image.rectTransform.localScale = new Vector3(flip, 1, 1);
        });
    }

    private void UpdateLayout()
    {
        var viewWidth = view.rectTransform.rect.width;
        var viewHeight = view.rectTransform.rect.height;
        var aspectRatio = 0.5625f;
        // Caps the content width at a 9:16 column. For a 1080×1920 view, 0.5625 × 1920 = 1080, and
        // a wider 1600×1920 view is clamped to the same 1080.
        var adjustedViewWidth = Mathf.Min(viewWidth, aspectRatio * viewHeight);

        instructionsTextView.rectTransform.SetDimensionValues(
          new Vector2(adjustedViewWidth - 60, 300)
        );
        instructionsTextView.rectTransform.SetOffset(
          ReferencePoint.Top, ReferencePoint.Top, view.rectTransform, new Vector2(0, -10)
        );

        buttonsContainer.rectTransform.SetDimensionValues(
          new Vector2(adjustedViewWidth * 0.6f, 88)
        );
        buttonsContainer.rectTransform.SetOffset(
          ReferencePoint.Bottom, ReferencePoint.Bottom, view.rectTransform, new Vector2(0, 10)
        );

        var buttonsInRow = buttonsContainer.transform.childCount;

        // Cells are 1.7 times the container's height, so they extend past it. With an 88-unit
        // container a cell is 149.6 tall and 146/145 of that, about 150.6, wide.
        var buttonHeight = 1.7f * buttonsContainer.rectTransform.rect.height;
        var buttonWidth = 146f / 145f * buttonHeight;
        // Spreads the leftover width over the gaps between buttons. With a 1080 content width the
        // container is 648 wide, giving (648 − 3 × 150.6) / 2 ≈ 98 per gap.
        var spacing = (buttonsContainer.rectTransform.rect.width - buttonsInRow * buttonWidth) /
          (buttonsInRow - 1);

        buttonsLayoutGroup.padding.top = 15;
        buttonsLayoutGroup.cellSize = new Vector2(buttonWidth, buttonHeight);
        buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        buttonsLayoutGroup.spacing = new Vector2(spacing, 0);

        boardView.rectTransform.SetDimensionValues(
          new Vector2(adjustedViewWidth, adjustedViewWidth)
        );
        // The board's bottom is placed 92 units above the top of the button strip, so the board's
        // height on screen follows the buttons.
        boardView.rectTransform.SetOffset(
          ReferencePoint.Bottom, ReferencePoint.Top, buttonsContainer.rectTransform, new Vector2(0, 92)
        );

        // The player's pair is offset 8 down from the board's bottom and the opponent's pair 8 up
        // from its top. In each pair the reaction view uses a right-hand corner with −18 on x, and
        // the action view a left-hand corner with +18.
        var moveInfoViewSize = new Vector2(210, 72);
        var moveInfoViewHorizontalPadding = 18;
        playerReactionMoveInfoView.rectTransform.SetDimensionValues(moveInfoViewSize);
        playerReactionMoveInfoView.rectTransform.SetOffset(
          ReferencePoint.TopRight, ReferencePoint.Bottom,
          boardView.rectTransform,
          new Vector2(-moveInfoViewHorizontalPadding, -8)
        );
        playerActionMoveInfoView.rectTransform.SetDimensionValues(moveInfoViewSize);
        playerActionMoveInfoView.rectTransform.SetOffset(
          ReferencePoint.TopLeft, ReferencePoint.Bottom,
          boardView.rectTransform,
          new Vector2(moveInfoViewHorizontalPadding, -8)
        );

        opponentReactionMoveInfoView.rectTransform.SetDimensionValues(moveInfoViewSize);
        opponentReactionMoveInfoView.rectTransform.SetOffset(
          ReferencePoint.BottomRight, ReferencePoint.Top,
          boardView.rectTransform,
          new Vector2(-moveInfoViewHorizontalPadding, 8)
        );
        opponentActionMoveInfoView.rectTransform.SetDimensionValues(moveInfoViewSize);
        opponentActionMoveInfoView.rectTransform.SetOffset(
          ReferencePoint.BottomLeft, ReferencePoint.Top,
          boardView.rectTransform,
          new Vector2(moveInfoViewHorizontalPadding, 8)
        );
    }
}

/*
 * Builds and runs a challenge screen with a board, a description or status message, four move-info
 * panels above and below the board, and a row of three buttons (previous, menu, next).
 * AssembleView creates every element and attaches a layout group whose updates call UpdateLayout.
 * ViewDidAssemble depends on those fields: it wires the buttons and a full-screen tap overlay to
 * the view model and subscribes to its streams. PrepareChallenge asks the view model for a
 * challenge and rebuilds the board; it runs at assembly and again on each nextChallengeTapped.
 * Every subscription is bound to the view's lifetime through AddTo(view).
 */
using System;
using System.Collections.Generic;
using BravaNex.DotNET;
using BravaNex.UIKit;
using GameModel;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChallengeGameScreen : BravaNex.UIKit.Screen {
	Button previousMoveButton;
	Button nextMoveButton;
	Button menuButton;
	/// <summary>
	/// Click stream from nextMoveTapView, created in AssembleView; ViewDidAssemble merges it with
	/// the next button so both advance a move.
	/// </summary>
	IObservable<PointerEventData> nextMoveTapped;

	ChallengeGameViewModel viewModel;
	TextMeshProUGUI challengeStatusMessage;
	TextMeshProUGUI descriptionTextView;
	View boardContainer;
	BoardView boardView;
	MoveInfoView opponentReactionMoveInfoView;
	MoveInfoView opponentActionMoveInfoView;
	MoveInfoView playerReactionMoveInfoView;
	MoveInfoView playerActionMoveInfoView;
	/// <summary>
	/// Transparent overlay stretched over the whole screen. It is active only while canMovePieces
	/// is false, so at those times a tap anywhere counts as a next-move request.
	/// </summary>
	View nextMoveTapView;
	View buttonsContainer;
	GridLayoutGroup buttonsLayoutGroup;

	public ChallengeGameScreen(ChallengeGameViewModel viewModel) {
		this.viewModel = viewModel;
	}

	protected override void ViewDidAssemble() {
		// Ties the view model's disposables to this view, so they are released together with it.
		viewModel.disposables.AddTo(view);

		// Only the two action panels get SetupWith(false); the reaction panels are left as
		// created.
		opponentActionMoveInfoView.SetupWith(false);
		playerActionMoveInfoView.SetupWith(false);

		PrepareChallenge();

		menuButton.OnClickAsObservable().Subscribe(_ => viewModel.OpenPopupMenu()).AddTo(view);

		previousMoveButton.OnClickAsObservable().Subscribe(_ => viewModel.PreviousMoveTapped()).AddTo(view);
		nextMoveButton.OnClickAsObservable().Merge(nextMoveTapped.AsUnitObservable()).Subscribe(_ => viewModel.NextMoveTapped()).AddTo(view);

		// A false value shows "Wrong move!" in place of the description; true restores the
		// description.
		viewModel.isLastMoveCorrect.Subscribe(isCorrect => SetWrongMoveVisible(!isCorrect)).AddTo(view);
		viewModel.nextChallengeTapped.Subscribe(_ => PrepareChallenge()).AddTo(view);
		viewModel.displayChallengeCompletedMessage.Subscribe(_ => SetChallengeCompletedVisible()).AddTo(view);
	}

	public override void ViewDidBecomeFront() {
		base.ViewDidBecomeFront();

		// Keeps the device awake while this screen is in front; ViewWillResignFront restores the
		// system setting.
		UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public override void ViewWillResignFront() {
		base.ViewWillResignFront();

		UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	void SetDescriptionText(string text) {
		descriptionTextView.text = text;
	}

	/// <summary>
	/// Each call adds new canMovePieces and lastMoveInfo subscriptions, and these live until the
	/// view is disposed. The board is destroyed and recreated so it reflects the freshly prepared
	/// boardViewModel.
	/// </summary>
	void PrepareChallenge() {
		viewModel.PrepareChallenge();

		// The board is rotated when the player is black, and the opponent colour is always the
		// opposite of playerColor.
		SetUpBoard(viewModel.boardViewModel as BoardViewModel, viewModel.isPlayerBlack, viewModel.playerColor.Opposite());
		SetDescriptionText(viewModel.description);
		SetWrongMoveVisible(false);
		viewModel.canMovePieces.Subscribe(canMove => nextMoveTapView.gameObject.SetActive(!canMove)).AddTo(view);
		// The tuple order is player reaction, player action, opponent reaction, opponent action.
		viewModel.lastMoveInfo.Subscribe(moveInfo => {
			playerReactionMoveInfoView.UpdateWith(moveInfo.Item1);
			playerActionMoveInfoView.UpdateWith(moveInfo.Item2);
			opponentReactionMoveInfoView.UpdateWith(moveInfo.Item3);
			opponentActionMoveInfoView.UpdateWith(moveInfo.Item4);
		}).AddTo(view);
	}

	protected override void AssembleView() {
		BackgroundView background = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
		background.rectTransform.SetParent(view.rectTransform);
		background.rectTransform.AnchorToStretchInParent();

		boardContainer = UIObject.CreateUIElement<View>();
		boardContainer.rectTransform.SetParent(view.rectTransform);
		boardContainer.backgroundColor = ThemeColor.clear;

		descriptionTextView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("Instructions");
		descriptionTextView.rectTransform.SetParent(view.rectTransform);
		descriptionTextView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
		descriptionTextView.enableAutoSizing = true;
		descriptionTextView.fontSizeMin = 1;
		descriptionTextView.fontSizeMax = 35;
		descriptionTextView.alignment = TextAlignmentOptions.Top;
		descriptionTextView.color = ThemeColor.blue;

		challengeStatusMessage = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("WrongMoveMessage");
		challengeStatusMessage.rectTransform.SetParent(view.rectTransform);
		challengeStatusMessage.font = Bundle.FontAssetFor(BundleFont.calibriBold);
		challengeStatusMessage.enableAutoSizing = true;
		challengeStatusMessage.fontSizeMin = 1;
		challengeStatusMessage.fontSizeMax = 35;
		challengeStatusMessage.alignment = TextAlignmentOptions.Top;
		// The status message and description share the same size and position in UpdateLayout. The
		// two SetVisible methods therefore always show only one of them, and the status message
		// starts hidden.
		challengeStatusMessage.gameObject.SetActive(false);

		playerReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
		playerReactionMoveInfoView.rectTransform.SetParent(view.rectTransform);

		playerActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
		playerActionMoveInfoView.rectTransform.SetParent(view.rectTransform);

		opponentReactionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
		opponentReactionMoveInfoView.rectTransform.SetParent(view.rectTransform);

		opponentActionMoveInfoView = UIObject.CreateUIElement<MoveInfoView>();
		opponentActionMoveInfoView.rectTransform.SetParent(view.rectTransform);

		// The overlay is created after the board and panels but before the buttons. Later siblings
		// draw on top and receive taps first, so the overlay covers the board while the buttons
		// stay reachable above it.
		nextMoveTapView = UIObject.CreateUIElement<View>("NextInstructionTapView");
		nextMoveTapView.rectTransform.SetParent(view.rectTransform);
		nextMoveTapView.rectTransform.AnchorToStretchInParent();
		nextMoveTapView.backgroundColor = ThemeColor.clear;

		var tapTrigger = nextMoveTapView.gameObject.AddComponent<ObservablePointerClickTrigger>();
		nextMoveTapped = tapTrigger.OnPointerClickAsObservable();

		nextMoveTapView.gameObject.SetActive(false);

		buttonsContainer = UIObject.CreateUIElement<View>("ButtonsContainer");
		buttonsContainer.rectTransform.SetParent(view.rectTransform);
		buttonsContainer.backgroundColor = ThemeColor.clear;

		buttonsLayoutGroup = buttonsContainer.gameObject.AddComponent<GridLayoutGroup>();
		// A single fixed row places the three buttons side by side in creation order: previous,
		// menu, next.
		buttonsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		buttonsLayoutGroup.constraintCount = 1;

		previousMoveButton = CreateButton(buttonsContainer.rectTransform);
		menuButton = CreateButton(buttonsContainer.rectTransform);
		nextMoveButton = CreateButton(buttonsContainer.rectTransform);

		SetUpBottomButtons();

		var layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
		layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
	}

	/// <summary>
	/// Colour and text are reset on every call because SetChallengeCompletedVisible overwrites
	/// both.
	/// </summary>
	void SetWrongMoveVisible(bool isVisible) {
		challengeStatusMessage.color = ThemeColor.emptyMoveRed;
		challengeStatusMessage.text = "Wrong move!";
		challengeStatusMessage.gameObject.SetActive(isVisible);
		descriptionTextView.gameObject.SetActive(!isVisible);
	}

	void SetChallengeCompletedVisible() {
		challengeStatusMessage.text = "Challenge completed";
		challengeStatusMessage.color = ThemeColor.completedChallengeGreen;
		challengeStatusMessage.gameObject.SetActive(true);
		descriptionTextView.gameObject.SetActive(false);
	}

	void SetUpBoard(BoardViewModel boardViewModel, bool rotatedToBlackSide, GameModel.PlayerColor opponentsColor) {
		if (boardView != null) {
			boardView.gameObject.DeactivateAndDestroy();
		}

		boardView = UIObject.CreateUIElement<BoardView>();
		// Passing false keeps the board's local layout values rather than its world position.
		boardView.rectTransform.SetParent(boardContainer.rectTransform, false);
		boardView.SetUpWith(boardViewModel, rotatedToBlackSide, false, opponentsColor);
	}

	Button CreateButton(RectTransform parent, string name = null) {
		var view = UIObject.CreateUIElement<View>(name);
		view.rectTransform.SetParent(parent);
		var button = view.gameObject.AddComponent<Button>();
		var colors = button.colors;
		// A disabled button keeps its normal tint, so disabling it does not change how it looks.
		colors.disabledColor = colors.normalColor;
		button.colors = colors;

		return button;
	}

	void SetUpBottomButtons() {
		var buttons = new List<Button>(){previousMoveButton, menuButton, nextMoveButton};

		// The next button reuses the stepBack sprite and is mirrored by a horizontal scale of -1.
		// The three lists are matched to the buttons by index.
		var bottomButtonImages = new List<BundleImage>(){ BundleImage.stepBack, BundleImage.menu, BundleImage.stepBack };
		var bottomButtonImageFlipped = new List<bool>(){false, false, true};

		buttons.Enumerated().ForEach(indexAndButton => {
			var image = indexAndButton.item2.gameObject.GetComponent<Image>();
			image.sprite = Bundle.SpriteFor(bottomButtonImages[indexAndButton.item1]);
			var scale = bottomButtonImageFlipped[indexAndButton.item1] ? -1 : 1;
			image.rectTransform.localScale = new Vector3(scale, 1, 1);
		});
	}

	void UpdateLayout() {
	    var width = view.rectTransform.rect.width;
	    var height = view.rectTransform.rect.height;

		// Example: a 1440×1920 view gives min(1440, 0.5625×1920 = 1080) = 1080, while a narrower
		// 900×1920 view keeps 900.
		const float maxWidthToHeightRatio = 9f / 16f;
		// If the aspect ratio exceeds 16:9, limit boardWidth such that the ratio is 16:9
		var boardWidth = Mathf.Min(width, maxWidthToHeightRatio * height);

		// Both text areas are 60 units narrower than the board, 300 tall, and sit 10 below the
		// view's top.
		descriptionTextView.rectTransform.SetDimensionValues(new Vector2(boardWidth - 60, 300F));
		descriptionTextView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, view.rectTransform, new Vector2(0, -10));

		challengeStatusMessage.rectTransform.SetDimensionValues(new Vector2(boardWidth - 60, 300F));
		challengeStatusMessage.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, view.rectTransform, new Vector2(0, -10));

		// The container is three fifths of the board width and 88 tall, placed 10 above the view's
		// bottom.
		buttonsContainer.rectTransform.SetDimensionValues(new Vector2(boardWidth * (3f / 5f), 88f));
		buttonsContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, view.rectTransform, new Vector2(0, 10));

		var numChildren = buttonsContainer.transform.childCount;

		// Buttons are 1.7× the container height, so they overflow it. Worked through with
		// boardWidth 1080: the container is 648 wide, the height is 149.6 and the width is about
		// 150.6. With three children there are two gaps, giving a spacing of (648 − 451.8) / 2 ≈
		// 98.1.
		var buttonHeight = 1.7f * buttonsContainer.rectTransform.rect.height;
		var buttonWidth = 146f / 145f * buttonHeight;
		var spacing = (buttonsContainer.rectTransform.rect.width - numChildren * buttonWidth) / (numChildren-1);

		buttonsLayoutGroup.padding.top = 15;
		buttonsLayoutGroup.cellSize = new Vector2(buttonWidth, buttonHeight);
		buttonsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
		buttonsLayoutGroup.spacing = new Vector2(spacing, 0);

		boardContainer.rectTransform.SetDimensionValues(new Vector2(boardWidth, boardWidth));
		// Anchors the board's bottom to the buttons container's top with a 92-unit vertical
		// offset. This ties the board's position to the buttons rather than to the screen height.
		boardContainer.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, buttonsContainer.rectTransform, new Vector2(0, 92));

		// The board view is given the same square size and offset as its container.
		boardView.rectTransform.SetDimensionValues(new Vector2(boardWidth, boardWidth));
		boardView.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, buttonsContainer.rectTransform, new Vector2(0, 92));

		// Player panels hang 8 below the board's bottom edge and opponent panels sit 8 above its
		// top. In each pair the reaction panel is 18 left of centre and the action panel 18 right
		// of it.
		var moveInfoDimensions = new Vector2(210, 72);
		var moveInfoOffsetX = 18; 
		playerReactionMoveInfoView.rectTransform.SetDimensionValues(moveInfoDimensions);
		playerReactionMoveInfoView.rectTransform.SetOffset(ReferencePoint.TopRight, ReferencePoint.Bottom, boardContainer.rectTransform, new Vector2(-moveInfoOffsetX, -8));

		playerActionMoveInfoView.rectTransform.SetDimensionValues(moveInfoDimensions);
		playerActionMoveInfoView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.Bottom, boardContainer.rectTransform, new Vector2(moveInfoOffsetX, -8));

		opponentReactionMoveInfoView.rectTransform.SetDimensionValues(moveInfoDimensions);
		opponentReactionMoveInfoView.rectTransform.SetOffset(ReferencePoint.BottomRight, ReferencePoint.Top, boardContainer.rectTransform, new Vector2(-moveInfoOffsetX, 8));

		opponentActionMoveInfoView.rectTransform.SetDimensionValues(moveInfoDimensions);
		opponentActionMoveInfoView.rectTransform.SetOffset(ReferencePoint.BottomLeft, ReferencePoint.Top, boardContainer.rectTransform,  new Vector2(moveInfoOffsetX, 8));
	}
}

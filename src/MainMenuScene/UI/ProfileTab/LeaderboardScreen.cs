/*
 * Builds the leaderboard popup from a LeaderboardViewModel: a centred background and frame, an
 * icon, a column of top-ranked rows and a divider. When the user is outside the top 10, it adds a
 * second column of rows around the user's rank, followed by another divider. AssembleView creates
 * every object and reads the view model once; ViewDidAssemble then binds the full-screen close
 * button, which must already exist. A tap that reaches that button emits on closePopup.
 * UpdateLayout runs on each size change and stacks each section under the previous one.
 */
using System;
using System.Collections.Generic;
using BravaNex.UIKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LeaderboardScreen : BravaNex.UIKit.Screen
{
	// References.
	private readonly LeaderboardViewModel viewModel;
	private BackgroundView backgroundView;
	private Image frameView;
	private Button closePopupButton;
	private Image imageIcon;
	private TextMeshProUGUI textDivider1;
	private TextMeshProUGUI textDivider2;
	private View topRankRowsContainer;
	private GridLayoutGroup topRankRowsLayoutGroup;
	private View nearPlayerRankRowsContainer;
	private GridLayoutGroup nearPlayerRankRowsLayoutGroup;

	/// <summary>
	/// Emits once per close tap; the screen only raises it, and whoever subscribes does the
	/// closing.
	/// </summary>
	public Subject<Unit> closePopup = new Subject<Unit>();

	// LIFECYCLE
	//

	public LeaderboardScreen(LeaderboardViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	/// <summary>
	/// closePopupButton is only assigned in AssembleView, so this binding needs AssembleView to
	/// have run first; AddTo(view) ends the subscription with the view.
	/// </summary>
	protected override void ViewDidAssemble()
	{
		base.ViewDidAssemble();

		// Bind actions.
		closePopupButton.OnClickAsObservable().Subscribe(_ => closePopup.OnNext(Unit.Default)).AddTo(view);
	}

	protected override void AssembleView()
	{
		base.AssembleView();

		// This view's setup.
		view.backgroundColor = ThemeColor.popupBackgroundBlue;

		// Create all UI objects and store references.
		{
			// Popup background and close popup behavior.
			backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
			backgroundView.rectTransform.SetParent(view.rectTransform);
			// Really big view reference to close popup.
			View closeView = UIObject.CreateUIElement<View>("CloseView");
			// closeView covers the whole popup and is added before the frame, icon and rows, so
			// those later siblings draw above it and catch taps that land on them; other taps
			// reach its Button.
			closeView.rectTransform.SetParent(view.rectTransform);
			closeView.rectTransform.AnchorToStretchInParent();
			closeView.backgroundColor = ThemeColor.clear;
			closePopupButton = closeView.gameObject.AddComponent<Button>();
			// Frame.
			frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
			frameView.rectTransform.SetParent(view.rectTransform);
			frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
			// Sliced lets the frame sprite stretch to 568x716 in UpdateLayout while keeping its
			// borders intact.
			frameView.type = Image.Type.Sliced;

			// Icon
			imageIcon = UIObject.CreateUIElementWithComponent<Image>("IconImage");
			imageIcon.rectTransform.SetParent(view.rectTransform);
			imageIcon.sprite = Bundle.SpriteFor(BundleImage.profileButtonLeaderboard);

			// Leaderboard for top players
			topRankRowsContainer = UIObject.CreateUIElement<View>("CollectionViews");
			topRankRowsContainer.rectTransform.SetParent(view.rectTransform);
			topRankRowsContainer.backgroundColor = Color.clear;
			// A single fixed column makes the grid stack rows vertically; cell size and spacing
			// are set in UpdateLayout once the frame width is known.
			topRankRowsLayoutGroup = topRankRowsContainer.gameObject.AddComponent<GridLayoutGroup>();
			topRankRowsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			topRankRowsLayoutGroup.constraintCount = 1;
			// Rows are built once from the view model's data at assembly time, so later changes in
			// the view model are not shown.
			CreateRowViews(topRankRowsContainer, viewModel.topPlayersRowInfo, "TopRow");

			// Divider views
			textDivider1 = CreateText("Divider1", "...");

			// Near player rank leaderboard
			nearPlayerRankRowsContainer = UIObject.CreateUIElement<View>("CollectionViews");
			nearPlayerRankRowsContainer.rectTransform.SetParent(view.rectTransform);
			nearPlayerRankRowsContainer.backgroundColor = Color.clear;
			// A user in the top 10 already appears in the top list, which then holds up to 10
			// rows, so this section and the second divider are hidden; otherwise the top list
			// holds up to 5 rows and this section is shown.
			nearPlayerRankRowsContainer.gameObject.SetActive(!viewModel.isUserInTop10);
			nearPlayerRankRowsLayoutGroup = nearPlayerRankRowsContainer.gameObject.AddComponent<GridLayoutGroup>();
			nearPlayerRankRowsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			nearPlayerRankRowsLayoutGroup.constraintCount = 1;
			// These rows are created even when the container is hidden.
			CreateRowViews(nearPlayerRankRowsContainer, viewModel.playersNearUserRowInfo, "NearPlayerRow");

			// Divider views
			textDivider2 = CreateText("TextDivider2", "...");
			textDivider2.gameObject.SetActive(!viewModel.isUserInTop10);
		}

		// This component has a pseudo LayoutGroup implementation that will constantly update the layout based on the RectTransform size change.
		FullControlLayoutGroup layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
		layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
	}

	private void CreateRowViews(View parent, List<LeaderboardRowInfo> rowInfos, string objectName)
	{
		for (int i = 0; i < rowInfos.Count; i++)
		{
			// We should use the poolout of collection view cell to improve the performance, but for this test we just create views directly in screen
			LeaderboardRowView cell = UIObject.CreateUIElement<LeaderboardRowView>(objectName + i);
			cell.rectTransform.SetParent(parent.rectTransform);
			// Even indices (0, 2, 4 and so on) show the strip, so each list starts with a striped
			// row and alternates; the count restarts at 0 for the second list.
			cell.SetupWith(rowInfos[i], i % 2 == 0);
		}
	}

	private TextMeshProUGUI CreateText(string name, string textString)
	{
		View textView = UIObject.CreateUIElement<View>("TextView");
		// The wrapper hangs off the screen's view, and the label is then placed against other
		// elements in UpdateLayout, not against this wrapper.
		textView.rectTransform.SetParent(view.rectTransform);
		textView.interactable = false;

		TextMeshProUGUI text = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>(name);
		text.rectTransform.SetParent(textView.rectTransform);
		text.alignment = TextAlignmentOptions.Midline;
		text.font = Bundle.FontAssetFor(BundleFont.calibriBold);
		text.enableAutoSizing = true;
		text.fontSizeMin = 1;
		text.fontSizeMax = 40;
		text.color = ThemeColor.blue;
		text.text = textString;

		return text;
	}

	// LAYOUT
	//
	private void UpdateLayout()
	{
		// Check the layout catalog image for references!
		Vector2 backgroundSize = new Vector2(568, 716);
		// The background and the frame share one size so the frame can exactly overlay the
		// background.
		this.backgroundView.rectTransform.SetDimensionValues(backgroundSize);
		this.backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);
		this.frameView.rectTransform.SetDimensionValues(backgroundSize);
		// With equal sizes and a zero offset between top-left corners, the frame covers the
		// background exactly.
		this.frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, this.backgroundView.rectTransform, Vector2.zero);
		imageIcon.rectTransform.SetDimensionValues(new Vector2(181, 181));
		// The icon's centre is 10 below the frame's top and its half-height is 90.5, so it sticks
		// out about 80.5 above the frame and ends 100.5 below the frame's top.
		imageIcon.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Top, frameView.rectTransform, new Vector2(0, -10));
		// we make this div the same width as the frame so we can use it for the sizing of all other grid cells 
		Vector2 rowSize = new Vector2(frameView.rectTransform.rect.width, 48);
		// rowSize reads the frame width only after the frame is sized above, so these steps must
		// stay in this order; each row is 48 high.
		topRankRowsLayoutGroup.cellSize = rowSize;
		topRankRowsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
		topRankRowsLayoutGroup.spacing = Vector2.zero;
		// The container height is 48 per child row, so 5 rows give 240; this keeps the grid tight
		// around its rows and lets the next section be placed against its bottom.
		topRankRowsContainer.rectTransform.SetDimensionValues(new Vector2(rowSize.x, rowSize.y * topRankRowsContainer.transform.childCount));
		// The top list starts 110 below the frame's top, which clears the icon's bottom at 100.5
		// by about 10.
		topRankRowsContainer.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, frameView.rectTransform, new Vector2(0, -110));
		textDivider1.rectTransform.SetDimensionValues(rowSize);
		// The first divider sits 10 below the top list.
		textDivider1.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, topRankRowsContainer.rectTransform, new Vector2(0, -10));

		nearPlayerRankRowsLayoutGroup.cellSize = rowSize;
		nearPlayerRankRowsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
		nearPlayerRankRowsLayoutGroup.spacing = Vector2.zero;
		// The nearby list is sized and placed the same way even when it is hidden.
		nearPlayerRankRowsContainer.rectTransform.SetDimensionValues(new Vector2(rowSize.x, rowSize.y * nearPlayerRankRowsContainer.transform.childCount));
		// The nearby list starts right under the first divider, with no gap.
		nearPlayerRankRowsContainer.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, textDivider1.rectTransform, Vector2.zero);
		textDivider2.rectTransform.SetDimensionValues(rowSize);
		// The second divider sits right under the nearby list.
		textDivider2.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, nearPlayerRankRowsContainer.rectTransform, Vector2.zero);
	}
}

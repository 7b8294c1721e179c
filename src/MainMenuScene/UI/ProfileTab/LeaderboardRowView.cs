/*
 * Draws one leaderboard row: a background strip plus rank, player name and rating labels.
 * Initialize builds the child objects once and hooks UpdateLayout to the layout component's update
 * event, so positions are recomputed whenever the row's size changes. SetupWith then fills the
 * labels from a LeaderboardRowInfo and sets background visibility and text colour, so it needs
 * Initialize to have created the labels first.
 */
using System;
using BravaNex.UIKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LeaderboardRowView : View
{
	// Views.
	private Image imageBackground;

	// Labels.
	private TextMeshProUGUI textRank;
	private TextMeshProUGUI textPlayerName;
	private TextMeshProUGUI textRating;

	// LIFECYCLE
	//

	public LeaderboardRowView()
	{

	}

	public override void Initialize()
	{
		base.Initialize();

		// This view's setup.
		backgroundColor = ThemeColor.clear;

		// Create all UI objects and store references.
		{
			imageBackground = UIObject.CreateUIElementWithComponent<Image>("RowBackground");
			imageBackground.rectTransform.SetParent(rectTransform);
			imageBackground.sprite = Bundle.SpriteFor(BundleImage.leaderboardRow);
			// Sliced lets the sprite stretch to the 544x46 size set in UpdateLayout without
			// distorting its borders.
			imageBackground.type = Image.Type.Sliced;
			imageBackground.color = ThemeColor.leaderboardRowStrip;
			textRank = CreateText("Rank", TextAlignmentOptions.Right, "1");
			textPlayerName = CreateText("PlayerName", TextAlignmentOptions.Left, "John Doe");
			textRating = CreateText("Rating", TextAlignmentOptions.Left, "2343");
		}

		// This component has a pseudo LayoutGroup implementation that will constantly update the layout based on the RectTransform size change.
		FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
		// AddTo(this) ties the subscription to this row's lifetime, so it is disposed with the
		// row.
		layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
	}

	public void SetupWith(LeaderboardRowInfo rowInfo, bool isBackgroundVisible)
	{
		// Set up ui elements with info
		textRank.text = rowInfo.rank.ToString();
		textPlayerName.text = rowInfo.userID;
		textRating.text = rowInfo.rating.ToString();
		// The caller alternates this flag from row to row to make stripes; a hidden strip leaves
		// the row transparent because backgroundColor is clear.
		imageBackground.gameObject.SetActive(isBackgroundVisible);
		// The user's own row is drawn in white, and every other row keeps the blue that CreateText
		// also uses.
		textRank.color = rowInfo.isUserData ? ThemeColor.white: ThemeColor.blue;
		textPlayerName.color = rowInfo.isUserData ? ThemeColor.white : ThemeColor.blue;
		textRating.color = rowInfo.isUserData ? ThemeColor.white : ThemeColor.blue;
	}

	// HELPER METHODS
	//

	private TextMeshProUGUI CreateText(string name, TextAlignmentOptions textAlignment, string textString)
	{
		// Each label gets its own non-interactable wrapper View under the row, but UpdateLayout
		// sizes and places the label itself against the row, not the wrapper.
		View textView = UIObject.CreateUIElement<View>("TextView");
		textView.rectTransform.SetParent(rectTransform);
		textView.interactable = false;

		TextMeshProUGUI text = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>(name);
		text.rectTransform.SetParent(textView.rectTransform);
		text.alignment = textAlignment;
		text.font = Bundle.FontAssetFor(BundleFont.calibriBold);
		// Auto sizing shrinks the font between 1 and 40 so the text fits the 40-unit-high box
		// given in UpdateLayout.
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
		imageBackground.rectTransform.SetDimensionValues(new Vector2(544, 46));
		// The 544x46 strip is centred in the row; LeaderboardScreen makes each row cell 48 high,
		// which leaves one unit above and below the strip.
		imageBackground.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, rectTransform, Vector2.zero);
		textRank.rectTransform.SetDimensionValues(new Vector2(103, 40));
		// All labels sit 2 units below centre. The right-aligned rank box, 103 wide, ends 108 from
		// the row's left edge, so it spans 5 to 108. The name starts at 132, and the rating spans
		// 102 to 5 units in from the right edge.
		textRank.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Left, rectTransform, new Vector2(108, -2));
		textPlayerName.rectTransform.SetDimensionValues(new Vector2(330, 40));
		textPlayerName.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(132, -2));
		textRating.rectTransform.SetDimensionValues(new Vector2(97, 40));
		textRating.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Right, rectTransform, new Vector2(-102, -2));
	}
}

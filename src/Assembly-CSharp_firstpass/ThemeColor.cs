/*
 * Central palette of named interface colors, plus a lookup that turns a board SquareColor into its
 * display color. Each field is a shared static value, built once from literal channel values in
 * the 0–255 range when the class is first used, and read by whatever draws the interface. The
 * groups ending in Original, and the captured and promote groups, are separate sets of fill,
 * outline and background shades for the two sides. Fields given four values carry an explicit
 * fourth channel, such as 128 or 51.
 */
using BravaNex;
using UnityEngine;

internal class ThemeColor
{
	public static Color whiteSelectionFrame = ColorUtilities.Create(213, 213, 216);

	public static Color boardBackground = ColorUtilities.Create(213, 210, 212);

	public static Color purple = ColorUtilities.Create(102, 45, 145);

	public static Color blue = ColorUtilities.Create(0, 174, 239);

	public static Color clear = Color.clear;

	public static Color white = Color.white;

	public static Color black = Color.black;

	public static Color whiteAlpha50 = ColorUtilities.Create(255, 255, 255, 128);

	public static Color dimmed = ColorUtilities.Create(180, 180, 180, 255);

	public static Color emptyMoveRed = ColorUtilities.Create(200, 100, 100);

	public static Color completedChallengeGreen = ColorUtilities.Create(92, 145, 64);

	/// <summary>
	/// Same first three values as blue, with 51 as the fourth value.
	/// </summary>
	public static Color leaderboardRowStrip = ColorUtilities.Create(0, 174, 239, 51);

	public static Color profileRankNumber = ColorUtilities.Create(158, 213, 244, 255);

	/// <summary>
	/// Same channel values as whitePromoteFill below.
	/// </summary>
	public static Color iapText = ColorUtilities.Create(158, 215, 245);

	public static Color whiteFillOriginal = ColorUtilities.Create(43, 40, 41);

	public static Color blackFillOriginal = ColorUtilities.Create(205, 204, 204);

	public static Color blackBackgroundOriginal = ColorUtilities.Create(84, 84, 84);

	public static Color whiteCapturedFillOriginal = ColorUtilities.Create(44, 89, 118);

	public static Color blackCapturedFillOriginal = ColorUtilities.Create(65, 133, 176);

	public static Color whiteCapturedBackgroundOriginal = ColorUtilities.Create(93, 151, 188);

	public static Color blackCapturedBackgroundOriginal = ColorUtilities.Create(81, 166, 220);

	public static Color popupBackgroundBlue = ColorUtilities.Create(80, 166, 220, 128);

	/// <summary>
	/// Illegal-square indicator fill and outline are both gray with 128 as the fourth value, the
	/// outline darker.
	/// </summary>
	public static Color indicatorIllegalFill = ColorUtilities.Create(180, 180, 180, 128);

	public static Color indicatorIllegalOutline = ColorUtilities.Create(128, 128, 128, 128);

	public static Color whitePromoteFill = ColorUtilities.Create(158, 215, 245);

	public static Color blackPromoteFill = ColorUtilities.Create(80, 166, 245);

	public static Color whiteCapturedFill = ColorUtilities.Create(53, 99, 131);

	public static Color whiteCapturedOutline = ColorUtilities.Create(30, 63, 88);

	public static Color blackCapturedFill = ColorUtilities.Create(47, 37, 71);

	public static Color blackCapturedOutline = ColorUtilities.Create(96, 106, 130);

	/// <summary>
	/// Builds a new Color on each call instead of caching one; the Green case uses the same values
	/// as completedChallengeGreen.
	/// </summary>
	public static Color For(GameModel.SquareColor squareColor)
	{
		switch (squareColor)
		{
			case GameModel.SquareColor.Red:
				return ColorUtilities.Create(164, 60, 52);
			case GameModel.SquareColor.Purple:
				return ColorUtilities.Create(65, 61, 150);
			case GameModel.SquareColor.Green:
				return ColorUtilities.Create(92, 145, 64);
			case GameModel.SquareColor.Orange:
				return ColorUtilities.Create(230, 145, 45);
			case GameModel.SquareColor.Blue:
				return ColorUtilities.Create(85, 150, 200);
			case GameModel.SquareColor.Yellow:
				return ColorUtilities.Create(216, 213, 32);
			default:
				// Any SquareColor value not listed above, including an out-of-range cast integer,
				// throws here instead of returning a fallback color.
				throw new System.IndexOutOfRangeException();
		}
	}
}

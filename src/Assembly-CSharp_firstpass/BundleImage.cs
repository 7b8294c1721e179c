/// <summary>
/// Names every image the interface draws by a relative path string, built by joining a folder
/// constant under the Images/ root with a fixed file name. Fixed images are shared static
/// instances. Images that depend on the chosen piece set or square set come from factory methods.
/// These resolve a folder through PieceSetFolder or SquareSetFolder and return a new instance on
/// each call. The selector methods map setting and enum values onto the shared instances. For
/// values they do not list, some return null and some fall back to a default. Because the
/// constructor is private, every path a caller can get is assembled here.
/// </summary>
public class BundleImage
{
	/// <summary>
	/// Root prefix for every folder below; each folder constant ends with a slash, so a file name
	/// can be appended directly.
	/// </summary>
	private const string imagesFolder = "Images/";

	/// <summary>
	/// Const string concatenation is folded at compile time, so this is the literal
	/// "Images/Board/"; the same holds for each folder below.
	/// </summary>
	private const string boardFolder = imagesFolder + "Board/";

	/// <summary>
	/// Chosen by PieceSetFolder for PieceSet.Default and for any piece set value it does not list.
	/// </summary>
	private const string defaultPieceSetFolder = imagesFolder + "DefaultPieceSet/";

	private const string backgroundFolder = imagesFolder + "Background/";

	private const string commonFolder = imagesFolder + "Common/";

	private const string gameScreenFolder = imagesFolder + "GameScreen/";

	/// <summary>
	/// Chosen by PieceSetFolder only for PieceSet.Original.
	/// </summary>
	private const string originalPieceSetFolder = imagesFolder + "OriginalPieceSet/";

	private const string popupMenu = imagesFolder + "PopupMenu/";

	/// <summary>
	/// Chosen by SquareSetFolder for SquareSet.Default and as the fallback for unlisted values.
	/// </summary>
	private const string defaultSquareSetFolder = imagesFolder + "DefaultSquareSet/";

	/// <summary>
	/// Chosen by SquareSetFolder only for SquareSet.Original.
	/// </summary>
	private const string originalSquareSetFolder = imagesFolder + "OriginalSquareSet/";

	private const string activeMatchesTab = imagesFolder + "ActiveMatches/";

	private const string challengeTab = imagesFolder + "Challenge/";

	private const string createGameTab = imagesFolder + "CreateCustomGame/";

	private const string profileTab = imagesFolder + "Profile/";

	private const string settingsTab = imagesFolder + "Settings/";

	private const string tutorialTab = imagesFolder + "Tutorial/";

	private const string webPageTab = imagesFolder + "WebPage/";


	/// <summary>
	/// Static instances are created once when the class is first used and handed out by reference,
	/// so every caller gets the same object; this one's path is "Images/Board/BoardBG".
	/// </summary>
	public static BundleImage boardBackground = new BundleImage(boardFolder + "BoardBG");

	public static BundleImage allowedMoveIndicator = new BundleImage(boardFolder + "AllowedMoveIndicator_Fill");

	public static BundleImage allowedMoveIndicatorOutline = new BundleImage(boardFolder + "AllowedMoveIndicator_Outline");

	public static BundleImage lastMoveIndicator = new BundleImage(boardFolder + "LastMoveIndicator");

	public static BundleImage backgroundEdgeGradient = new BundleImage(backgroundFolder + "BG_EdgeGradient");

	public static BundleImage backgroundCenterGradient = new BundleImage(backgroundFolder + "BG_CenterGradient");

	public static BundleImage backgroundTile = new BundleImage(backgroundFolder + "BG_Tile");

	public static BundleImage promotionFrame = new BundleImage(commonFolder + "PawnProm_Frame");

	public static BundleImage arrowRight = new BundleImage(commonFolder + "Arrow_Right");

	/// <summary>
	/// Lives in the default piece set folder rather than the common one, giving
	/// "Images/DefaultPieceSet/PP_PawnRing"; PromotePawnBackground returns it for PieceSet.Default
	/// whatever the player color.
	/// </summary>
	public static BundleImage pawnRing = new BundleImage(defaultPieceSetFolder + "PP_PawnRing");

	public static BundleImage buttonPromoteTo = new BundleImage(commonFolder + "PP_Tile");

	public static BundleImage buttonMail = new BundleImage(commonFolder + "MailButton");

	public static BundleImage cyraTroLogo = new BundleImage(commonFolder + "CyraTroLogoSmall");

	public static BundleImage awardLogo = new BundleImage(commonFolder + "RewardSmall");

	public static BundleImage moveInfoBorder = new BundleImage(commonFolder + "LastMove_Frame");

	public static BundleImage moveInfoBorderThick = new BundleImage(commonFolder + "GS_LastMove_Frame2");

	public static BundleImage moveInfoSquareColorFill = new BundleImage(commonFolder + "LastMoveColour_Fill");

	public static BundleImage moveInfoSquareColorOutline = new BundleImage(commonFolder + "LastMoveColour_Outline");

	public static BundleImage moveInfoBackgroundFill = new BundleImage(commonFolder + "LastMoveFill");

	public static BundleImage jumpToBeginning = new BundleImage(commonFolder + "BeginningButton");

	public static BundleImage stepBack = new BundleImage(commonFolder + "StepBackButton");

	public static BundleImage menu = new BundleImage(commonFolder + "MenuButton");

	public static BundleImage gameLogo = new BundleImage(commonFolder + "MM__0000_GameLogo");

	public static BundleImage tabNewGame = new BundleImage(commonFolder + "LocalGameTab");

	public static BundleImage tabOnlineGame = new BundleImage(commonFolder + "OnlineGameTab");

	public static BundleImage buttonCancel = new BundleImage(commonFolder + "ES_Cancel2");

	public static BundleImage buttonLeaderboard = new BundleImage(commonFolder + "ES_LeaderboardButton");

	public static BundleImage buttonResume = new BundleImage(commonFolder + "ES_ResumeButton");

	public static BundleImage buttonReset = new BundleImage(commonFolder + "ES_RematchButton");

	public static BundleImage buttonMainMenu = new BundleImage(commonFolder + "ES_MainMenuButton");

	public static BundleImage winStar = new BundleImage(commonFolder + "GS_WinStar");

	public static BundleImage winLoseGradient = new BundleImage(commonFolder + "ES_WinLoseGradient");

	public static BundleImage winPieceFill = new BundleImage(commonFolder + "KingFill");

	public static BundleImage winPieceOutline = new BundleImage(commonFolder + "KingOutline");

	public static BundleImage popupMenuButtonResume = new BundleImage(popupMenu + "Resume_Button");

	public static BundleImage popupMenuButtonMainMenu = new BundleImage(popupMenu + "MainMenu_Button");

	public static BundleImage popupMenuButtonForfeit = new BundleImage(popupMenu + "Forfeit_Button");

	public static BundleImage popupMenuButtonDrawOffer = new BundleImage(popupMenu + "DrawOffer_Button");

	/// <summary>
	/// Shares a file name prefix with the game screen images but sits in the popup menu folder, so
	/// the path is "Images/PopupMenu/GS_RematchButton".
	/// </summary>
	public static BundleImage popupMenuButtonReset = new BundleImage(popupMenu + "GS_RematchButton");

	public static BundleImage popupMenuEndingDraw = new BundleImage(popupMenu + "Draw");

	/// <summary>
	/// The path points into the game screen folder: "Images/GameScreen/DiscardedPieces_Gradient".
	/// </summary>
	public static BundleImage curvedGradient = new BundleImage(gameScreenFolder + "DiscardedPieces_Gradient");

	public static BundleImage drawOfferDropdownBackground = new BundleImage(commonFolder + "DrawOffer_Dropdown");

	public static BundleImage drawOfferDropdownCheckmark = new BundleImage(commonFolder + "Checkmark_Dropdown");

	public static BundleImage tabButtonCreateCustomGame = new BundleImage(createGameTab + "NewGameButton");

	public static BundleImage createGameGetMoreSlotsButton = new BundleImage(createGameTab + "GetMoreSlots");

	public static BundleImage createGameRoundButton = new BundleImage(createGameTab + "RoundButton");

	public static BundleImage createGameSquareButton = new BundleImage(createGameTab + "SquareButton");

	public static BundleImage createGameSelectionFrame = new BundleImage(createGameTab + "SelectionFrame");

	public static BundleImage createGameButtonBack = new BundleImage(createGameTab + "Back");

	public static BundleImage createGameButtonCheckmark = new BundleImage(createGameTab + "Checkmark");

	public static BundleImage createGameWhite = new BundleImage(createGameTab + "WhitePlayer");

	public static BundleImage createGameBlack = new BundleImage(createGameTab + "BlackPlayer");

	/// <summary>
	/// Returned by PlayerColorOption for PlayerColorSetting.Undefined.
	/// </summary>
	public static BundleImage createGameRandomPlayer = new BundleImage(createGameTab + "RandomPlayerColor");

	public static BundleImage createGameLocal = new BundleImage(createGameTab + "Local");

	public static BundleImage createGameOnline = new BundleImage(createGameTab + "Online");

	public static BundleImage createGameRanked = new BundleImage(createGameTab + "Rank");

	public static BundleImage createGameNotRanked = new BundleImage(createGameTab + "NoRank");

	public static BundleImage createGameRandomColoring = new BundleImage(createGameTab + "RandomIcon");

	public static BundleImage createGamePatternColoring = new BundleImage(createGameTab + "PatternIcon");

	public static BundleImage tabButtonActiveMatches = new BundleImage(activeMatchesTab + "ActiveMatchesButton");

	public static BundleImage singleActiveMatchBackground = new BundleImage(activeMatchesTab + "MM__0009_AM_BG_Unlocked");

	public static BundleImage singleActiveMatchBackgroundLocked = new BundleImage(activeMatchesTab + "MM__0011_AM_BG_Locked");

	public static BundleImage singleActiveMatchOverlay = new BundleImage(activeMatchesTab + "MM__0010_AM_BG_LockedOverlay");

	public static BundleImage singleActiveMatchPlay = new BundleImage(activeMatchesTab + "Play");

	public static BundleImage singleActiveMatchPause = new BundleImage(activeMatchesTab + "Pause");

	public static BundleImage singleActiveMatchBoard = new BundleImage(activeMatchesTab + "PlayingField");

	public static BundleImage tabButtonChallenge = new BundleImage(challengeTab + "ChallengeButton");

	public static BundleImage tabButtonProfile = new BundleImage(profileTab + "ProfileButton");

	public static BundleImage profileRankNumberFrame = new BundleImage(profileTab + "RankNumber");

	public static BundleImage profileButtonIAP = new BundleImage(profileTab + "IAP_Button");

	public static BundleImage profileButtonLeaderboard = new BundleImage(profileTab + "Leaderboard_Button");

	public static BundleImage profileDividerGradient = new BundleImage(profileTab + "DividerGradient");

	public static BundleImage leaderboardRow = new BundleImage(profileTab + "Leaderboard_Row");

	public static BundleImage iapAddSlotsIcon = new BundleImage(profileTab + "AddSlots_Icon");

	public static BundleImage iapPriceTag = new BundleImage(profileTab + "IAP_PriceTag_A");

	public static BundleImage iapPriceTagSold = new BundleImage(profileTab + "IAP_PriceTag_B");

	public static BundleImage iapRestorePurchases = new BundleImage(profileTab + "RestorePurcheses");

	public static BundleImage iapRemoveAdsIcon = new BundleImage(profileTab + "RemoveAdds_Icon");

	public static BundleImage tabButtonSettings = new BundleImage(settingsTab + "SettingsButton");

	public static BundleImage settingsPieceSetOriginal = new BundleImage(settingsTab + "OriginalPieces");

	public static BundleImage settingsPieceSetDefault = new BundleImage(settingsTab + "NewPieces");

	public static BundleImage settingsSquareSetOriginal = new BundleImage(settingsTab + "OriginalTiles");

	public static BundleImage settingsSquareSetDefault = new BundleImage(settingsTab + "NewTiles");

	public static BundleImage settingsHintsOff = new BundleImage(settingsTab + "HelpOff");

	public static BundleImage settingsHintsOn = new BundleImage(settingsTab + "HelpOn");

	/// <summary>
	/// These four challenge images are the only non-null results ChallengeDifficulty can return.
	/// </summary>
	public static BundleImage challengeVeryEasy = new BundleImage(challengeTab + "Pawn_Big");

	public static BundleImage challengeEasy = new BundleImage(challengeTab + "Knight_Big");

	public static BundleImage challengeMedium = new BundleImage(challengeTab + "Rook_Big");

	public static BundleImage challengeAdvanced = new BundleImage(challengeTab + "Queen_Big");

	public static BundleImage tabButtonTutorial = new BundleImage(tutorialTab + "TutorialButton");

	public static BundleImage tutorialHat = new BundleImage(tutorialTab + "Tutorial_Image");

	public static BundleImage tabButtonWebPage = new BundleImage(webPageTab + "BoardgameButton");

	public static BundleImage spinnerSpriteSheet = new BundleImage(commonFolder + "Spinner_Atlas");


	/// <summary>
	/// Relative image path, fixed at construction and the only state an instance carries; for menu
	/// it is "Images/Common/MenuButton".
	/// </summary>
	public readonly string path;

	/// <summary>
	/// Private, so instances come only from the static fields and factory methods of this class.
	/// </summary>
	private BundleImage(string path)
	{
		this.path = path;
	}

	public static BundleImage ChallengeDifficulty(Difficulty difficulty)
	{
		switch (difficulty)
		{
			case Difficulty.VeryEasy:
				return challengeVeryEasy;
			case Difficulty.Easy:
				return challengeEasy;
			case Difficulty.Medium:
				return challengeMedium;
			case Difficulty.Advanced:
				return challengeAdvanced;
			// Any other Difficulty value gives null, so callers must check before reading the
			// path.
			default:
				return null;
		}
	}

	public static BundleImage LocationScopeOption(LocationScopeSetting locationScopeSetting)
	{
		switch (locationScopeSetting)
		{
			case LocationScopeSetting.Local:
				return createGameLocal;
			case LocationScopeSetting.Online:
				return createGameOnline;
			// Any value other than Local, including unlisted ones, yields the online image, so
			// this never returns null.
			default:
				return createGameOnline;
		}
	}

	public static BundleImage BoardColoringOption(ColoringSetting coloringSetting)
	{
		switch (coloringSetting)
		{
			case ColoringSetting.Random:
				return createGameRandomColoring;
			case ColoringSetting.Pattern:
				return createGamePatternColoring;
			// Unlisted coloring values fall back to the pattern image, so this never returns null.
			default:
				return createGamePatternColoring;
		}
	}

	public static BundleImage PlayerColorOption(PlayerColorSetting playerColorSetting)
	{
		switch (playerColorSetting)
		{
			case PlayerColorSetting.White:
				return createGameWhite;
			case PlayerColorSetting.Black:
				return createGameBlack;
			// Undefined is a listed case with its own random-color image, distinct from the
			// default branch below.
			case PlayerColorSetting.Undefined:
				return createGameRandomPlayer;
			// Values not listed above fall back to the white image rather than null.
			default:
				return createGameWhite;
		}
	}

	public static BundleImage RankedOption(bool ranked)
	{
		if (ranked)
		{
			return createGameRanked;
		}
		return createGameNotRanked;
	}

	/// <summary>
	/// Builds a fresh instance per call from the resolved piece set folder, so two calls with the
	/// same arguments give separate objects with equal paths. Example: White with PieceSet.Original
	/// gives "Images/OriginalPieceSet/GS_WhitePawn".
	/// </summary>
	public static BundleImage PromotedPawn(GameModel.PlayerColor playerColor, PieceSet pieceSet)
	{
		string folder = PieceSetFolder(pieceSet);
		if (playerColor == GameModel.PlayerColor.White)
		{
			return new BundleImage(folder + "GS_WhitePawn");
		}
		// Every color other than White takes the black pawn path.
		return new BundleImage(folder + "GS_BlackPawn");
	}

	/// <summary>
	/// The default piece set uses one shared ring for both colors; other sets get a per-color
	/// circle from their own folder.
	/// </summary>
	public static BundleImage PromotePawnBackground(GameModel.PlayerColor playerColor, PieceSet pieceSet)
	{
		if (pieceSet == PieceSet.Default)
		{
			return pawnRing;
		}
		// An unlisted piece set passes the check above and resolves to the default folder here,
		// giving for example "Images/DefaultPieceSet/GS_BlackCircle" rather than the shared ring.
		string folder = PieceSetFolder(pieceSet);
		if (playerColor == GameModel.PlayerColor.White)
		{
			return new BundleImage(folder + "GS_WhiteCircle");
		}
		return new BundleImage(folder + "GS_BlackCircle");
	}

	/// <summary>
	/// The file name is the same in each piece set folder and only the folder changes, e.g.
	/// "Images/DefaultPieceSet/SelectedPieceIndicator".
	/// </summary>
	public static BundleImage SelectedPieceIndicator(PieceSet pieceSet)
	{
		string folder = PieceSetFolder(pieceSet);
		return new BundleImage(folder + "SelectedPieceIndicator");
	}

	/// <summary>
	/// Any color other than White takes the black background.
	/// </summary>
	public static BundleImage PieceBackground(GameModel.PlayerColor playerColor, PieceSet pieceSet)
	{
		string folder = PieceSetFolder(pieceSet);
		if (playerColor == GameModel.PlayerColor.White)
		{
			return new BundleImage(folder + "Background_White");
		}
		return new BundleImage(folder + "Background_Black");
	}

	/// <summary>
	/// Fill and outline are separate images with matching names per piece type. Example: a Knight
	/// in the original set gives "Images/OriginalPieceSet/Knight_Fill".
	/// </summary>
	public static BundleImage PieceFill(GameModel.Piece piece, PieceSet pieceSet)
	{
		string folder = PieceSetFolder(pieceSet);
		switch (piece.PieceType)
		{
			case GameModel.PieceType.King:
				return new BundleImage(folder + "King_Fill");
			case GameModel.PieceType.Queen:
				return new BundleImage(folder + "Queen_Fill");
			case GameModel.PieceType.Bishop:
				return new BundleImage(folder + "Bishop_Fill");
			case GameModel.PieceType.Knight:
				return new BundleImage(folder + "Knight_Fill");
			case GameModel.PieceType.Rook:
				return new BundleImage(folder + "Rook_Fill");
			case GameModel.PieceType.Pawn:
				return new BundleImage(folder + "Pawn_Fill");
			// Piece types not listed give null.
			default:
				return null;
		}
	}

	/// <summary>
	/// Mirrors PieceFill case for case with the _Outline suffix, and returns the same null for
	/// unlisted types.
	/// </summary>
	public static BundleImage PieceOutline(GameModel.Piece piece, PieceSet pieceSet)
	{
		string folder = PieceSetFolder(pieceSet);
		switch (piece.PieceType)
		{
			case GameModel.PieceType.King:
				return new BundleImage(folder + "King_Outline");
			case GameModel.PieceType.Queen:
				return new BundleImage(folder + "Queen_Outline");
			case GameModel.PieceType.Bishop:
				return new BundleImage(folder + "Bishop_Outline");
			case GameModel.PieceType.Knight:
				return new BundleImage(folder + "Knight_Outline");
			case GameModel.PieceType.Rook:
				return new BundleImage(folder + "Rook_Outline");
			case GameModel.PieceType.Pawn:
				return new BundleImage(folder + "Pawn_Outline");
			default:
				return null;
		}
	}

	/// <summary>
	/// Six square colors map to files named after the color in the resolved square set folder; e.g.
	/// Red with SquareSet.Original gives "Images/OriginalSquareSet/RedSquare". Unlisted colors give
	/// null.
	/// </summary>
	public static BundleImage Square(GameModel.SquareColor squareColor, SquareSet squareSet)
	{
		string folder = SquareSetFolder(squareSet);
		switch (squareColor)
		{
			case GameModel.SquareColor.Blue:
				return new BundleImage(folder + "BlueSquare");
			case GameModel.SquareColor.Green:
				return new BundleImage(folder + "GreenSquare");
			case GameModel.SquareColor.Orange:
				return new BundleImage(folder + "OrangeSquare");
			case GameModel.SquareColor.Purple:
				return new BundleImage(folder + "PurpleSquare");
			case GameModel.SquareColor.Red:
				return new BundleImage(folder + "RedSquare");
			case GameModel.SquareColor.Yellow:
				return new BundleImage(folder + "YellowSquare");
			default:
				return null;
		}
	}

	/// <summary>
	/// Unlike PieceSetFolder, which falls back to the default folder, this returns null for
	/// unlisted piece sets.
	/// </summary>
	public static BundleImage PieceSetSettingsIcon(PieceSet pieceSet)
	{
		switch (pieceSet)
		{
			case PieceSet.Default:
				return settingsPieceSetDefault;
			case PieceSet.Original:
				return settingsPieceSetOriginal;
			default:
				return null;
		}
	}

	/// <summary>
	/// Returns null for unlisted square sets, unlike SquareSetFolder's fallback.
	/// </summary>
	public static BundleImage SquareSetSettingsIcon(SquareSet squareSet)
	{
		switch (squareSet)
		{
			case SquareSet.Default:
				return settingsSquareSetDefault;
			case SquareSet.Original:
				return settingsSquareSetOriginal;
			default:
				return null;
		}
	}

	/// <summary>
	/// Returns null for any hint option other than Off or On.
	/// </summary>
	public static BundleImage HintOptionsIcon(HintOption hintOption)
	{
		switch (hintOption)
		{
			case HintOption.Off:
				return settingsHintsOff;
			case HintOption.On:
				return settingsHintsOn;
			default:
				return null;
		}
	}

	/// <summary>
	/// Never returns null: unlisted values fall back to the default folder, so a path under
	/// "Images/DefaultPieceSet/" is still produced.
	/// </summary>
	private static string PieceSetFolder(PieceSet pieceSet)
	{
		switch (pieceSet)
		{
			case PieceSet.Default:
				return defaultPieceSetFolder;
			case PieceSet.Original:
				return originalPieceSetFolder;
			default:
				return defaultPieceSetFolder;
		}
	}

	/// <summary>
	/// Same fallback rule as PieceSetFolder, applied to square sets.
	/// </summary>
	private static string SquareSetFolder(SquareSet squareSet)
	{
		switch (squareSet)
		{
			case SquareSet.Default:
				return defaultSquareSetFolder;
			case SquareSet.Original:
				return originalSquareSetFolder;
			default:
				return defaultSquareSetFolder;
		}
	}
}

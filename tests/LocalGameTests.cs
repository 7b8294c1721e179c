using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class LocalGameTests
{
	// files a-d green, e-h blue; black to play its first move, an Action move to any colour
	static readonly string landAndSea = string.Join("/", Enumerable.Repeat("GGGGBBBB", 8));
	const string fen = "7k/1P1p4/8/4P3/8/8/8/4K2R - bA K - 0 1";

	static string Square(string name) => $"Square ({name[1] - '1'},{name[0] - 'a'})";
	static double waitUntil;
	static string Tap(string square) { Program.Run("tap " + Player.Number(Square(square)), 0, ref waitUntil); Player.Wait(.1f); return Program.Show(); }
	static string Move(string from, string to) { Tap(from); return Tap(to); }
	// what a square shows: its colour, the piece on it and its marks
	static string At(string square, string screen = null) => Regex.Match(screen ?? Program.Show(), Regex.Escape(Square(square)) + @"\n((  .*\n)*)").Groups[1].Value;
	static IEnumerable<string> Texts(string screen, string name) => Regex.Matches(screen, name + " \"(.*)\"").Select(m => m.Groups[1].Value);

	// a new device whose data folder holds a saved local game (white 5 min + 5 sec, pattern colouring) of the position above
	static string Saved(string moves, double blackSeconds = 300)
	{
		var data = Path.Combine(Path.GetTempPath(), "colourchess-test-" + Guid.NewGuid());
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "local_game_1.dat"), "{\"id\":\"1\",\"timerSetting\":{\"time\":5,\"increment\":5},\"coloringSetting\":1,"
			+ $"\"pgn\":\"[Color \\\"{landAndSea}\\\"][FEN \\\"{fen}\\\"]\\n\\n{moves} *\",\"clockTimes\":{{\"white\":300,\"black\":{blackSeconds}}}}}");
		return data;
	}

	static string Open(string data)
	{
		Player.Start(data);
		Player.Tap("I agree");
		Player.Tap("Active matches");
		return Player.Tap("ActiveMatchCell");
	}

	[Fact]
	public void ALocalGameCreatedWithThePickersOpensOnItsColouringAndATappedPieceShowsItsTargetsAndMoves()
	{
		Player.Start();
		Player.Tap("I agree");
		Player.Tap("Create game");
		var game = Player.Do($"drag {Player.Number("<Local>")} 139 0", $"drag {Player.Number("5 min")} 139 0", $"drag {Player.Number("<PatternIcon>")} -139 0", "tap AcceptButton");
		var patterns = (Dictionary<string, string>)typeof(BoardColoringGenerator).GetField("patterns", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new BoardColoringGenerator(null, null));
		Assert.Contains(string.Join("/", "87654321".Select(rank => string.Concat("abcdefgh".Select(file => Regex.Match(At($"{file}{rank}", game), @"<(\w)\w*Square>").Groups[1].Value)))), patterns.Values);
		Assert.Equal(new[] { "05:00", "05:00" }, Texts(game, "TextMeshProUGUI"));

		var selected = Tap("e2");
		Assert.Contains("SelectedPieceIndicator", At("e2", selected));
		Assert.Equal(2, Regex.Matches(At("e3", selected) + At("e4", selected), "AllowedMoveIndicator_Fill>\n").Count);
		Assert.DoesNotContain("AllowedMoveIndicator", At("e5", selected));
		var moved = Tap("e4");
		Assert.Contains("e4", Texts(moved, "MoveText"));
		Assert.Contains("Pawn_Fill", At("e4", moved));
		Assert.DoesNotContain("Pawn_Fill", At("e2", moved));
	}

	[Fact]
	public void ASavedGameTakesEnPassantCastlesSkipsPromotesAndEndsWhenTheKingIsTakenAndIsThenDeleted()
	{
		var data = Saved("");
		Open(data);
		Move("d7", "d5");
		var reaction = Tap("e5");
		Assert.Contains("AllowedMoveIndicator_Fill>\n", At("d6", reaction));
		Assert.Matches("AllowedMoveIndicator_Fill> #", At("e6", reaction));
		var passant = Tap("d6");
		Assert.DoesNotContain("Pawn", At("d5", passant));
		Assert.Contains("exd6e.p.", Texts(passant, "MoveText"));
		var castled = Move("e1", "g1");
		Assert.Contains("King_Fill", At("g1", castled));
		Assert.Contains("Rook_Fill", At("f1", castled));
		Assert.Equal(2, Texts(Move("h8", "h7"), "MoveText").Count(text => text == "  X"));
		Tap("b7");
		Assert.Contains("QueenButton", Tap("b8"));
		Assert.Contains("Queen_Fill", At("b8", Player.Tap("QueenButton")));
		Move("h7", "h8");
		Move("b8", "h8");
		var end = Player.Do("wait 2");
		Assert.Contains("WinLoseText \"WINS\"", end);
		Assert.DoesNotContain("WinLoseSubtext", end);
		Assert.Contains("PieceFill <KingFill>\n", end);
		Assert.False(File.Exists(Path.Combine(data, "local_game_1.dat")));
		Assert.DoesNotContain("Active matches", Player.Tap("Main menu"));
	}

	[Fact]
	public void TheMoveButtonsBrowseTheMovesAndTheMoveInfoViewsFollowTheDisplayedMove()
	{
		Open(Saved("d5 exd6e.p. O-O"));
		string first = Player.Number("<BeginningButton>"), previous = Player.Number("<StepBackButton>"), next = Player.Number("<StepBackButton> (mirrored)"), last = Player.Number("<BeginningButton> (mirrored)");
		var start = Player.Do("tap " + first);
		Assert.Contains("Pawn_Fill", At("d7", start));
		Assert.Equal(new[] { "d5" }, Texts(start, "MoveText"));
		Assert.Contains("GS_LastMove_Frame2>\nMoveText \"d5\"", start);
		Assert.Equal(new[] { "exd6e.p.", "O-O", "d5" }, Texts(Player.Do("tap " + next, "tap " + next), "MoveText"));
		var back = Player.Do("tap " + previous);
		Assert.Equal(new[] { "exd6e.p.", "d5" }, Texts(back, "MoveText"));
		Assert.Contains("Pawn_Fill", At("d5", back));
		Assert.DoesNotContain("SelectedPieceIndicator", Tap("h8"));
		var end = Player.Do("tap " + last);
		Assert.Equal(new[] { "exd6e.p.", "O-O", "", "d5" }, Texts(end, "MoveText"));
		Assert.Contains("BackgroundFill <LastMoveFill> #5596C8\nBorder <GS_LastMove_Frame2>", end);
		Assert.Contains("King_Fill", At("g1", end));
		Assert.Contains("SelectedPieceIndicator", Tap("h8"));
	}

	[Fact]
	public void TheGameMenuResumesResetsGoesToTheMainMenuAndAborts()
	{
		var data = Saved("d5");
		Open(data);
		Assert.Equal(new[] { "Resume", "Reset", "Abort", "Main menu" }, Texts(Player.Tap("<MenuButton>"), "ButtonText"));
		Assert.Contains("d5", Texts(Player.Tap("Resume"), "MoveText"));
		Player.Tap("<MenuButton>");
		var reset = Player.Tap("Reset");
		Assert.Equal(32, Regex.Matches(reset, "_Fill").Count);
		Assert.Empty(Texts(reset, "MoveText").Where(text => text != ""));
		Assert.Equal(new[] { "05:00", "05:00" }, Texts(reset, "TextMeshProUGUI"));
		var saved = Directory.GetFiles(data, "local_game_*");
		Assert.DoesNotContain(Path.Combine(data, "local_game_1.dat"), saved);
		Assert.Single(saved);
		Player.Tap("<MenuButton>");
		Assert.Contains("ActiveMatchCell", Player.Tap("Main menu"));
		Player.Tap("ActiveMatchCell");
		Player.Tap("<MenuButton>");
		Assert.DoesNotContain("Active matches", Player.Tap("Abort"));
		Assert.Empty(Directory.GetFiles(data, "local_game_*"));
	}

	[Fact]
	public void AClockAtZeroEndsTheGameWithItsReasonAndTheEndPopupComesBackOnTheMenuButtonAndResets()
	{
		Open(Saved("d5 exd6e.p. O-O", 1.5));
		Thread.Sleep(2000);
		var end = Player.Do("wait 2");
		Assert.Contains("WinLoseText \"WINS\"", end);
		Assert.Contains("WinLoseSubtext \"time out\"", end);
		Assert.Contains("PieceFill <KingFill>\n", end);
		Assert.Contains("O-O", Texts(Player.Tap("Analyse"), "MoveText"));
		Assert.Contains("time out", Player.Tap("<MenuButton>"));
		Assert.Equal(new[] { "05:00", "05:00" }, Texts(Player.Tap("Reset"), "TextMeshProUGUI"));
	}

	[Fact]
	public void ALocalGameIsSavedAsItChangesAndOpensAgainAfterARestart()
	{
		var data = Saved("");
		Open(data);
		Move("d7", "d5");
		Assert.Contains(" d5 *", File.ReadAllText(Path.Combine(data, "local_game_1.dat")));
		Player.Start(data);
		Player.Tap("Active matches");
		var game = Player.Tap("ActiveMatchCell");
		Assert.Contains("Pawn_Fill", At("d5", game));
		Assert.Contains("d5", Texts(game, "MoveText"));
	}

	[Fact]
	public void ALocalGameOpenedAgainFromActiveMatchesInTheSameRunTakesMovesByTapAndDrag()
	{
		Open(Saved(""));
		Player.Tap("<MenuButton>");
		Player.Tap("Main menu");
		Player.Tap("ActiveMatchCell");
		Assert.Contains("Pawn_Fill", At("d5", Move("d7", "d5")));
		var dragged = Player.Do($"drag {Player.Number(Square("e5"))} -92.5 92.5");
		Assert.Contains("Pawn_Fill", At("d6", dragged));
		Assert.Contains("exd6e.p.", Texts(dragged, "MoveText"));
	}
}

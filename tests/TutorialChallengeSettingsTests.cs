/*
 * Plays the tutorial, the challenges and the settings through Program's console commands. It also
 * drives ChallengeProgressStore and ChallengeGameViewModel directly on fresh data folders. The
 * stores read and write under the folder named in COLOURCHESS_DATA, so a restart on the same
 * folder sees saved progress and settings. Until(done, s) steps frames in tenths of a second until
 * done holds or s real seconds pass. Until(() => false, 1) therefore just runs a real second of
 * frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using BravaNex.DotNET;
using GameModel;
using UniRx;
using UnityEngine.UI;
using Xunit;

public class TutorialChallengeSettingsTests
{
	static double waitUntil;

	// runs a command without the second that Player.Do waits, then frames until the screen shows this text (delays check the real clock)
	static string Until(string text, string command = null)
	{
		if (command != null) Program.Run(command, 0, ref waitUntil);
		Until(() => Program.Show().Contains(text));
		var shown = Program.Show();
		// When the text never appeared within 30 seconds, the failing assertion shows the screen.
		Assert.Contains(text, shown);
		return shown;
	}

	static void Until(Func<bool> done, double seconds = 30) { for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;) Player.Wait(.1f); }

	/// <summary>
	/// Squares are shown as "Square (row,column)", zero-based from rank 1 and file a. For example,
	/// "e2" gives '2' - '1' = 1 and 'e' - 'a' = 4, which is Square (1,4).
	/// </summary>
	static string Square(string name) => "tap " + Player.Number($"Square ({name[1] - '1'},{name[0] - 'a'})");
	/// <summary>
	/// The origin tap gets Player.Do's second of frames. The target tap then waits only until the
	/// expected text shows.
	/// </summary>
	static string Move(string from, string to, string shown) { Player.Do(Square(from)); return Until(shown, Square(to)); }

	[Fact]
	public void TutorialAdvancesItsHintsOnTapsAndEndsWithItsPopupBackToTheMainMenu()
	{
		Player.Start();
		Player.Tap("I agree");
		Player.Tap("Tutorial");
		Assert.Contains("In Colour Chess, pieces move the same way", Player.Do("tap StartTutorialButton"));
		Assert.Contains("MoveText \"d4\"", Player.Do("tap NextInstructionTapView", "tap NextInstructionTapView"));
		Assert.Contains("You are playing as Black.", Program.Show());
		// These taps run with no frames between them. The following Player.Do gives the screen
		// time to catch up.
		for (var i = 0; i < 23; i++) Program.Run("tap NextInstructionTapView", 0, ref waitUntil);
		Assert.Contains("Now that you know how the game works", Player.Do());
		var popup = Player.Do("tap NextInstructionTapView");
		Assert.Contains("Main menu", popup);
		// The closing popup offers Main menu and no Continue.
		Assert.DoesNotContain("Continue", popup);
		Assert.Contains("StartTutorialButton", Player.Tap("Main menu"));
	}

	[Fact]
	public void ChallengesShowTheirTitlesTakeBackAWrongMoveAnswerARightOneAndKeepTheProgress()
	{
		var data = Player.Start();
		Player.Tap("I agree");
		var tab = Player.Tap("Challenges");
		Assert.Contains("InfoText \"#0001\"", tab);
		Assert.Contains("InfoText \"White\"", tab);
		Assert.Contains("InfoText \"#1001\"", tab);
		Assert.Contains("Make a move to a colour they can't move to", Player.Tap("#0001"));
		Move("e2", "e3", "Wrong move!");
		// The wrong move is taken back: once the hint returns, e3 is gone from the move list.
		Assert.DoesNotContain("MoveText \"e3\"", Until("Make a move to a colour"));
		Move("e2", "e4", "\"Challenge completed\"");
		Until("Next challenge");
		Player.Wait(1);
		Assert.Contains("Trap their King by forcing it to move next to your King", Player.Tap("Next challenge"));
		Assert.Contains("[1] NextInstructionTapView", Move("b5", "c6", "MoveText \"Kc6\""));
		Until("MoveText \"Kd5\"");
		Until("Next challenge");
		Player.Start(data);
		// #0003 shown after the restart means both solved challenges were saved.
		Assert.Contains("InfoText \"#0003\"", Player.Tap("Challenges"));
	}

	[Fact]
	public void SettingsPickedByDraggingAreKeptAndUsedByTheNextBoardWhoseHintsBlink()
	{
		var data = Player.Start();
		Player.Tap("I agree");
		Player.Tap("Settings");
		Player.Do("drag 1 0 400");
		Player.Do($"drag {Player.Number("OriginalPieces")} 139 0", $"drag {Player.Number("OriginalTiles")} -139 0", $"drag {Player.Number("HelpOff")} 139 0");
		// A real second of frames passes before the restart on the same folder.
		Until(() => false, 1);
		Player.Start(data);
		Player.Tap("Settings");
		var settings = Player.Do("drag 1 0 400");
		Assert.Contains("Image <OriginalPieces>\n", settings);
		// The tiles drag ends with NewTiles selected, while the pieces and help choices keep their
		// dragged values.
		Assert.Contains("Image <NewTiles>\n", settings);
		Assert.Contains("Image <HelpOff>\n", settings);
		Player.Do($"drag {Player.Number("HelpOff")} -139 0", "drag 1 0 -400");
		Player.Tap("Challenges");
		Assert.Contains("Image <Background_White>", Player.Tap("#0001"));
		// both square sets name their sprites alike: the board's red squares are the new set's sprite
		var red = UnityEngine.Resources.Load<UnityEngine.Sprite>(BundleImage.Square(SquareColor.Red, SquareSet.Default).path);
		// The test expects 11 images using that red sprite on the board of #0001.
		Assert.Equal(11, UnityEngine.Object.FindObjectsOfType<Image>().Count(image => image.sprite == red));
		Player.Wait(15);
		// After fifteen seconds of frames the hint squares show as faded.
		Until("Square> (faded)");
	}

	/// <summary>
	/// Shows no ads, so the challenge view model runs without any.
	/// </summary>
	class NoAds : IAdDisplayer { public void DisplayAdIfNeeded(AdLocation adLocation) { } }

	static ChallengeProgressStore Store(string data)
	{
		Environment.SetEnvironmentVariable("COLOURCHESS_DATA", data);
		// The store writes with a BinaryFormatter serializer and picks with an unseeded Random.
		var store = new ChallengeProgressStore(new FileManager(), new FileSystem(), new Serializer(new BinaryFormatter(), new FileManager()), new System.Random());
		store.Load();
		return store;
	}

	/// <summary>
	/// Only the factory's challenge-creating method is used, so every other dependency is left
	/// null.
	/// </summary>
	static readonly Func<string, PlayerColor, MMTuple<Game, List<MoveTextEntry>>> challenges = new GameFactory(null, null, null, null, new GameFormatter()).CreateChallengeGameAndPGNMoves;

	static string NewFolder() => Path.Combine(Path.GetTempPath(), "colourchess-test-" + Guid.NewGuid());

	[Fact]
	public void AChallengeTheComputerOpensTakesBackAWrongReplyUnansweredAndCountsTheRightOnesAsSolved()
	{
		var store = Store(NewFolder());
		store.PrepareNextChallenge(Difficulty.Easy);
		var game = new ChallengeGameViewModel(Difficulty.Easy, store, new NoAds(), challenges);
		var solved = new List<bool>();
		game.popupMenu.Subscribe(solved.Add);
		string Moves() => string.Join(" ", game.gameController.GetMoves().Select(move => move.CreatePGNMove()));
		void Move(string from, string to)
		{
			// Each square is selected through the board view model's squareSelected subject as
			// IndexPath(rank index, file index), origin first.
			foreach (var square in new[] { from, to }) ((BoardViewModel)game.boardViewModel).squareSelected.OnNext(new IndexPath(square[1] - '1', square[0] - 'a'));
		}
		// The view model plays the challenge's first move, gxf5, on its own, and the wait covers
		// that.
		Until(() => Moves() != "");
		Assert.Equal("gxf5", Moves());
		Move("e6", "f5");
		Move("a7", "a6");
		// a7-a6 is judged wrong. After a second it is gone, and gxf5 exf5 remains.
		Assert.False(game.isLastMoveCorrect.Value);
		Until(() => false, 1);
		Assert.Equal("gxf5 exf5", Moves());
		Move("e8", "e1");
		Until(() => solved.Any());
		Assert.Equal("gxf5 exf5 RxKe1", Moves());
		// Capturing the king solves the challenge: popupMenu emits true once, and the store moves
		// Easy on to #1003.
		Assert.Equal(new[] { true }, solved);
		Assert.Equal("#1003", store.CurrentChallengeWithDifficulty(Difficulty.Easy).title);
	}

	[Fact]
	public void SolvingADifficultysLastChallengeStartsItOverAndMovesTheOpenChallengeOnToTheNextDifficulty()
	{
		var store = Store(NewFolder());
		var game = new ChallengeGameViewModel(Difficulty.VeryEasy, store, new NoAds(), challenges);
		var recommended = new List<Difficulty>();
		store.recommendNextDifficulty.Subscribe(recommended.Add);
		// The Select is lazy, so it runs when string.Join enumerates. Each step reads the current
		// title and then advances.
		var titles = Enumerable.Range(0, 6).Select(_ =>
		{
			var title = store.CurrentChallengeWithDifficulty(Difficulty.VeryEasy).title;
			store.PrepareNextChallenge(Difficulty.VeryEasy);
			return title;
		});
		Assert.Equal("#0001 #0002 #0003 #0004 #0005 #0006", string.Join(" ", titles));
		// After six advances the VeryEasy list wraps back to #0001.
		Assert.Equal("#0001", store.CurrentChallengeWithDifficulty(Difficulty.VeryEasy).title);
		game.PrepareChallenge();
		// The test expects the second bundled challenge's description after PrepareChallenge.
		Assert.Equal(BundleChallenge.allChallenges[1].description, game.description);
		for (var i = 0; i < 6; i++) store.PrepareNextChallenge(Difficulty.Advanced);
		// Six Advanced advances make the store recommend Easy exactly once.
		Assert.Equal(new[] { Difficulty.Easy }, recommended);
	}

	[Fact]
	public void LoadingFillsInTheDifficultiesAnOlderProgressLacksAndRefusesAnUnreadableOne()
	{
		var data = NewFolder();
		Store(data);
		var path = new FileSystem().challengeProgressPath;
		// Saves a progress that holds a single index, 25, in place of the file the first load
		// wrote.
		new Serializer(new BinaryFormatter(), new FileManager()).Save(new ChallengeProgress { currentChallengeIndexes = { 25 } }, path);
		var store = Store(data);
		Assert.Equal("#0003", store.CurrentChallengeWithDifficulty(Difficulty.VeryEasy).title);
		// Loading this progress gives VeryEasy #0003, and Advanced gets its first challenge,
		// #3001.
		Assert.Equal("#3001", store.CurrentChallengeWithDifficulty(Difficulty.Advanced).title);
		System.IO.File.WriteAllText(path, "not a progress");
		// A file that can't be read back as a progress makes loading throw.
		Assert.Throws<ChallengeProgressStoreException.CouldNotLoadExistingChallengeProgressFile>(() => Store(data));
	}
}

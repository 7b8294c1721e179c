/*
 * Checks the game model directly. Games are parsed with a seeded GameParser and wrapped in a
 * GameController by Controller. Moves are built from square names by Rules.CreateMove against the
 * controller's current board state, then played. The helpers turn played moves and square sets
 * into space-joined strings, so assertions compare plain text. Names sorts squares by name, so the
 * order in which Rules returns them never matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameModel;
using UniRx;
using Xunit;

public class ModelTests
{
	static readonly Rules rules = new Rules();
	/// <summary>
	/// The generator's Random is seeded with 1, so any colouring it makes is the same on every run.
	/// </summary>
	static readonly GameParser parser = new GameParser(new BoardColoringGenerator(new Random(1), new BoardColoringParser()));
	// files a-d green, e-h blue
	const string landAndSea = "[Color \"GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB\"]";
	/// <summary>
	/// The move text holds "skipped" entries and ends with the result token. The first test checks
	/// that a controller replaying the moves writes the same text back.
	/// </summary>
	const string tutorial = "[Color \"YBBGOYYO/PRBRRGGP/OOPPGGPB/YRRBOYYR/POOGPRPO/BBYYRGBY/GORBRGRO/BPGYYPGB\"][Result \"1-0\"]\n\n d4 Nf6 c6 e4 f3 e6 Bb4 e5 Kf2 skipped Nd5 a3 skipped 1-0";

	/// <summary>
	/// Builds a controller for a parsed game. White is the local colour, and the clock is Fischer
	/// with five minutes and a five-second increment. The game's moveTextList is passed in, so
	/// clearing that list first gives a controller at the setup position with no moves.
	/// </summary>
	static GameController Controller(PGNGame game) => new GameController(new AutoIncrementIdProvider(), rules, new ClockTimesCalculator(rules),
		game.boardSetup, game.moveTextList, new GameResultWithReason(game.result), PlayerColor.White,
		new Clock(ClockType.Fischer, PlayerColor.White, TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(5)));

	/// <summary>
	/// Prefixes the landAndSea colouring and adds the FEN tag. It ends the move text with "*", so
	/// the default empty moves string gives a game with nothing played.
	/// </summary>
	static GameController Game(string fen, string moves = "") => Controller(parser.ParseGame(landAndSea + "[FEN \"" + fen + "\"]\n " + moves + " *"));

	/// <summary>
	/// The file is one-based and the rank is read as a single digit: "e4" gives File value 5 ('e' -
	/// 'a' + 1) and rank 4.
	/// </summary>
	static Square Sq(string name) => new Square((File)(name[0] - 'a' + 1), name[1] - '0');

	/// <summary>
	/// Only origin and target are set, with no promotion piece. Rules works out the kind of move
	/// (castling, en passant) from the board state.
	/// </summary>
	static IMove Move(GameController game, string from, string to) => rules.CreateMove(new MoveData { originSquare = Sq(from), targetSquare = Sq(to) }, game.boardState);

	static void Play(GameController game, string from, string to) => game.PlayMove(Move(game, from, to));

	/// <summary>
	/// Controller-inserted skips appear here as "skipped", since every move in GetMoves is written.
	/// </summary>
	static string Text(GameController game) => string.Join(" ", game.GetMoves().Select(move => move.CreatePGNMove()));

	static string Names(IEnumerable<Square> squares) => string.Join(" ", squares.Select(square => square.ToString()).OrderBy(name => name));

	static string Available(GameController game, string from) => Names(rules.AvailableSquaresForPieceAt(Sq(from), game.boardState));

	[Fact]
	public void TutorialAndChallengesPlayThroughWithLegalMovesAndWriteBackTheirMoves()
	{
		// Every bundled challenge and the tutorial go through the same checks.
		foreach (var pgn in BundleChallenge.allChallenges.Select(challenge => challenge.pgn).Append(tutorial))
		{
			var game = parser.ParseGame(pgn);
			// The entries are copied to a list before moveTextList is cleared below, because the
			// replay loop reads them afterwards.
			var entries = game.singleMoveTextEntries.Cast<SingleMoveEntry>().ToList();
			// Only a prefix is required: the parsed entries' text must begin the controller's
			// text.
			Assert.StartsWith(string.Join(" ", entries), Text(Controller(game)));
			// With the move text cleared, the next controller starts at the setup, so each entry
			// can be replayed and checked by hand.
			game.moveTextList.Clear();
			var controller = Controller(game);
			// Only entries whose move is not Empty are replayed.
			foreach (var entry in entries.Where(entry => entry.move.Type != MoveType.Empty))
			{
				// the skipped moves before it were played by the controller, as no legal move was left
				Assert.Same(entry, entries[controller.GetMoves().Count]);
				var state = controller.boardState;
				var target = rules.CreateMove(entry.move, state).TargetSquare();
				// The parsed move must be legal from some square holding a movable piece. Its
				// target must be among that square's available squares, and the move rebuilt from
				// that square (with the entry's promotion piece) must write the entry's exact
				// text. Comparing text also checks origin disambiguation and capture marks.
				Assert.Contains(rules.SquaresWithMovablePiece(state), square => rules.AvailableSquaresForPieceAt(square, state).Contains(target)
					&& rules.CreateMove(new MoveData { originSquare = square, targetSquare = target, promotedPiece = entry.move.PromotedPiece }, state)
						.CreatePGNMove().ToString() == entry.ToString());
				// Playing the entry advances the state that the next iteration checks.
				controller.PlayMove(entry.move);
			}
		}
	}

	[Fact]
	public void FormattedGamesAndNewSetupsParseBack()
	{
		var formatter = new GameFormatter();
		// The challenge is picked by its title.
		var challenge = parser.ParseGame(BundleChallenge.allChallenges.First(c => c.title == "#2005").pgn);
		// The controller's replay of the challenge is built back into a PGN and formatted, so the
		// text comes from the controller's state, not from the bundled string.
		var text = formatter.FormatGame(Controller(challenge).GetProgress().BuildPGN());
		var game = parser.ParseGame(text);
		// Formatting the parsed text again must reproduce the text exactly.
		Assert.Equal(text, formatter.FormatGame(game));
		Assert.Equal("Nc6 Bg4 Nc3 Be2 *", string.Join(" ", game.moveTextList));
		var setup = game.boardSetup;
		// The parsed setup must keep Black to play in its reaction, with h4 as the last target
		// square.
		Assert.Equal((PlayerColor.Black, TurnPhase.Reaction, Sq("h4")), (setup.CurrentPlayer, setup.turnPhase, setup.lastTargetSquare));
		Assert.Equal(PlayerColor.White, setup.enPassantSquares[Sq("f3")]);
		Assert.True(setup.castlingRights.CanCastle(PlayerColor.Black, CastlingType.Queenside));
		Assert.Equal(SquareColor.Orange, setup.ColorOfSquare(Sq("h8")));

		var generator = new BoardSetupGenerator(new FENParser(), new BoardColoringGenerator(new Random(2), new BoardColoringParser()));
		// For both colouring settings, a generated setup that is formatted with its state and
		// parsed back must keep 32 pieces and six distinct square colours.
		foreach (var coloring in new[] { ColoringSetting.Random, ColoringSetting.Pattern })
		{
			var newGame = parser.ParseGame(formatter.FormatGameWithState(generator.GenerateSetupForSettings(coloring)));
			Assert.Equal(32, newGame.boardSetup.AllSquares().Count(square => !newGame.boardSetup.IsSquareEmpty(square)));
			Assert.Equal(6, newGame.boardSetup.AllSquares().Select(newGame.boardSetup.ColorOfSquare).Distinct().Count());
		}
	}

	[Fact]
	public void ReactionCopiesTheLastColourActionTakesAnotherAndTheLastMovedPieceStays()
	{
		var game = Game(FormatterStrings.defaultSetup, "e4");
		// The test expects Black's reaction after e4 to let the g8 knight reach only f6 or h6. The
		// b8 knight's a6 and c6 are reachable but illegal.
		Assert.Equal("f6 h6", Available(game, "g8"));
		Assert.Equal("a6 c6", Names(rules.IllegalReachableSquares(Sq("b8"), game.boardState)));
		// After the reaction it is Black's action. The knight just moved to f6 can't move, and
		// b8's a6 and c6 become available.
		Play(game, "g8", "f6");
		Assert.DoesNotContain(Sq("f6"), rules.SquaresWithMovablePiece(game.boardState));
		Assert.Equal("a6 c6", Available(game, "b8"));
	}

	[Fact]
	public void CastlingOnBothSidesAndItsRightsLostByKingAndRookMoves()
	{
		var game = Game("r3k2r/8/8/8/8/8/8/R3K2R e8 wR KQkq - 0 1");
		// The king's list includes g1 for castling kingside, but not c1.
		Assert.Equal("e2 f1 f2 g1", Available(game, "e1"));
		Play(game, "e1", "g1");
		// Castling kingside puts the rook on f1, and afterwards only a1 is left movable.
		Assert.Equal(Piece.From(PieceType.Rook, PlayerColor.White), game.boardState[Sq("f1")]);
		Assert.Equal("a1", Names(rules.SquaresWithMovablePiece(game.boardState)));
		// Castling kingside also takes away White's queenside right.
		Assert.False(game.boardState.castlingRights.CanCastle(PlayerColor.White, CastlingType.Queenside));
		Play(game, "a1", "a2");
		Play(game, "a8", "a7");
		// Moving the a8 rook takes only Black's queenside right. Kingside castling with e8-g8
		// still works next.
		Assert.False(game.boardState.castlingRights.CanCastle(PlayerColor.Black, CastlingType.Queenside));
		Play(game, "e8", "g8");
		Assert.Equal("O-O Ra2 Ra7 O-O", Text(game));

		// O-O-O read from the move text puts White's rook on d1.
		var queenside = Game("r3k2r/8/8/8/8/8/8/R3K2R a8 wR KQkq - 0 1", "O-O-O");
		Assert.Equal(Piece.From(PieceType.Rook, PlayerColor.White), queenside.boardState[Sq("d1")]);
		Assert.Equal("O-O-O", Text(queenside));
	}

	[Fact]
	public void DoublePawnMoveMakesAnEnPassantSquareThatExpires()
	{
		const string fen = "4k3/3p4/8/4P3/8/8/8/4K3 - bA - - 0 1";
		var game = Game(fen, "d5");
		// The double step records d6, mapped to the colour that made it.
		Assert.Equal(PlayerColor.Black, game.boardState.enPassantSquares[Sq("d6")]);
		Assert.Equal("d6", Available(game, "e5"));
		// Capturing en passant removes the pawn on d5, and the move is written with "e.p." after
		// the target.
		Play(game, "e5", "d6");
		Assert.Null(game.boardState[Sq("d5")]);
		Assert.Equal("d5 exd6e.p.", Text(game));

		var expiring = Game(fen, "d5 Kd1 e6");
		// d6 is still open after Kd1 and e6, and it is cleared once Black moves again with Kf8.
		Assert.True(expiring.boardState.enPassantSquares.ContainsKey(Sq("d6")));
		Play(expiring, "e8", "f8");
		Assert.Empty(expiring.boardState.enPassantSquares);
	}

	[Fact]
	public void CapturingTheKingWinsAndAPlayerWithoutLegalMoveSkips()
	{
		var capture = Game("4k3/8/8/8/8/8/8/4R1K1 - wA - - 0 1");
		Play(capture, "e1", "e8");
		// Capturing the king decides the game for White, written RxKe8.
		Assert.Equal(GameResult.White, rules.Result(capture.boardState));
		Assert.Equal("RxKe8", Text(capture));
		for (int ending = 0; ending < 2; ending++) // the clock stops each time the game ends, also once its end was taken back
		{
			// The clock is started before each SetResult, so the assertion shows that SetResult
			// stopped it. UndoMove takes back the capture, so the next pass ends the game anew.
			capture.clock.Start();
			capture.SetResult(new GameResultWithReason(GameResult.White, EndGameType.Normal));
			Assert.False(capture.clock.isRunning);
			capture.UndoMove();
		}

		var stuck = Game("7k/8/8/8/8/8/8/K7 - wA - - 0 1");
		Play(stuck, "a1", "b1");
		// After Kb1, Black has no legal reaction, so the controller adds the skip itself. Black is
		// then in its action phase.
		Assert.Equal("Kb1 skipped", Text(stuck));
		Assert.Equal(new TurnInfo(PlayerColor.Black, TurnPhase.Action), new TurnInfo(stuck.boardState.CurrentPlayer, stuck.boardState.turnPhase));
	}

	[Fact]
	public void MoveTextNamesTheOriginWhenTwoPiecesReachTheTarget()
	{
		var game = Game("4k3/8/8/R7/8/8/8/RN2KN2 - wA - - 0 1");
		// The b1 and f1 knights both reach d2 and differ in file, so the file is written. The a1
		// and a5 rooks share a file, so the rank is written instead.
		Assert.Equal("Nbd2", Move(game, "b1", "d2").CreatePGNMove().ToString());
		Assert.Equal("R1a3", Move(game, "a1", "a3").CreatePGNMove().ToString());
		var parsed = new MoveParser().ParseMove(new StringParserController("Nfd2 "));
		// The file letter in "Nfd2" makes Rules pick the knight on f1.
		Assert.Equal(Sq("f1"), ((SimpleMove)rules.CreateMove(parsed, game.boardState)).originSquare);
	}

	[Fact]
	public void MoveGeneratorSelectsReselectsClearsAndPromotes()
	{
		var game = Game("4k3/P7/8/8/8/8/8/4K3 - wA - - 0 1");
		var generator = new MoveGenerator(rules, MoveGenerator.DefaultInitialState);
		var state = new MoveGenerationState();
		// The first subscription keeps the latest generator state and the second plays every
		// generated move on the controller. Both must be in place before the taps.
		generator.GetMoveGeneratorStateObservable().Subscribe(newState => state = newState);
		generator.GetMoveGeneratedObservable().Subscribe(move => game.PlayMove(move));
		Action<string> tap = name => generator.MoveToNextState(Sq(name), game.boardState);
		tap("e1");
		// A tap on another own piece reselects, so a7 becomes the origin and a target is awaited.
		tap("a7");
		Assert.Equal((MoveGenerationPhase.NeedsTarget, Sq("a7")), (state.phase, state.moveData.originSquare));
		// A tap on a square the selected piece can't reach clears the selection.
		tap("h5");
		Assert.Equal(MoveGenerationPhase.Empty, generator.GetPhase());
		tap("a7");
		tap("a8");
		// A pawn reaching the last rank stops at NeedsPromotionPiece. Supplying Queen finishes the
		// move and plays it.
		Assert.Equal(MoveGenerationPhase.NeedsPromotionPiece, generator.GetPhase());
		generator.MoveToNextState(PieceType.Queen, game.boardState);
		Assert.Equal(Piece.WhiteQueen, game.boardState[Sq("a8")]);
		Assert.Equal("a8=Q", Text(game));
	}

	[Fact]
	public void ClocksAndRemainingTimesForFischerAndCorrespondence()
	{
		var fischer = new Clock(ClockType.Fischer, PlayerColor.White, TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(5));
		fischer.Start();
		fischer.NextPlayer(shouldIncrement: true);
		// Starting from 300 s, the increment gives 305 s less the moment that passed, hence the
		// range check.
		Assert.InRange(fischer.WhiteTimeRemaining.TotalSeconds, 304.5, 305);
		Assert.Equal(PlayerColor.Black, fischer.currentPlayer);
		var correspondence = new Clock(ClockType.Correspondence, PlayerColor.White, TimeSpan.FromMinutes(10), TimeSpan.Zero);
		correspondence.SetTimes(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(20));
		// The test expects SetTimes to leave Black's ten minutes unchanged, and a correspondence
		// NextPlayer to add nothing to White.
		Assert.Equal(TimeSpan.FromMinutes(10), correspondence.BlackTimeRemaining);
		correspondence.Start();
		correspondence.NextPlayer(shouldIncrement: true);
		Assert.Equal(TimeSpan.FromMinutes(10), correspondence.WhiteTimeRemaining);

		var calculator = new ClockTimesCalculator(rules);
		var setup = new FENParser().GetBoardSetup(FormatterStrings.defaultSetup);
		// For the default setup, the clock first runs at move index 3.
		Assert.Equal(3, calculator.IndexOfFirstMoveWithRunningClock(setup));
		var times = calculator.RemainingTime(fischer, 0, new List<double> { 10, 20, 30, 40, 50 }, 60, setup);
		// Expected from 300 s each: White 285 and Black 290. The correspondence clock with four
		// times gives 570 and 600 from 600.
		Assert.Equal((285.0, 290.0), (times.white, times.black));
		times = calculator.RemainingTime(correspondence, 0, new List<double> { 10, 20, 30, 40 }, 60, setup);
		Assert.Equal((570.0, 600.0), (times.white, times.black));
	}
}

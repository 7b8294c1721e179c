/*
 * Keeps a game's position in two synchronized views and drives its clock from that position.
 * boardState holds the piece on each square. piecePlacement holds piece entities with ids. Moves
 * are IMove objects that call back into the controller's primitives in Perform, then advance the
 * turn through Update. The private PlayMove records each move, runs those two steps, signals
 * boardStateChanged, and may chain EmptyMove passes. Undo rebuilds both views from the setup and
 * replays the kept moves. The game result is a reactive property; once it is no longer Open, the
 * clock is paused.
 */
using GameModel;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using BravaNex.DotNET;

public class GameController : IGameController
{
	/// <summary>
	/// Reassigned on undo, so it cannot be readonly; every primitive below updates it together with
	/// boardState.
	/// </summary>
	private PiecePlacement piecePlacement = new PiecePlacement();
	private readonly AutoIncrementIdProvider idProvider;
	/// <summary>
	/// Entities as they stand after the setup and before any move; undo restarts from a copy of it.
	/// </summary>
	private readonly PiecePlacement initialPiecePlacement;
	/// <summary>
	/// GetMoves hands out this list itself, so callers that change it also change what undo replays
	/// and what GetProgress reports.
	/// </summary>
	private readonly List<IMove> moves;
	private readonly Subject<Unit> boardStateChanged = new Subject<Unit>();
	/// <summary>
	/// As a ReactiveProperty it gives a new subscriber the current value at once, which
	/// StopClockWhenGameCompletes relies on.
	/// </summary>
	private ReactiveProperty<GameResultWithReason> gameResultWithReason = new ReactiveProperty<GameResultWithReason>();
	private readonly Rules rules;
	private readonly ClockTimesCalculator clockTimesCalculator;
	private readonly IObservable<Unit> clockTick;
	private readonly PlayerColor player;

	public GameController(AutoIncrementIdProvider idProvider,
						  Rules rules,
						  ClockTimesCalculator clockTimesCalculator,
						  BoardState boardSetup,
						  MoveTextEntryList pgnMoves,
						  GameResultWithReason gameResultWithReason,
						  PlayerColor player,
						  Clock clock)
	{
		this.disposables = new CompositeDisposable();
		this.idProvider = idProvider;
		this.rules = rules;
		this.clockTimesCalculator = clockTimesCalculator;
		this.moves = new List<IMove>();
		// The passed setup becomes two objects: boardSetup stays the starting position for undo,
		// TurnInfoForMove and GetProgress, while boardState is the one moves change.
		this.boardSetup = new BoardState(boardSetup);
		this.boardState = new BoardState(boardSetup);
		this.gameResultWithReason.Value = gameResultWithReason;
		this.player = player;
		this.clock = clock;

		// Fires at once and then every 100 ms; Share lets getClockTick, clockTime and
		// playerWithExpiredTime use one timer instead of one each.
		clockTick = Observable.Timer(TimeSpan.Zero, TimeSpan.FromMilliseconds(100))
			.AsUnitObservable().Share();

		// Must run before the snapshot so it holds the setup's entities, and before replay so
		// moves find their pieces.
		GeneratePiecePlacement();
		initialPiecePlacement = piecePlacement.Copy();
		// No EmptyMove is added during replay; only the final position is checked just below, and
		// a pass played there can chain further passes through PlayMove.
		PlayPGNMoves(pgnMoves, addEmptyMoveWhenNeeded: false);
		if (gameResultWithReason.result == GameResult.Open && !rules.LegalMoveExists(boardState))
		{
			PlayMove(new EmptyMove(), addEmptyMoveWhenNeeded: true);
		}

		// Subscribed after replay, so a game loaded with a finished result pauses the clock
		// immediately.
		StopClockWhenGameCompletes();
	}

	public CompositeDisposable disposables { get; private set; }
	public BoardState boardSetup { get; private set; }
	public BoardState boardState { get; private set; }
	public PlayerColor playerColor { get { return player; } }

	public HashSet<PieceEntity> GetAllPieces() { return piecePlacement.GetAllPieces(); }

	public PiecePlacement GetPiecePlacement()
	{
		return piecePlacement.Copy();
	}

	public PiecePlacement GetInitialPiecePlacement() { return initialPiecePlacement.Copy(); }

	public List<IMove> GetMoves() { return moves; }

	public IObservable<Unit> GetBoardStateChangedObservable() { return boardStateChanged; }

	public IObservable<GameResultWithReason> gameResultUpdated
	{
		get { return gameResultWithReason; }
	}

	public IObservable<Unit> getClockTick
	{
		get { return clockTick; }
	}

	public IObservable<Unit> activePlayerChanged
	{
		// Only board changes that leave the turn in the Reaction phase count as a change of active
		// player.
		get { return boardStateChanged.Where(_ => boardState.turnPhase == TurnPhase.Reaction)
				.AsUnitObservable(); }
	}

	public void PlayMove(IMove move)
	{
		PlayMove(move, addEmptyMoveWhenNeeded: true);
	}

	public void PlayMove(PGNMove pgnMove)
	{
		PlayMove(rules.CreateMove(pgnMove, boardState));
	}

	public void PlayPGNMoves(List<MoveTextEntry> pgnMoves, bool addEmptyMoveWhenNeeded)
	{
		// Non-move entries are skipped. The LINQ chain is lazy, so each PGN move is turned into a
		// move against boardState only after the previous one has been played.
		pgnMoves
			.Where(entry => entry is SingleMoveEntry)
			.Select(entry => ((SingleMoveEntry)entry).move)
			.Select(pgnMove => rules.CreateMove(pgnMove, boardState))
			.ForEach(move => PlayMove(move, addEmptyMoveWhenNeeded));
	}

	public void UndoMove()
	{
		boardState = new BoardState(boardSetup);
		piecePlacement = initialPiecePlacement.Copy();
		gameResultWithReason.Value = new GameResultWithReason(GameResult.Open);

		// Drops the last non-empty move and any EmptyMoves after it. For [A, B, Empty], the index
		// is 1, so only A is replayed. With no non-empty move, FindLastIndex gives -1, Max makes
		// it 0, and nothing is replayed.
		int lastMoveToApply = Mathf.Max(moves.FindLastIndex(move => !(move is EmptyMove)), 0);
		var movesToApply = Enumerable.Range(0, lastMoveToApply)
			.Select(index => moves[index]).ToList();
		moves.Clear();
		movesToApply.ForEach(move => PlayMove(move, addEmptyMoveWhenNeeded: false));
		// Sent even when nothing was replayed, since PlayMove is then never called to send it.
		boardStateChanged.OnNext(Unit.Default);
	}

	public GameProgress GetProgress()
	{
		var clockTimes = new ClockTimesPair(clock.WhiteTimeRemaining.TotalSeconds,
			clock.BlackTimeRemaining.TotalSeconds);
		return new GameProgress(boardSetup, moves, gameResultWithReason.Value, clockTimes);
	}

	public void Update(Square lastTargetSquare, Square secondaryLastTargetSquare)
	{
		boardState.lastTargetSquare = lastTargetSquare;
		boardState.secondaryLastTargetSquare = secondaryLastTargetSquare;

		// Runs after every move's Perform, via its Update, to store the target squares and advance
		// player and phase.
		var turnInfo = rules.NextTurnInfo(boardState.CurrentPlayer, boardState.turnPhase);

		boardState.turnPhase = turnInfo.phase;
		boardState.CurrentPlayer = turnInfo.currentPlayer;

		// enpassant squares should expire after one turn of the player
		// they apply to
		if (boardState.turnPhase == TurnPhase.Action)
		{
			RemoveEnpassantSquaresForPlayer(boardState.CurrentPlayer);
		}
	}

	public void SetResult(GameResultWithReason gameResultWithReason)
	{
		this.gameResultWithReason.Value = gameResultWithReason;
	}

	public bool IsPlayersTurn()
	{
		return player == boardState.CurrentPlayer;
	}

	public TurnInfo TurnInfoForMove(int moveIndex)
	{
		// Derived from the setup's player and phase, not from the current position.
		return rules.TurnInfoForMove(moveIndex, boardSetup.CurrentPlayer, boardSetup.turnPhase);
	}

	public void MovePiece(Square from, Square to)
	{
		// The entity is read before moving because placement lookups go by square.
		var pieceEntity = piecePlacement.PieceAtSquare(from);
		piecePlacement.MovePiece(from, to);
		boardState[from] = null;
		boardState[to] = pieceEntity.piece;
	}

	public void CapturePieceAtSquare(Square square)
	{
		var piece = boardState[square];
		// Expects a piece on the square; TryCapturePieceAtSquare is the guarded entry point.
		if (piece.PieceType == PieceType.Pawn)
		{
			// Capturing a pawn also withdraws the en passant square its double step created, if
			// that square is still open.
			var enPassantSquare = rules.EnPassantSquareCreatedByPawnAt(square, boardState);
			if (boardState.enPassantSquares.ContainsKey(enPassantSquare))
			{
				RemoveSquareFromEnPassantSquares(enPassantSquare);
			}
		}

		RemovePieceFromPlayAtSquare(square);
	}

	public void TryCapturePieceAtSquare(Square square)
	{
		if (!boardState.IsSquareEmpty(square))
		{
			CapturePieceAtSquare(square);
		}
	}

	public void PromotePiece(Square square, PieceType promoteToPieceType)
	{
		piecePlacement.PromotePieceAt(square, promoteToPieceType);
		var pieceEntity = piecePlacement.PieceAtSquare(square);
		boardState[square] = pieceEntity.piece;
	}

	public void AddSquareToEnPassantSquares(Square square)
	{
		boardState.AddEnPassantSquare(square);
	}

	public void RemoveSquareFromEnPassantSquares(Square square)
	{
		boardState.RemoveEnPassantSquare(square);
	}

	public void UpdateCastlingRights(Square originSquare)
	{
		// Reads the piece still on the origin square, so this must run before MovePiece. A king
		// loses both of its color's rights, a rook only the right tied to its square, and other
		// pieces change nothing.
		var piece = boardState[originSquare];
		if (piece.PieceType == PieceType.King)
		{
			boardState.castlingRights.RemoveFor(piece.Color);
		}
		else if (piece.PieceType == PieceType.Rook)
		{
			boardState.castlingRights.Remove(piece.Color, originSquare);
		}
	}

	public void ReturnPieceToPlayAt(Square square, Piece piece)
	{
		piecePlacement.ReturnPieceToPlayAt(square, piece);
		boardState[square] = piece;
	}

    private void GeneratePiecePlacement()
	{
		// Each occupied setup square gets a new entity with a fresh id, placed on that square in
		// both views.
		boardSetup.AllSquares()
			.Where(square => !boardSetup.IsSquareEmpty(square))
			.ForEach(square =>
			{
				var piece = boardSetup[square];
				var pieceEntity = CreateNewPieceEntity(piece);
				AddPieceToPlay(pieceEntity, square);
			});
	}

	private void RemovePieceFromPlayAtSquare(Square square)
	{
		var pieceEntity = piecePlacement.PieceAtSquare(square);
		piecePlacement.RemovePieceFromPlay(pieceEntity);
		boardState[square] = null;
	}

	private void AddPieceToPlay(PieceEntity pieceEntity, Square square)
	{
		piecePlacement.AddPieceToPlay(pieceEntity, square);
		boardState[square] = pieceEntity.piece;
	}

	private PieceEntity CreateNewPieceEntity(Piece piece)
	{
		var pieceEntity = new PieceEntity(idProvider.NewId(), piece);
		piecePlacement.AddPieceEntity(pieceEntity);
		return pieceEntity;
	}

	private void RemoveEnpassantSquaresForPlayer(PlayerColor playerColor)
	{
		boardState.RemoveEnPassantSquaresOfPlayer(playerColor);
	}

	private void PlayMove(IMove move, bool addEmptyMoveWhenNeeded)
	{
		// Order matters: record, change the pieces, advance the turn, then notify, so observers
		// see the finished turn.
		moves.Add(move);
		move.Perform(this);
		move.Update(this);
		boardStateChanged.OnNext(Unit.Default);

		// Replays and finished games never get automatic passes.
		if (!addEmptyMoveWhenNeeded || rules.Result(boardState) != GameResult.Open)
		{
			return;
		}

		// If the side to move cannot act, a pass is played; its own call repeats this check, so
		// passes chain until a legal move exists or the result leaves Open.
		if (rules.UnableToPlayActionMove(move, boardState) ||
			!rules.LegalMoveExists(boardState))
		{
			PlayMove(new EmptyMove(), addEmptyMoveWhenNeeded: true);
		}
	}

	#region Clock

	public IObservable<Tuple<TimeSpan, TimeSpan>> clockTime
	{
		get
		{
			return clockTick
				.Select(_ =>
				{
					// Ordered as this player's time, then the opponent's, sampled on each 100 ms
					// tick.
					var time = player == PlayerColor.White ?
						clock.WhiteTimeRemaining : clock.BlackTimeRemaining;
					var opponentTime = player == PlayerColor.White ?
						clock.BlackTimeRemaining : clock.WhiteTimeRemaining;
					return Tuple.Create(time, opponentTime);
				});
		}
	}

	public IObservable<PlayerColor> playerWithExpiredTime
	{
		get
		{
			return clockTime
				.Select(times => PlayerWithExpiredTime(times.Item1, times.Item2))
				.DistinctUntilChanged()
				.Where(playerWithExpiredTime => playerWithExpiredTime
					!= null)
				.Select(playerWithExpiredTime => playerWithExpiredTime.Value);
		}
	}

	public void SyncClock(ClockTimesPair timesPair)
	{
		clock.SetTimes(whiteTime: TimeSpan.FromSeconds(timesPair.white),
					   blackTime: TimeSpan.FromSeconds(timesPair.black));
	}

	public readonly Clock clock;

	public void StartTickingForPlayerOnTurn()
	{
		var indexOfFirstClockedMove =
			clockTimesCalculator.IndexOfFirstMoveWithRunningClock(boardSetup);
		// No ticking before the move count reaches the calculator's first clocked move, or after
		// the game ends. For example, with a first clocked index of 2 and one move played, nothing
		// happens.
		var shouldStartTicking = moves.Count >= indexOfFirstClockedMove &&
		                         gameResultWithReason.Value.result == GameResult.Open;
		if (!shouldStartTicking)
		{
			return;
		}

		var shouldPassTurn = boardState.CurrentPlayer != clock.currentPlayer;
		// Read before switching; the turn's increment is given only when the clock was already
		// running, not when it resumes from a pause.
		var shouldPause = clock.isRunning;
		if (shouldPassTurn)
		{
			clock.NextPlayer(shouldIncrement: shouldPause);
		}

		if (!clock.isRunning)
		{
			clock.Start();
		}
	}

	private void StopClockWhenGameCompletes()
	{
		gameResultWithReason
			.AsObservable()
			.Select(gameResultWithReason => gameResultWithReason.result)
			.Where(gameResult => gameResult != GameResult.Open)
			.Subscribe(_ =>
			{
				clock.Pause();
			})
			.AddTo(disposables);
	}

	private PlayerColor? PlayerWithExpiredTime(TimeSpan playerTime, TimeSpan opponentTime)
	{
		// This player's time is checked first, so if both times are zero, this player is reported.
		if (playerTime <= TimeSpan.Zero)
		{
			return player;
		}

		if (opponentTime <= TimeSpan.Zero)
		{
			return player.Opposite();
		}

		return null;
	}
	#endregion
}

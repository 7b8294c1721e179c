/*
 * Connects a game controller, move generator and rules to a board view through UniRx streams. Taps
 * and drops on squares feed the move generator, and each finished move is played on the
 * controller. Every board change then snaps the shown position back to the live one. The pair
 * displayedMoveIndex and displayedPiecePlacement hold the browsing state that the Display methods
 * change and that the last-move marker, move info and check display read. Offline games also get
 * clock switching, timeout results and rule-based results. All subscriptions go into disposables,
 * and nothing here disposes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaNex.UIKit;
using BravaNex.DotNET;
using UniRx;
using GameModel;
using UnityEngine;

public class BoardViewModel : IBoardViewModel
{
    private readonly IRules rules;
    private readonly IGameController gameController;
    private readonly IMoveGenerator moveGenerator;
    private readonly MoveFormatter moveFormatter;
    private readonly bool onlineGame;
    private readonly SettingsStore settingsStore;
    /// <summary>
    /// Number of moves applied to the shown position: 0 is the initial setup and GetMoves().Count
    /// is the live position. The Display methods keep it within that range.
    /// </summary>
    private int displayedMoveIndex;
    
    public ReactiveProperty<PiecePlacement> displayedPiecePlacement = new ReactiveProperty<PiecePlacement>();

    public CompositeDisposable disposables { get; private set; }
    
    public Subject<IndexPath> squareSelected = new Subject<IndexPath>();
    public Subject<IndexPath> squareDroppedOn = new Subject<IndexPath>();

    public IObservable<HashSet<Square>> squaresToDisplayHintOn
    {
        get
        {
            // Each board change, and once on subscription, starts a new 15-second timer that first
            // emits an empty set and then, on expiry, the squares to hint. Switch drops the
            // previous timer, so a move within 15 seconds cancels the pending hint.
            return GetBoardStateChangedObservable().StartWith(Unit.Default)
                .Select(_ => Observable.Timer(TimeSpan.FromSeconds(15)).Select(__ => 
                    allSquares.Where(square => ShouldUseHintOnSquare(square)).ToSet()).StartWith(new HashSet<Square>()))
                .Switch();
        }
    }

    public BoardViewModel(IGameController gameController, IMoveGenerator moveGenerator, MoveFormatter moveFormatter, 
        SettingsStore settingsStore, bool onlineGame, IRules rules)
    {
        this.gameController = gameController;
        this.moveGenerator = moveGenerator;
        this.moveFormatter = moveFormatter;
        this.settingsStore = settingsStore;
        this.onlineGame = onlineGame;
        this.rules = rules;

        disposables = new CompositeDisposable();
        // SubscribeToBoardStateChanged emits at once via StartWith, so displayedPiecePlacement is
        // filled before the constructor returns.
        SubscribeToGenerateMoves();
        SubscribeToBoardStateChanged();
        // Online games return here and skip the timeout, result and clock subscriptions.
        if (onlineGame)
        {
            return;
        }

        SetGameResultWhenTimeExpires();
        SetGameResultIfWinningMoveWasPlayed();
        SwitchClockWhenActivePlayerChanges();
    }

    public bool isPlayersTurn => gameController.IsPlayersTurn();

    public PieceSet pieceSet => settingsStore.pieceSet;
    public SquareSet squareSet => settingsStore.squareSet;

    public GridSize boardSize
    {
        get
        {
            var boardState = gameController.boardState;
            return new GridSize(boardState.Ranks, boardState.Files);
        }
    }

    public IObservable<Tuple<TimeSpan, TimeSpan>> clockTime => gameController.clockTime;

    public void SelectedPromotePiece(PieceType pieceType)
    {
        moveGenerator.MoveToNextState(pieceType, gameController.boardState);
    }

    public IObservable<PlayerColor> NeedsPromotePiece()
    {
        return moveGenerator.GetMoveGeneratorStateObservable().Where(state => state.phase == MoveGenerationPhase.NeedsPromotionPiece)
            .Select(_ => gameController.boardState.CurrentPlayer);
    }

    public IObservable<PiecePlacement> GetDisplayedPiecePlacement()
    {
        return displayedPiecePlacement.AsObservable();
    }

    public IObservable<GameResultWithReason> GameResultObservable()
    {
        return gameController.gameResultUpdated;
    }

    public HashSet<PieceEntity> allPieces => gameController.GetAllPieces();

    /// <summary>
    /// Emits the controller's live placement on subscription and after each change, regardless of
    /// which move is being browsed.
    /// </summary>
    public IObservable<PiecePlacement> piecePlacement =>
        GetBoardStateChangedObservable().StartWith(Unit.Default)
            .Select(_ => gameController.GetPiecePlacement());

    public IObservable<Square> selectedSquare => moveGenerator.GetMoveGeneratorStateObservable()
        .Select(state => state.phase == MoveGenerationPhase.Complete ? null : state.moveData.originSquare);

    public IObservable<IEnumerable<MoveIndicatorData>> moveIndicators => moveGenerator.GetMoveGeneratorStateObservable().Select(
        state =>
        {
            var currentPlayer = gameController.boardState.CurrentPlayer;
            // Null square sets from the generator are treated as empty, so a state with neither
            // kind yields no indicators.
            var availableIndicators = (state.availableSquares ?? new HashSet<Square>()).Select(square =>
                new MoveIndicatorData(square, MoveIndicatorType.Allowed, currentPlayer));
            var illegalReachableIndicators = (state.illegalReachableSquares ?? new HashSet<Square>()).Select(square =>
                new MoveIndicatorData(square, MoveIndicatorType.IllegalReachable, currentPlayer));
            return availableIndicators.Union(illegalReachableIndicators);
        });

    public IObservable<LastMoveIndicatorData> lastMoveIndicator {
        get
        {
            return displayedPiecePlacement.AsObservable().Select(_ =>
            {
                // At index 0 the marker comes from the setup's lastTargetSquare; otherwise it is
                // the target of the move just before the shown position, e.g. index 3 uses
                // moves[2].
                var lastTargetSquare = displayedMoveIndex == 0 ? gameController.boardSetup.lastTargetSquare : gameController.GetMoves()[displayedMoveIndex - 1].TargetSquare();
                if (lastTargetSquare == null)
                {
                    return null;
                }

                // Turn info is asked for the preceding move index, which is -1 when the initial
                // setup is shown.
                var lastMoveTurnInfo = gameController.TurnInfoForMove(displayedMoveIndex - 1);
                return new LastMoveIndicatorData(lastTargetSquare, lastMoveTurnInfo.currentPlayer);    
            });
        }
    }

    public IObservable<Dictionary<TurnInfo, MoveInfo>> LastMovesInfo()
    {
        return displayedPiecePlacement.AsObservable().Select(_ => CreateLastMovesInfo());
    }

    public GameResult GetResult()
    {
        return gameController.GetProgress().resultWithReason.result;
    }

    public bool ShouldShowKingAsInCheck(PlayerColor kingsColor)
    {
        // Check is only reported while the live position is shown, because the rules test the
        // current boardState rather than the browsed placement.
        return isDisplayingLastMove && rules.IsKingInCheck(kingsColor, gameController.boardState);
    }

    public int GetDisplayedMoveIndex()
    {
        return displayedMoveIndex;
    }

    public SquareColor ColorAt(IndexPath indexPath)
    {
        var square = Converter.SquareFromIndexPath(indexPath);
        return gameController.boardState.ColorOfSquare(square);
    }

    public IObservable<Unit> GetBoardStateChangedObservable()
    {
        return gameController.GetBoardStateChangedObservable();
    }

    public GameProgress GetGameProgress()
    {
        return gameController.GetProgress();
    }

    public void DisplayFirstMove()
    {
        displayedMoveIndex = 0;
        displayedPiecePlacement.Value = gameController.GetInitialPiecePlacement();
    }

    /// <summary>
    /// Steps back by undoing one move on the shown placement: index 3 becomes 2 and moves[2] is
    /// performed Backward. At index 0 nothing changes.
    /// </summary>
    public void DisplayPreviousMove()
    {
        var moves = gameController.GetMoves();
        if (displayedMoveIndex <= 0)
            return;
        displayedMoveIndex -= 1;
        displayedPiecePlacement.Value = moves[displayedMoveIndex].Perform(displayedPiecePlacement.Value, Direction.Backward);
    }

    /// <summary>
    /// At the live position nothing changes; otherwise index 2 becomes 3 and moves[2] is performed
    /// Forward on the shown placement.
    /// </summary>
    public void DisplayNextMove()
    {
        var moves = gameController.GetMoves();
        if (displayedMoveIndex >= moves.Count)
            return;
        displayedMoveIndex += 1;
        displayedPiecePlacement.Value = moves[displayedMoveIndex - 1].Perform(displayedPiecePlacement.Value, Direction.Forward);
    }

    public void DisplayLastMove()
    {
        displayedMoveIndex = gameController.GetMoves().Count;
        displayedPiecePlacement.Value = gameController.GetPiecePlacement();
    }

    /// <summary>
    /// Builds info for the four indices ending at displayedMoveIndex. For example, index 5 gives 2,
    /// 3, 4, 5. TurnInfoForMove must return distinct keys for them, since Dictionary.Add throws on
    /// a duplicate.
    /// </summary>
    private Dictionary<TurnInfo, MoveInfo> CreateLastMovesInfo()
    {
        var moves = gameController.GetMoves();
        var boardSetup = gameController.boardSetup;
        
        var dict = new Dictionary<TurnInfo, MoveInfo>();
        Enumerable.Range(displayedMoveIndex - 3, 4).ForEach(moveIndex =>
        {
            dict.Add(gameController.TurnInfoForMove(moveIndex), MoveInfoFor(moveIndex, moves, boardSetup));
        });
        return dict;
    }

    private MoveInfo MoveInfoFor(int moveIndex, List<IMove> moves, BoardState boardSetup)
    {
        // Indices before the first move, such as -3 to -1 near the start, get a default MoveInfo.
        if (moveIndex < 0)
        {
            return new MoveInfo();
        }
        
        if (moveIndex >= moves.Count)
        {
            // Within the four-index window this case only occurs for index == Count. The colour
            // comes from the last played move's target, or from the setup's last target when no
            // move was played. The final flag is true only in the action phase with a known
            // colour.
            var color = moves.Count > 0 ? SquareColorOf(moves[moveIndex - 1].TargetSquare(), boardSetup) : boardSetup.ColorOfLastTargetSquare();
            return new MoveInfo(string.Empty, color, false, true, 
                gameController.TurnInfoForMove(moveIndex).phase == TurnPhase.Action && color.HasValue);
        }
        
        // EmptyMove entries show no text, and other moves are formatted from their PGN form.
        // Square colours are read from boardSetup, and the move at displayedMoveIndex (the next
        // move after the shown position when browsing) is flagged.
        return new MoveInfo(moves[moveIndex] is EmptyMove ? string.Empty : moveFormatter.Format(moves[moveIndex].CreatePGNMove()), 
            SquareColorOf(moves[moveIndex].TargetSquare(), boardSetup), true, 
            moveIndex == displayedMoveIndex, false);
    }

    private SquareColor? SquareColorOf(Square square, BoardState boardState)
    {
        if (square == null)
        {
            return null;
        }

        return boardState.ColorOfSquare(square);
    }

    private void SubscribeToGenerateMoves()
    {
        // Taps and drops are handled alike. A square is ignored unless CanMovePieces allows it,
        // and each generated move goes straight to PlayMove.
        squareSelected.Merge(squareDroppedOn)
            .Select(Converter.SquareFromIndexPath)
            .Subscribe(square =>
            {
                if (CanMovePieces())
                {
                    moveGenerator.MoveToNextState(square, gameController.boardState);
                }
            }).AddTo(disposables);
        moveGenerator.GetMoveGeneratedObservable().Subscribe(move => { gameController.PlayMove(move); }).AddTo(disposables);
    }

    private bool CanMovePieces()
    {
        // Offline, either side may move; online, only on the player's turn. The game must also be
        // open, the live position shown, and no promotion choice pending, so taps can't advance
        // the generator while the picker is up.
        return (!onlineGame || gameController.IsPlayersTurn()) 
               && GetResult() == GameResult.Open && isDisplayingLastMove 
               && !(moveGenerator.GetPhase() == MoveGenerationPhase.NeedsPromotionPiece);
    }

    private void SubscribeToBoardStateChanged()
    {
        gameController.GetBoardStateChangedObservable().StartWith(Unit.Default).Subscribe(_ =>
        {
            DisplayLastMove();
        }).AddTo(disposables);
    }

    private void SetGameResultWhenTimeExpires()
    {
        // Take(1) means only the first expired clock decides the game, with the player whose time
        // ran out as the loser.
        gameController.playerWithExpiredTime.Take(1).Select(GameResultConverter.FromLosingPlayer).Subscribe(gameResult =>
            {
                gameController.SetResult(new GameResultWithReason(gameResult, EndGameType.TimeOut));
            })
            .AddTo(disposables);
    }

    private void SwitchClockWhenActivePlayerChanges()
    {
        gameController.activePlayerChanged.Subscribe(_ =>
            {
                gameController.StartTickingForPlayerOnTurn();
            })
            .AddTo(disposables);
    }

    private void SetGameResultIfWinningMoveWasPlayed()
    {
        // After every board change the rules judge the live state. An Open result is ignored; any
        // other result ends the game as Normal.
        gameController.GetBoardStateChangedObservable().Select(_ => gameController.boardState).Subscribe(boardState =>
            {
                var gameResult = rules.Result(boardState);
                if (gameResult == GameResult.Open)
                {
                    return;
                }
                gameController.SetResult(new GameResultWithReason(gameResult, EndGameType.Normal));
            }).AddTo(disposables);
    }

    private bool isDisplayingLastMove => displayedMoveIndex == gameController.GetMoves().Count;
    private IEnumerable<Square> allSquares => gameController.boardState.AllSquares();

    private bool ShouldUseHintOnSquare(Square square)
    {
        // Checked once per square by squaresToDisplayHintOn, so the rules query runs once for
        // every square on the board.
        return settingsStore.hintOption == HintOption.On && CanMovePieces() && rules.SquaresWithMovablePiecesThatHaveLegalDestination(gameController.boardState).Contains(square);
    }
}

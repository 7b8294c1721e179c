/*
 * Contract for driving a game: playing moves as move objects or PGN moves, undoing, and querying
 * placements, pieces, board state, turn and progress. It also exposes observables for board
 * changes, results, clock ticks, expired time and active-player switches. Further methods set the
 * result and sync or start the clock.
 */
using System;
using System.Collections.Generic;
using GameModel;
using UniRx;

public interface IGameController
{
    void PlayMove(IMove move);
    void PlayMove(PGNMove pgnMove);
    List<IMove> GetMoves();
    PiecePlacement GetPiecePlacement();
    PiecePlacement GetInitialPiecePlacement();
    HashSet<PieceEntity> GetAllPieces();
    PlayerColor playerColor { get; }
    IObservable<Unit> GetBoardStateChangedObservable();
    BoardState boardState { get; }
    BoardState boardSetup { get; }
    TurnInfo TurnInfoForMove(int moveIndex);
    GameProgress GetProgress();
    bool IsPlayersTurn();
    void UndoMove();
    IObservable<Tuple<TimeSpan,TimeSpan>>   clockTime { get; }
    CompositeDisposable disposables { get; }
    IObservable<GameResultWithReason> gameResultUpdated { get; }
    IObservable<PlayerColor> playerWithExpiredTime { get; }
    IObservable<Unit> activePlayerChanged { get; }
    IObservable<Unit> getClockTick { get; }
    void SetResult(GameResultWithReason gameResultWithReason);
    void SyncClock(ClockTimesPair timesPair);
    void StartTickingForPlayerOnTurn();
}

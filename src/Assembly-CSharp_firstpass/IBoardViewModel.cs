/*
 * Contract for a board's view model. It exposes observable streams of the displayed placement,
 * last-move info, promotion requests, results and clock times, plus commands to step through moves
 * and report a chosen promotion piece.
 */
using System;
using System.Collections.Generic;
using GameModel;
using UniRx;

public interface IBoardViewModel
{
    IObservable<Unit> GetBoardStateChangedObservable();
    GameProgress GetGameProgress();
    void DisplayFirstMove();
    void DisplayPreviousMove();
    void DisplayNextMove();
    void DisplayLastMove();
    void SelectedPromotePiece(PieceType pieceType);
    IObservable<PlayerColor> NeedsPromotePiece();
    IObservable<PiecePlacement> GetDisplayedPiecePlacement();
    IObservable<Dictionary<TurnInfo,MoveInfo>> LastMovesInfo();
    IObservable<GameResultWithReason> GameResultObservable();
    GameResult GetResult();
    IObservable<Tuple<TimeSpan,TimeSpan>>   clockTime { get; }
    int GetDisplayedMoveIndex();
    PieceSet pieceSet { get; }
    bool isPlayersTurn { get; }
    CompositeDisposable disposables { get; }
}

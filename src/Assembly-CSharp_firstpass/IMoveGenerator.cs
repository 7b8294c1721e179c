/*
 * Builds a move from successive square or piece picks, publishing each progress state and each
 * finished move as observables.
 */
using System;
using GameModel;
using UniRx;

public interface IMoveGenerator
{
    void MoveToNextState(Square square, BoardState boardState);
    IObservable<IMove> GetMoveGeneratedObservable();
    IObservable<MoveGenerationState> GetMoveGeneratorStateObservable();
    void MoveToNextState(PieceType pieceType, BoardState boardState);
    MoveGenerationPhase GetPhase();
}

/*
 * Raw move description: origin, target, and an optional promotion piece that is null when there is
 * none.
 */
using GameModel;

public struct MoveData
{
    public Square originSquare;
    public Square targetSquare;
    public PieceType? promotedPiece;
}

/*
 * Rules queries over a BoardState: a piece's allowed and illegal-but-reachable squares, which
 * pieces can move at all, promotion and check tests, the game result, and building an IMove from
 * MoveData.
 */
using System.Collections.Generic;
using GameModel;

public interface IRules
{
    HashSet<Square> IllegalReachableSquares(Square square, BoardState boardState);
    HashSet<Square> AvailableSquaresForPieceAt(Square square, BoardState state);
    HashSet<Square> SquaresWithMovablePiece(BoardState state);
    IMove CreateMove(MoveData data, BoardState boardState);
    bool IsPromotionMove(Square originSquare, Square targetSquare, BoardState boardState);
    HashSet<Square> SquaresWithMovablePiecesThatHaveLegalDestination(BoardState boardState);
    bool IsKingInCheck(PlayerColor kingColor, BoardState boardState);
    GameResult Result(BoardState boardState);
}

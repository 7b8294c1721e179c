/*
 * Wraps a two-square pawn advance together with the en passant square it opens. On the controller,
 * the pawn moves first and the square is registered afterwards. The placement overload only moves
 * the pawn, and the PGN form is a plain pawn move to the target.
 */
using GameModel;

public class DoublePawnMove : IMove
{
	public readonly SimpleMove pawnMove;
	public readonly Square newEnPassantSquare;

	public DoublePawnMove(SimpleMove move, Square enPassantSquare)
	{
		this.pawnMove = move;
		this.newEnPassantSquare = enPassantSquare;
	}

	public void Perform(GameController gameController)
	{
		pawnMove.Perform(gameController);
		gameController.AddSquareToEnPassantSquares(newEnPassantSquare);
	}

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		return pawnMove.Perform(piecePlacement, direction);
	}

	public void Update(GameController gameController)
	{
		gameController.Update(pawnMove.targetSquare, null);
	}

	public PGNMove CreatePGNMove()
	{
		return new PGNMove
		{
			Type = MoveType.Simple,
			Piece = PieceType.Pawn,
			TargetFile = pawnMove.targetSquare.File,
			TargetRank = pawnMove.targetSquare.Rank
		};
	}

	public Square TargetSquare() { return pawnMove.targetSquare; }
}

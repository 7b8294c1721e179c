/*
 * Performs an en passant capture, where the taken pawn stands on squareOfCapturedPawn instead of
 * the target square. On the controller, the pawn moves, the taken pawn is captured, and the target
 * is removed from the en passant squares. The placement overload removes the pawn going forward
 * and puts back the stored capturedPawn going backward, so reversing depends on that field.
 */
using GameModel;

public class EnPassantMove : IMove
{
	public readonly SimpleMove pawnMove;
	public readonly Square squareOfCapturedPawn;
	public readonly Piece capturedPawn;

	public EnPassantMove(SimpleMove move, Square squareOfCapturedPawn, Piece capturedPawn)
	{
		this.pawnMove = move;
		this.squareOfCapturedPawn = squareOfCapturedPawn;
		this.capturedPawn = capturedPawn;
	}

	public void Perform(GameController gameController)
	{
		pawnMove.Perform(gameController);
		gameController.CapturePieceAtSquare(squareOfCapturedPawn);
		gameController.RemoveSquareFromEnPassantSquares(pawnMove.targetSquare);
	}

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		var newPiecePlacement = pawnMove.Perform(piecePlacement, direction);
		if (direction == Direction.Forward)
		{
			newPiecePlacement.RemovePieceAtSquare(squareOfCapturedPawn);
		}
		else
		{
			newPiecePlacement.ReturnPieceToPlayAt(squareOfCapturedPawn, capturedPawn);
		}

		return newPiecePlacement;
	}

	public void Update(GameController gameController)
	{
		gameController.Update(pawnMove.targetSquare, null);
	}

	public PGNMove CreatePGNMove()
	{
		return new PGNMove
		{
			Type = MoveType.CaptureEnPassant,
			Piece = PieceType.Pawn,
			OriginFile = pawnMove.originSquare.File,
			TargetFile = pawnMove.targetSquare.File,
			TargetRank = pawnMove.targetSquare.Rank
		};
	}

	public Square TargetSquare() { return pawnMove.targetSquare; }
}

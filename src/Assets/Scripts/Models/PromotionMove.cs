/*
 * Performs a pawn move that ends with the pawn changing type. On the controller, the pawn moves
 * and is then promoted on the target square. The PGN form counts it as a capture when pawnMove
 * holds a captured piece, and only then adds the origin file and the captured type.
 */
using GameModel;

public class PromotionMove : IMove
{
	public readonly SimpleMove pawnMove;
	public readonly PieceType promotedPiece;

	public PromotionMove(SimpleMove move, PieceType promotedPiece)
	{
		this.pawnMove = move;
		this.promotedPiece = promotedPiece;
	}

	public void Perform(GameController gameController)
	{
		pawnMove.Perform(gameController);
		gameController.PromotePiece(pawnMove.targetSquare, promotedPiece);
	}

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		var newPiecePlacement = piecePlacement.Copy();

		// Mirrors the forward order: backward demotes to a pawn before moving back, so the piece
		// that returns to the origin square is a pawn.
		if (direction == Direction.Backward)
		{
			newPiecePlacement.PromotePieceAt(pawnMove.targetSquare, PieceType.Pawn);
		}

		newPiecePlacement = pawnMove.Perform(newPiecePlacement, direction);

		if (direction == Direction.Forward)
		{
			newPiecePlacement.PromotePieceAt(pawnMove.targetSquare, promotedPiece);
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
			Type = pawnMove.capturedPiece != null ? MoveType.Capture : MoveType.Simple,
			Piece = PieceType.Pawn,
			OriginFile = (pawnMove.capturedPiece != null ?
				pawnMove.originSquare.File : null),
			TargetPiece = pawnMove.capturedPiece != null ?
				pawnMove.capturedPiece.PieceType : null,
			TargetFile = pawnMove.targetSquare.File,
			TargetRank = pawnMove.targetSquare.Rank,
			PromotedPiece = promotedPiece
		};
	}

	public Square TargetSquare() { return pawnMove.targetSquare; }
}

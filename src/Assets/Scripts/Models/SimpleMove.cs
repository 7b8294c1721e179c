/*
 * Moves one piece from origin to target, optionally capturing what stood on the target; the other
 * move types are built from it. capturedPiece feeds the notation and the reverse placement path.
 * The controller path instead captures whatever boardState shows on the target.
 */
using GameModel;

public class SimpleMove : IMove
{
	public readonly PieceType piece;
	public readonly Square originSquare;
	public readonly Square targetSquare;
	public readonly Piece capturedPiece;
	public readonly DisambiguationInfo disambiguationInfo;

	public SimpleMove(PieceType pieceType, Square originSquare, Square targetSquare) :
		this(pieceType, originSquare, targetSquare, null, DisambiguationInfo.No) { }

	public SimpleMove(PieceType pieceType,
					  Square originSquare,
					  Square targetSquare,
					  Piece capturedPiece,
					  DisambiguationInfo disambiguationInfo)
	{
		this.piece = pieceType;
		this.originSquare = originSquare;
		this.targetSquare = targetSquare;
		this.capturedPiece = capturedPiece;
		this.disambiguationInfo = disambiguationInfo;
	}

	public void Perform(GameController gameController)
	{
		// Capture first so the target square is empty for MovePiece; castling rights are updated
		// before the move because that method reads the piece on the origin square.
		gameController.TryCapturePieceAtSquare(targetSquare);
		gameController.UpdateCastlingRights(originSquare);
		gameController.MovePiece(originSquare, targetSquare);
	}

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		var newPiecePlacement = piecePlacement.Copy();

		// Forward clears the target whether or not capturedPiece is set. Backward moves the piece
		// back and then restores capturedPiece on the target, only if one was recorded.
		if (direction == Direction.Forward)
		{
			newPiecePlacement.RemovePieceAtSquare(targetSquare);
			newPiecePlacement.MovePiece(originSquare, targetSquare);
		}
		else
		{
			newPiecePlacement.MovePiece(targetSquare, originSquare);
			if (capturedPiece != null)
			{
				newPiecePlacement.ReturnPieceToPlayAt(targetSquare, capturedPiece);
			}
		}

		return newPiecePlacement;
	}

	public void Update(GameController gameController)
	{
		gameController.Update(targetSquare, null);
	}

	public PGNMove CreatePGNMove()
	{
		// Disambiguation decides which origin parts are written: File gives only the file, Rank
		// only the rank, FileRank both, and No neither.
		return new PGNMove
		{
			Type = capturedPiece != null ? MoveType.Capture : MoveType.Simple,
			Piece = piece,
			OriginFile = (disambiguationInfo == DisambiguationInfo.File ||
						  disambiguationInfo == DisambiguationInfo.FileRank) ?
							  originSquare.File : null,
			OriginRank = (disambiguationInfo == DisambiguationInfo.Rank ||
						  disambiguationInfo == DisambiguationInfo.FileRank) ?
							  originSquare.Rank : null,
			TargetPiece = capturedPiece != null ? capturedPiece.PieceType : null,
			TargetFile = targetSquare.File,
			TargetRank = targetSquare.Rank
		};
	}

	public Square TargetSquare() { return targetSquare; }
}

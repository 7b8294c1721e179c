/*
 * Represents castling as a king move plus a rook move, both carried out by SimpleMove. Both
 * Perform overloads apply the king move before the rook move; the placement overload passes the
 * king's result into the rook move. Update reports the king's target as the last target and the
 * rook's as the secondary one. The PGN form records only the side.
 */
using GameModel;

public class CastlingMove : IMove
{
	public readonly CastlingType castlingType;
	public readonly SimpleMove kingMove;
	public readonly SimpleMove rookMove;

	public CastlingMove(SimpleMove kingMove, SimpleMove rookMove, CastlingType castlingType)
	{
		this.kingMove = kingMove;
		this.rookMove = rookMove;
		this.castlingType = castlingType;
	}

	public void Perform(GameController gameController)
	{
		kingMove.Perform(gameController);
		rookMove.Perform(gameController);
	}

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		var newPiecePlacement = kingMove.Perform(piecePlacement, direction);
		return rookMove.Perform(newPiecePlacement, direction);
	}

	public void Update(GameController gameController)
	{
		gameController.Update(kingMove.targetSquare, rookMove.targetSquare);
	}

	public PGNMove CreatePGNMove()
	{
		return castlingType == CastlingType.Kingside ?
			new PGNMove { Type = MoveType.CastleKingSide } :
			new PGNMove { Type = MoveType.CastleQueenSide };
	}

	public Square TargetSquare() { return kingMove.targetSquare; }
}

/*
 * A pass: no piece changes and the placement overload returns an unchanged copy, but Update still
 * advances the turn with no target squares.
 */
using GameModel;

public class EmptyMove : IMove
{
	public void Perform(GameController gameController) { }

	public PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction)
	{
		return piecePlacement.Copy();
	}

	public void Update(GameController gameController)
	{
		gameController.Update(null, null);
	}

	public PGNMove CreatePGNMove()
	{
		return new PGNMove { Type = MoveType.Empty };
	}

	public Square TargetSquare() { return null; }
}

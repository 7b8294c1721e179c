/// <summary>
/// Sense in which a move is applied, forward or backward, as IMove.Perform takes it.
/// </summary>
public enum Direction
{
	Forward,
	Backward
}

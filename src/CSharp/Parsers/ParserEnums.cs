namespace GameModel
{
	public enum Casing
	{
		Lowercase,
		Uppercase
	}

	// what a piece letter in a move stands for
	public enum PieceRole
	{
		Attack,
		Captured,
		PromoteTo
	}

	public enum ParsingSquare
	{
		Origin,
		Target
	}
}

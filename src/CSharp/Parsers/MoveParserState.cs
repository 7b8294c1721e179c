/*
 * Tracks piece role and square being parsed, starting from attack and origin.
 */
namespace GameModel
{
	public class MoveParserState
	{
		public MoveParserState()
		{
			PieceRole = PieceRole.Attack;
			ParsingSquare = ParsingSquare.Origin;
		}

		public PieceRole PieceRole { get; set; }

		public ParsingSquare ParsingSquare { get; set; }
	}
}

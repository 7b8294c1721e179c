/*
 * Carries state across parsing: fullmove number starts at 1, White in action phase, no stored
 * white move, no tags.
 */
using System.Collections.Generic;

namespace GameModel
{
	public class ParserState
	{
		public int fullmoveNumber;
		public PlayerColor currentPlayer;
		public TurnPhase turnPhase;
		public PGNMove whiteMove;
		public List<string> tagNames;

		public ParserState()
		{
			fullmoveNumber = 1;
			currentPlayer = PlayerColor.White;
			turnPhase = TurnPhase.Action;
			whiteMove = null;
			tagNames = new List<string>();
		}
	}
}

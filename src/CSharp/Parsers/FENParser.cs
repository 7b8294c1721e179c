using System;
using System.Linq;

namespace GameModel
{
	/*
	FEN with the fields of this game: placement, last target square (or -), side and phase (wA, bR, ...),
	castling (or -), en passant squares each led by the colour of the pawn that made it (ba6 wf3, or -),
	halfmove clock, fullmove number
	*/
	public class FENParser
	{
		public BoardState ParseBoardSetup(StringParserController controller)
		{
			var text = controller.GetUnparsedStringBefore('"');
			controller.StepToCharacter('"');
			return GetBoardSetup(text);
		}

		public BoardState GetBoardSetup(string fen)
		{
			var fields = fen.Split(FormatterStrings.whitespaceCharacters, StringSplitOptions.RemoveEmptyEntries);
			var rows = fields[0].Split('/');
			var boardState = new BoardState(rows[0].Sum(c => char.IsDigit(c) ? c - '0' : 1), rows.Length);
			for (int row = 0; row < rows.Length; row++)
			{
				var file = 1;
				foreach (var c in rows[row])
				{
					if (char.IsDigit(c))
						file += c - '0';
					else
						boardState[new Square((File)file++, rows.Length - row)] = Piece.From((PieceType)char.ToUpper(c), ColorFromCase(c));
				}
			}
			boardState.lastTargetSquare = ParseSquare(fields[1]);
			boardState.CurrentPlayer = ColorFromLetter(fields[2][0]);
			boardState.turnPhase = fields[2][1] == 'R' ? TurnPhase.Reaction : TurnPhase.Action;
			foreach (var c in fields[3].Where(char.IsLetter))
				boardState.castlingRights.Add(ColorFromCase(c), char.ToUpper(c) == 'K' ? CastlingType.Kingside : CastlingType.Queenside);
			for (int i = 4; i < fields.Length - 2; i++)
				if (fields[i] != "-")
					boardState.enPassantSquares[ParseSquare(fields[i].Substring(1))] = ColorFromLetter(fields[i][0]);
			return boardState;
		}

		PlayerColor ColorFromLetter(char letter)
		{
			return letter == 'w' ? PlayerColor.White : PlayerColor.Black;
		}

		PlayerColor ColorFromCase(char letter)
		{
			return char.IsUpper(letter) ? PlayerColor.White : PlayerColor.Black;
		}

		Square ParseSquare(string text)
		{
			return text == "-" ? null : new Square((File)(text[0] - 'a' + 1), int.Parse(text.Substring(1)));
		}
	}
}

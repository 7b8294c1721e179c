/*
 * Turns a PGNGame into text. It writes an Event tag if set, then Result, Color and FEN tags from
 * the board setup, a newline, and each move-text entry led by a space. FormatGameWithState wraps a
 * bare board state in an otherwise empty game, giving result "*" and no moves. The board setup and
 * its colouring must both be set.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GameModel
{
	// Writes what GameParser reads: the tags, then the moves and the result
	public class GameFormatter
	{
		public string FormatGameWithState(BoardState boardState)
		{
			return FormatGame(new PGNGame { boardSetup = boardState });
		}

		public string FormatGame(PGNGame game)
		{
			var text = new StringBuilder();
			if (game.eventName != null)
				AppendTag(text, TagType.Event, game.eventName);
			AppendTag(text, TagType.Result, FormatterStrings.gameResults[game.result]);
			AppendTag(text, TagType.Color, FormatColoring(game.boardSetup.coloring));
			AppendTag(text, TagType.FEN, FormatFEN(game.boardSetup));
			text.Append("\n");
			foreach (var entry in game.moveTextList)
				text.Append(" ").Append(entry);
			return text.Append("\n").ToString();
		}

		void AppendTag(StringBuilder text, TagType tagType, string value)
		{
			// Writes [Name "value"] using the enum's name, with no escaping of the value.
			text.Append("[").Append(tagType).Append(" \"").Append(value).Append("\"]\n");
		}

		string FormatColoring(BoardColoring coloring)
		{
			// Ranks run from the top down and files left to right, each colour written as its
			// letter by enum value, with rows joined by '/'. This is the layout
			// BoardColoringParser reads.
			return string.Join("/", Enumerable.Range(1, coloring.Rows).Reverse().Select(rank => new string(Enumerable.Range(1, coloring.Columns)
				.Select(file => FormatterStrings.squareColorLetters[(int)coloring[new Square((File)file, rank)]]).ToArray())));
		}

		string FormatFEN(BoardState boardState)
		{
			// Empty squares become "1", and each run of 1s is replaced by its length. A row "r",
			// empty, empty, "k" becomes "r11k" and then "r2k". Pieces print through
			// Piece.ToString.
			var placement = string.Join("/", Enumerable.Range(1, boardState.Ranks).Reverse().Select(rank => Regex.Replace(
				string.Concat(Enumerable.Range(1, boardState.Files).Select(file => boardState[new Square((File)file, rank)] ?? (object)1)),
				"1+", run => run.Length.ToString())));
			// Rights are written white kingside, white queenside, then black, giving "KQkq"; the
			// text is "-" when none remain.
			var castling = string.Concat(new[] { PlayerColor.White, PlayerColor.Black }.SelectMany(color => new[] { CastlingType.Kingside, CastlingType.Queenside }
				.Where(castlingType => boardState.castlingRights.CanCastle(color, castlingType))
				.Select(castlingType => Piece.From(castlingType == CastlingType.Kingside ? PieceType.King : PieceType.Queen, color))));
			var enPassant = string.Join(" ", boardState.enPassantSquares.Select(entry => ColorLetter(entry.Value) + entry.Key));
			// The halfmove and fullmove fields are always written as "0 1".
			return string.Join(" ", placement, boardState.lastTargetSquare == null ? "-" : boardState.lastTargetSquare.ToString(),
				ColorLetter(boardState.CurrentPlayer) + (boardState.turnPhase == TurnPhase.Reaction ? "R" : "A"),
				castling == string.Empty ? "-" : castling, enPassant == string.Empty ? "-" : enPassant, "0 1");
		}

		string ColorLetter(PlayerColor color)
		{
			return color == PlayerColor.White ? "w" : "b";
		}
	}
}

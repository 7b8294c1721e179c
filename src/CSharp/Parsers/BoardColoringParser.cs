/*
 * Reads a board colouring up to the closing quote and steps past the quote. Each letter becomes
 * the SquareColor at its position in squareColorLetters.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameModel
{
	// Rows from the top rank down, separated by '/': "YBBGOYYO/PRBRRGGP/..."
	public class BoardColoringParser
	{
		public BoardColoring ParseBoardColoring(StringParserController controller)
		{
			var text = controller.GetUnparsedStringBefore('"');
			controller.StepToCharacter('"');
			return ParseBoardColoring(text);
		}

		public BoardColoring ParseBoardColoring(string text)
		{
			var rows = text.Trim().Split('/');
			var coloring = new BoardColoring(rows[0].Length, rows.Length);
			// Rows are reversed so the bottom rank is filled first, and the width comes from the
			// first row. A letter not in the list gives IndexOf -1, cast as it is.
			var colors = rows.Reverse().SelectMany(row => row.Select(letter => (SquareColor)FormatterStrings.squareColorLetters.IndexOf(letter)));
			coloring.SetColoringFromBottomLeft(colors.ToList());
			return coloring;
		}
	}
}

/*
 * A grid of square colours stored by zero-based column and row. The indexer maps a Square's file
 * and rank, both counted from 1, onto it.
 */
using System.Collections.Generic;

namespace GameModel
{
	public enum SquareColor
	{
		White, Yellow, Blue, Green, Orange, Purple, Red
	}

	public class BoardColoring
	{
		readonly SquareColor[,] colors;

		public BoardColoring(int columns, int rows)
		{
			colors = new SquareColor[columns, rows];
		}

		public int Columns { get { return colors.GetLength(0); } }

		public int Rows { get { return colors.GetLength(1); } }

		public SquareColor this[Square square] { get { return colors[(int)square.File - 1, square.Rank - 1]; } }

		// row by row from a1 to the top right
		public void SetColoringFromBottomLeft(List<SquareColor> squareColors)
		{
			// Index i goes to column i % Columns and row i / Columns. On an 8-wide board, i = 9
			// lands on column 1, row 1, which is b2. More entries than squares throws.
			for (int i = 0; i < squareColors.Count; i++)
				colors[i % Columns, i / Columns] = squareColors[i];
		}
	}
}

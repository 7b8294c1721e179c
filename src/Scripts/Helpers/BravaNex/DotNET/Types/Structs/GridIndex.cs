/*
 * An immutable row and column pair that identifies one cell of a grid.
 */
namespace BravaNex.DotNET
{
	public struct GridIndex
	{
		public readonly int row;
		public readonly int column;

		public GridIndex(int row, int column)
		{
			this.row = row;
			this.column = column;
		}
	}
}

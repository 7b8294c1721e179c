/*
 * An immutable count of rows and columns in a grid.
 */
namespace BravaNex.DotNET
{
	public struct GridSize
	{
		public readonly int rows;
		public readonly int columns;

		public GridSize(int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
		}
	}
}

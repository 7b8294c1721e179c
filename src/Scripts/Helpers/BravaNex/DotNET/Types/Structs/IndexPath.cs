/*
 * An immutable pair of indices i and j, as produced when enumerating a jagged array.
 */
namespace BravaNex.DotNET
{
	public struct IndexPath
	{
		public readonly int i;
		public readonly int j;

		public IndexPath(int i, int j)
		{
			this.i = i;
			this.j = j;
		}
	}
}

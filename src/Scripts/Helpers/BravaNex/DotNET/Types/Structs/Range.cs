/*
 * An immutable pair of from and to values. Nothing checks their order or whether the ends are
 * inclusive.
 */
namespace BravaNex.DotNET
{
	public struct Range<T>
	{
		public readonly T from;
		public readonly T to;

		public Range(T from, T to)
		{
			this.from = from;
			this.to = to;
		}
	}
}

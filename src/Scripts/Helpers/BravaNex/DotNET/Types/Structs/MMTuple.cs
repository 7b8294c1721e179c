/*
 * An immutable pair of two values of any types, held in public readonly fields.
 */
namespace BravaNex.DotNET
{
	public struct MMTuple<T1, T2>
	{
		public readonly T1 item1;
		public readonly T2 item2;

		public MMTuple(T1 item1, T2 item2)
		{
			this.item1 = item1;
			this.item2 = item2;
		}
	}
}

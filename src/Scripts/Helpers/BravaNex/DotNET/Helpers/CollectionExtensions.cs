/*
 * Tests a non-generic collection for zero Count. A null collection throws.
 */
using System.Collections;

namespace BravaNex.DotNET
{
	public static class CollectionExtensions
	{
		public static bool IsEmpty(this ICollection collection)
		{
			return collection.Count == 0;
		}
	}
}

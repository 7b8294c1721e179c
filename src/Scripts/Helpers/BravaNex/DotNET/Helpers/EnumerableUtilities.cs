using System.Collections.Generic;
using System.Linq;

namespace BravaNex.DotNET
{
	public static class EnumerableUtilities
	{
		// Closed range: [from, to]
		public static IEnumerable<int> ClosedRange(int from, int to)
		{
			// ClosedRange(3, 5) gives 3, 4, 5. A negative count, when from is greater than to + 1,
			// makes Enumerable.Range throw.
			var count = to - from + 1;
			return Enumerable.Range(from, count);
		}

		// Half open range: [from, to)
		public static IEnumerable<int> HalfOpenRange(int from, int to)
		{
			// HalfOpenRange(3, 5) gives 3, 4. When from equals to, the result is empty.
			var count = to - from;
			return Enumerable.Range(from, count);
		}
	}
}

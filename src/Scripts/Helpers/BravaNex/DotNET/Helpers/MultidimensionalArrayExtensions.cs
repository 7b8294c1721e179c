/*
 * Flattens a jagged array into (IndexPath, element) pairs in row-major order, and rows may differ
 * in length. For example, {{a,b},{c}} gives (0,0,a), (0,1,b), (1,0,c).
 */
using System.Collections.Generic;

namespace BravaNex.DotNET
{
	public static class MultidimensionalArrayExtensions
	{
		public static IEnumerable<MMTuple<IndexPath, TElement>> Enumerated<TElement>(this TElement[][] array)
		{
			var result = new List<MMTuple<IndexPath, TElement>>();
			for (int i = 0; i < array.Length; i++)
			{
				for (int j = 0; j < array[i].Length; j++)
				{
					var element = array[i][j];
					var indexPath = new IndexPath(i, j);
					result.Add(new MMTuple<IndexPath, TElement>(indexPath, element));
				}
			}
			return result;
		}
	}
}

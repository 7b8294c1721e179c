/*
 * Helpers over sequences for per-element actions, index pairing and set conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BravaNex.DotNET
{
	public static class IEnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
		{
			foreach (var item in enumeration)
				action.Invoke(item);
		}

		/// <summary>
		/// Builds an eager list of (index, element) pairs starting at index 0. Count() and
		/// ElementAt(i) run on each step, so a source that is not a list may be enumerated again
		/// for every index.
		/// </summary>
		public static IEnumerable<MMTuple<int, T>> Enumerated<T>(this IEnumerable<T> enumeration)
		{
			var result = new List<MMTuple<int, T>>();
			for (var i = 0; i < enumeration.Count(); i++)
			{
				var elementInEnumeration = enumeration.ElementAt(i);
				result.Add(new MMTuple<int, T>(i, elementInEnumeration));
			}
			return result;
		}

		/// <summary>
		/// Duplicates collapse into one entry under the default equality comparer.
		/// </summary>
		public static HashSet<T> ToSet<T>(this IEnumerable<T> enumeration)
		{
			return new HashSet<T>(enumeration);
		}
	}
}

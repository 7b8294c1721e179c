using System.Collections.Generic;
using System.Linq;
using System;

namespace BravaNex.DotNET
{
	public static class DictionaryExtensions
	{
		// If you have Dictionary<T, U> mydict, remove all items for which predicate is true:
		// mydict.RemoveAll(x => x.NumThings == 1);
		public static void RemoveAll<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<TValue, bool> predicate)
		{
			// The keys are copied into a list first, because removing entries while enumerating
			// Keys would throw.
			var keysToRemove = dictionary.Keys.Where(key => predicate(dictionary[key])).ToList();
			foreach (var key in keysToRemove)
				dictionary.Remove(key);
		}
	}
}

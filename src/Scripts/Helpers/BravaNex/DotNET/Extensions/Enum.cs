/*
 * Looks up an enum member by name and returns null instead of throwing when the name is absent.
 * The name is checked first, comparing uppercased names when ignoring case. Enum.Parse then runs
 * only on a real member name, so numeric strings such as "1" are rejected too.
 */
using System;

namespace BravaNex.DotNET
{
	public static class Enum<T> where T : struct
	{
		public static T? TryGetValueOfName(string inputString, bool ignoreCase)
		{
			bool nameExists = false;
			if (ignoreCase)
				nameExists = Array.Exists(Enum.GetNames(typeof(T)), x => x.ToUpper() == inputString.ToUpper());
			else
				nameExists = Array.Exists(Enum.GetNames(typeof(T)), x => x == inputString);

			if (!nameExists)
				return null;
			return (T?)Enum.Parse(typeof(T), inputString, ignoreCase);
		}
	}
}

/*
 * Returns an enum's values as a typed sequence by casting Enum.GetValues. T must be an enum type,
 * or GetValues throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BravaNex.DotNET
{
	public class EnumUtilities
	{
		public EnumUtilities()
		{
		}

		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}
	}
}

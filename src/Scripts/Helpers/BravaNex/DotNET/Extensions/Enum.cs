using System;

namespace BravaNex.DotNET
{
	public static class Enum<T> where T : struct
	{
		public static T? TryGetValueOfName(string inputString, bool ignoreCase)
		{
			bool implicitNull = false;
			if (ignoreCase)
				implicitNull = Array.Exists(Enum.GetNames(typeof(T)), x => x.ToUpper() == inputString.ToUpper());
			else
				implicitNull = Array.Exists(Enum.GetNames(typeof(T)), x => x == inputString);

			if (!implicitNull)
				return null;
			return (T?)Enum.Parse(typeof(T), inputString, ignoreCase);
		}
	}
}

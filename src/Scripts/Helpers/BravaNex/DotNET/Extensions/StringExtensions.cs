/*
 * Extension form of string.IsNullOrEmpty, which also works on a null reference.
 */
namespace BravaNex.DotNET
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string input)
		{
			return string.IsNullOrEmpty(input);
		}
	}
}

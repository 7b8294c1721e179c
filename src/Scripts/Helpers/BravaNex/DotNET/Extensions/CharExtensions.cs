/*
 * Tests a nullable char, such as an end-of-input result, for a digit. Null counts as not a digit.
 */
namespace BravaNex.DotNET
{
	public static class CharExtensions
	{
		public static bool IsDigit(this char? input)
		{
			if (input == null)
				return false;
			return char.IsDigit(input.Value);
		}
	}
}

/*
 * Reads runs of decimal digits from a StringParserController, following the grammar in the comment
 * below, and returns them as ints. A result of -1 means no number was read. On success the
 * controller is left just past the digits used; on failure no input stays consumed.
 */
using BravaNex.DotNET;

namespace GameModel
{
	/*
	<natural-number> :: <digit> | <natural-number> <digit>
	<non-negative-integer> :: 0 | <natural-number>
	<natural-number-leading-zeros> :: <natural-number-leading-zeros-helper> <natural-number>
	<natural-number-leading-zeros-helper> :: e | 0 <natural-number-leading-zeros-helper>
	*/
	public class NumberParser
	{
		public NumberParser()
		{
		}

		/// <summary>
		/// A leading '0' or a non-digit gives -1 with no input consumed. Otherwise digits
		/// accumulate: for "407x" the value goes 4, 40, 407, and parsing stops before 'x'.
		/// </summary>
		public int ParseNaturalNumber(StringParserController controller)
		{
			int result;
			var firstChar = controller.GetFirstUnparsedChar();
			if (!firstChar.IsDigit() || firstChar.Value == '0')
				return -1;
			result = (int)char.GetNumericValue(firstChar.Value);
			while (true)
			{
				controller.StepOverCharacter();
				firstChar = controller.GetFirstUnparsedChar();
				if (firstChar.IsDigit())
					result = result * 10 + (int)char.GetNumericValue(firstChar.Value);
				else
					return result;
			}
		}

		/// <summary>
		/// A lone "0" gives 0. If another digit follows the '0', the parser steps back and hands
		/// over to ParseNaturalNumber, which rejects the leading zero with -1.
		/// </summary>
		public int ParseNonNegativeInteger(StringParserController controller)
		{
			if (controller.UnparsedStringStartsWith('0'))
			{
				controller.StepOverCharacter();
				if (!controller.GetFirstUnparsedChar().IsDigit())
					return 0;
				controller.StepBack();
			}
			return ParseNaturalNumber(controller);
		}

		/// <summary>
		/// Skips all leading zeros, then needs a natural number, so "007" gives 7. If none follows,
		/// as in "00", the zeros are stepped back and -1 is returned.
		/// </summary>
		public int ParseNaturalNumberWithLeadingZeros(StringParserController controller)
		{
			int numberOfLeadingZeros = 0;
			while (controller.UnparsedStringStartsWith('0'))
			{
				numberOfLeadingZeros++;
				controller.StepOverCharacter();
			}

			var parsedInt = ParseNaturalNumber(controller);
			if (parsedInt <= 0)
				for (int i = 0; i < numberOfLeadingZeros; i++)
					controller.StepBack();
			return parsedInt;
		}
	}
}

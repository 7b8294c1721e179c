/*
 * Reads a yyyy.MM.dd date up to the closing quote and steps past the quote. Text in any other form
 * gives null instead of an exception.
 */
using System;
using System.Globalization;

namespace GameModel
{
	// <date> :: YYYY.MM.DD
	public class DateParser
	{
		public DateTime? ParseDate(StringParserController controller)
		{
			var text = controller.GetUnparsedStringBefore('"').Trim();
			controller.StepToCharacter('"');
			DateTime date;
			if (DateTime.TryParseExact(text, "yyyy.MM.dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;
			return null;
		}
	}
}

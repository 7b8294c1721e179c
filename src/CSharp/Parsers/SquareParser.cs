/*
 * Reads a board file or rank from the controller's next character and steps past it only on
 * success, so a null result leaves the position unchanged for another attempt.
 */
namespace GameModel
{
	public class SquareParser
	{
		public SquareParser()
		{
		}

		public File? ParseFile(StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;
			char uppercasedFirstChar = char.ToUpper(maybeFirstChar.Value);
			// Files are matched against the File enum's member names after uppercasing, so 'e' and
			// 'E' both parse.
			if (System.Enum.IsDefined(typeof(File), uppercasedFirstChar.ToString()))
			{
				controller.StepOverCharacter();
				return (File)System.Enum.Parse(typeof(File), uppercasedFirstChar.ToString());
			}
			return null;
		}

		public File? ParseFileIfCase(Casing casing, StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;
			if (casing == Casing.Lowercase && !char.IsLower(maybeFirstChar.Value))
				return null;
			if (casing == Casing.Uppercase && !char.IsUpper(maybeFirstChar.Value))
				return null;

			return ParseFile(controller);
		}

		public int? ParseRank(StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;
			// GetNumericValue returns -1 for non-digits, so letters fail the 1 to 8 range check,
			// as do '0' and '9'.
			var parsedRank = (int)char.GetNumericValue(maybeFirstChar.Value);
			if (parsedRank < 1 || parsedRank > 8)
				return null;
			controller.StepOverCharacter();
			return parsedRank;
		}
	}
}

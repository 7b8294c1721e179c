/*
 * Skips whitespace, then reads a result notation if one comes next and moves past it; otherwise it
 * returns null.
 */
namespace GameModel
{
	public class GameResultParser
	{
		public GameResult? ParseGameResult(StringParserController controller)
		{
			controller.StepOverWhitespaceCharacters();
			foreach (var result in FormatterStrings.gameResults)
				if (controller.UnparsedStringStartsWith(result.Value))
				{
					controller.StepOverCharacter(result.Value.Length);
					return result.Key;
				}
			return null;
		}
	}
}

/*
 * Parses one tag of the form [Name "value"] into a Tag. ParseTag reads the bracket, and ParseType
 * reads the name up to the opening quote. ParseValue sends Date, Result, FEN and Color values to
 * dedicated parsers and otherwise takes the raw text. The closing quote and bracket are then
 * required. Any missing part yields null, and text already consumed stays consumed.
 */
using System;
using BravaNex.DotNET;

namespace GameModel
{
	public class TagParser
	{
		FENParser fenParser;
		GameResultParser gameResultParser;
		BoardColoringParser boardColoringParser;
		DateParser dateParser;

		public TagParser()
		{
			fenParser = new FENParser();
			gameResultParser = new GameResultParser();
			boardColoringParser = new BoardColoringParser();
			dateParser = new DateParser();
		}

		public Tag ParseTag(StringParserController controller)
		{
			TagType? tagType;
			string tagName = string.Empty;

			controller.StepOverWhitespaceCharacters();
			if (!controller.UnparsedStringStartsWith('['))
				return null;
			controller.StepOverCharacter();

			tagType = ParseType(controller);
			if (!tagType.HasValue)
				return null;
			// For a name that is not a TagType member, ParseType consumed nothing, so ParseName
			// rereads the same text as the tag's name and steps past the quote.
			if (tagType == TagType.Other && tagType.HasValue)
				tagName = ParseName(controller);

			var tagValue = ParseValue(controller, tagType.Value);
			if (tagValue == null)
				return null;

			controller.StepOverWhitespaceCharacters();
			if (!controller.UnparsedStringStartsWith(']'))
				return null;
			controller.StepOverCharacter();

			if (tagType == TagType.Other && tagType.HasValue)
				return Tag.CreateOther(tagName, tagValue);
			return Tag.Create(tagType.Value, tagValue);
		}

		/// <summary>
		/// The name is the trimmed text before the first quote, and it matches a TagType member in
		/// any casing. A literal "Other" is refused. An unknown name returns Other without
		/// consuming anything, leaving the text for ParseName.
		/// </summary>
		TagType? ParseType(StringParserController controller)
		{
			if (!controller.UnparsedStringContainsChar('"'))
				return null;

			var result = controller.GetUnparsedStringBefore('"').Trim();
			if (result.IsNullOrEmpty())
				return null;

			var maybeTagType = Enum<TagType>.TryGetValueOfName(result, true);
			if (maybeTagType == TagType.Other && maybeTagType.HasValue) // Tags stated as "Other" are not to be used
				return null;
			if (maybeTagType == null)
				return TagType.Other;

			controller.StepOverCharacter('"');
			return maybeTagType;
		}

		string ParseName(StringParserController controller)
		{
			var tagName = controller.GetUnparsedStringBefore('"').Trim();
			controller.StepOverCharacter('"');
			return tagName;
		}

		/// <summary>
		/// A quote must still be ahead. After the value, optional whitespace and then the closing
		/// quote must follow, or the result is null.
		/// </summary>
		object ParseValue(StringParserController controller, TagType tagType)
		{
			if (!controller.UnparsedStringContainsChar('"'))
				return null;

			object tagValue;
			switch (tagType)
			{
				case TagType.Date:
					tagValue = dateParser.ParseDate(controller);
					break;
				case TagType.Result:
					var maybeGameResult = gameResultParser.ParseGameResult(controller);
					// A failed result parse stays null, so ParseTag rejects the tag.
					tagValue = maybeGameResult == null ? null : maybeGameResult.Value;
					break;
				case TagType.FEN:
					tagValue = fenParser.ParseBoardSetup(controller);
					break;
				case TagType.Color:
					tagValue = boardColoringParser.ParseBoardColoring(controller);
					break;
				default:
					tagValue = controller.GetUnparsedStringBefore('"').Trim();
					controller.StepToCharacter('"');
					break;
			}

			controller.StepOverWhitespaceCharacters();
			if (!controller.UnparsedStringStartsWith('"'))
				return null;
			controller.StepOverCharacter();
			return tagValue;
		}
	}
}

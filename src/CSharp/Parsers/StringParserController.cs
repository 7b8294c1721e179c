/*
 * Keeps a string and a count of characters already consumed, with peeks at the unparsed tail and
 * methods that move the count forward or back. Parsers sharing one instance each start reading
 * where the previous step stopped. The count can move past the string length, and IsEndOfString
 * treats any count at or beyond it as the end.
 */
namespace GameModel
{
	public class StringParserController
	{
		protected int numberOfCharactersParsed;
		protected string parsingString;

		public StringParserController(string inputString)
		{
			numberOfCharactersParsed = 0;
			parsingString = inputString;
		}

		// Information about the next few characters
		public bool IsEndOfString()
		{
			return numberOfCharactersParsed >= parsingString.Length;
		}

		public bool IsSecondUnparsedCharWhitespace()
		{
			if (numberOfCharactersParsed + 1 >= parsingString.Length)
				return false;
			if (char.IsWhiteSpace(parsingString[numberOfCharactersParsed + 1]))
				return true;
			return false;
		}

		public bool UnparsedStringContainsChar(char inputChar)
		{
			// IndexOf returns -1 when the character is absent, so comparing with the count is true
			// only for a match in the unparsed tail.
			if (parsingString.IndexOf(inputChar, numberOfCharactersParsed) >= numberOfCharactersParsed)
				return true;
			return false;
		}

		public bool UnparsedStringStartsWith(char inputChar)
		{
			if (numberOfCharactersParsed >= parsingString.Length)
				return false;
			if (parsingString[numberOfCharactersParsed] == inputChar)
				return true;
			return false;
		}

		public bool UnparsedStringStartsWith(string inputString)
		{
			// The length check keeps Substring from running past the end: with 2 characters left,
			// a 3-character prefix returns false.
			if (inputString.Length > parsingString.Length - numberOfCharactersParsed)
				return false;
			return parsingString.Substring(numberOfCharactersParsed, inputString.Length) == inputString;
		}

		public bool UnparsedStringStartsWithWhitespace()
		{
			if (numberOfCharactersParsed >= parsingString.Length)
				return false;
			if (char.IsWhiteSpace(parsingString[numberOfCharactersParsed]))
				return true;
			return false;
		}

		// Get information about the string
		public string GetUnparsedString()
		{
			if (IsEndOfString())
				return null;
			return parsingString.Substring(numberOfCharactersParsed);
		}

		public string GetUnparsedStringBefore(char inputCharacter)
		{
			// When the character is missing, IndexOf gives -1, so the length is negative and the
			// result is null. A match right at the position gives an empty string.
			var lengthOfResult = parsingString.IndexOf(inputCharacter, numberOfCharactersParsed) - numberOfCharactersParsed;
			if (lengthOfResult < 0)
				return null;
			return parsingString.Substring(numberOfCharactersParsed, lengthOfResult);
		}

		public string GetUnparsedStringBeforeAny(params char[] charList)
		{
			var lengthOfResult = parsingString.IndexOfAny(charList, numberOfCharactersParsed) - numberOfCharactersParsed;
			if (lengthOfResult < 0)
				return null;
			return parsingString.Substring(numberOfCharactersParsed, lengthOfResult);
		}

		public char? GetFirstUnparsedChar()
		{
			if (IsEndOfString())
				return null;
			return parsingString[numberOfCharactersParsed];
		}

		// Modify the position of parsing
		public void StepOverWhitespaceCharacters()
		{
			while (!IsEndOfString() && char.IsWhiteSpace(parsingString[numberOfCharactersParsed]))
				++numberOfCharactersParsed;
		}

		public bool StepOverCharacter()
		{
			// Advances unconditionally, then reports whether any character remains to parse.
			++numberOfCharactersParsed;
			return !IsEndOfString();
		}

		public bool StepOverCharacter(char inputChar)
		{
			// Moves just past the next occurrence of the character. If there is none, the position
			// stays and only the end check is returned.
			var newStepLength = parsingString.IndexOf(inputChar, numberOfCharactersParsed) - numberOfCharactersParsed;
			if (newStepLength >= 0)
				numberOfCharactersParsed += newStepLength + 1;
			return !IsEndOfString();
		}

		public bool StepOverCharacter(int repeat)
		{
			if (repeat > 0)
				numberOfCharactersParsed += repeat;

			return !IsEndOfString();
		}

		public bool StepToCharacter(char inputChar)
		{
			var newStepLength = parsingString.IndexOf(inputChar, numberOfCharactersParsed) - numberOfCharactersParsed;
			if (newStepLength >= 0)
			{
				// Stops on the character itself, unlike StepOverCharacter(char), so the caller can
				// still read it.
				numberOfCharactersParsed += newStepLength;
				return true;
			}
			return false;
		}

		public void StepOverTheEnd()
		{
			numberOfCharactersParsed = parsingString.Length;
		}

		public void StepBack()
		{
			if (numberOfCharactersParsed > 0)
				--numberOfCharactersParsed;
		}
	}
}

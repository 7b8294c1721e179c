/*
 * Shared text for reading and writing games: whitespace separators, colour letters, the empty-move
 * word, the default setup and result notations.
 */
using System.Collections.Generic;

namespace GameModel
{
	public static class FormatterStrings
	{
		public static readonly char[] whitespaceCharacters = { ' ', '\t', '\n', '\r' };
		// letters of SquareColor in its order
		public const string squareColorLetters = "WYBGOPR";
		public const string emptyMove = "skipped";
		/// <summary>
		/// The standard start position, with no last target square, white in the Action phase, full
		/// castling and no en passant squares.
		/// </summary>
		public const string defaultSetup = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR - wA KQkq - 0 1";
		/// <summary>
		/// Results are written by GameFormatter and GameEndEntry, and read back by
		/// GameResultParser.
		/// </summary>
		public static readonly Dictionary<GameResult, string> gameResults = new Dictionary<GameResult, string>
		{
			{ GameResult.White, "1-0" },
			{ GameResult.Black, "0-1" },
			{ GameResult.Draw, "1/2-1/2" },
			{ GameResult.Open, "*" },
		};
	}
}

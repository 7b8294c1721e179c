/*
 * Turns the piece letter at the parse position into a PieceType. Callers can restrict the letter's
 * case or take the piece's colour from it. The letter is consumed only on success.
 */
namespace GameModel
{
	public class PieceParser
	{
		public PieceParser()
		{
		}

		/// <summary>
		/// The letter is uppercased and its char code is tested as a PieceType value. Lowercase
		/// input therefore still yields a type here.
		/// </summary>
		public PieceType? ParsePieceType(StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;
			char uppercasedFirstChar = char.ToUpper(maybeFirstChar.Value);
			if (System.Enum.IsDefined(typeof(PieceType), (int)uppercasedFirstChar))
			{
				controller.StepOverCharacter();
				return (PieceType)uppercasedFirstChar;
			}
			return null;
		}

		/// <summary>
		/// This case guard lets move text tell an uppercase piece letter from a lowercase file
		/// letter.
		/// </summary>
		public PieceType? ParsePieceTypeIfMatchesCasing(Casing casing, StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;
			if (casing == Casing.Lowercase && !char.IsLower(maybeFirstChar.Value))
				return null;
			if (casing == Casing.Uppercase && !char.IsUpper(maybeFirstChar.Value))
				return null;

			return ParsePieceType(controller);
		}

		/// <summary>
		/// The colour comes from the letter's case: uppercase is White, lowercase is Black. The
		/// result is null when the letter is not a piece.
		/// </summary>
		public Piece ParsePieceWithColor(StringParserController controller)
		{
			var maybeFirstChar = controller.GetFirstUnparsedChar();
			if (!maybeFirstChar.HasValue)
				return null;

			var color = char.IsUpper(maybeFirstChar.Value) ? PlayerColor.White : PlayerColor.Black;
			var maybePieceType = ParsePieceType(controller);
			if (!maybePieceType.HasValue)
				return null;

			return Piece.From(maybePieceType.Value, color);
		}
	}
}

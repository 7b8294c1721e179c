/*
 * Writes a PGNMove as text: "skipped" for empty moves, and O-O or O-O-O for castling. Other moves
 * get the piece letter, any origin file and rank, "x" plus the captured letter for captures, the
 * target, "=" promotion, "e.p." and a suffix. For example, a knight from g1 taking a pawn on f3
 * gives "Ng1xf3".
 */
namespace GameModel
{
	public class MoveFormatter
	{
		public string Format(PGNMove move)
		{
			switch (move.Type)
			{
				case MoveType.Empty:
					return FormatterStrings.emptyMove;
				case MoveType.CastleKingSide:
					return "O-O" + FormatSuffix(move);
				case MoveType.CastleQueenSide:
					return "O-O-O" + FormatSuffix(move);
			}
			var text = Letter(move.Piece);
			if (move.OriginFile.HasValue)
				text += move.OriginFile.Value.ToString().ToLower();
			text += move.OriginRank;
			if (move.Type != MoveType.Simple)
				text += "x" + Letter(move.TargetPiece);
			// Moves other than empty and castling must have a target file.
			text += move.TargetFile.Value.ToString().ToLower() + move.TargetRank;
			if (move.PromotedPiece.HasValue)
				text += "=" + (char)move.PromotedPiece.Value;
			if (move.Type == MoveType.CaptureEnPassant)
				text += "e.p.";
			return text + FormatSuffix(move);
		}

		// no letter for pawns
		string Letter(PieceType? pieceType)
		{
			return pieceType == null || pieceType == PieceType.Pawn ? string.Empty : ((char)pieceType.Value).ToString();
		}

		string FormatSuffix(PGNMove move)
		{
			// Only one mark is written: double check wins over check, and check over mate.
			var text = move.IsDoubleCheck ? "++" : move.IsCheck ? "+" : move.IsCheckMate ? "#" : string.Empty;
			return move.Annotation.HasValue ? text + new MoveAnnotationFormatter().Format(move.Annotation.Value) : text;
		}
	}

	public enum MoveAnnotation
	{
		Good, Mistake, Brilliant, Blunder, Interesting, Dubious, Equal,
		SlightAdvantageWhite, SlightAdvantageBlack, AdvantageWhite, AdvantageBlack, DecisiveAdvantageWhite, DecisiveAdvantageBlack
	}

	public class MoveAnnotationFormatter
	{
		/// <summary>
		/// Indexed by the MoveAnnotation value, so this order must follow the enum's.
		/// </summary>
		static readonly string[] symbols = { "!", "?", "!!", "??", "!?", "?!", "=", "+=", "=+", "+/-", "-/+", "+-", "-+" };

		public string Format(MoveAnnotation annotation) { return symbols[(int)annotation]; }
	}
}

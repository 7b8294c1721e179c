/*
 * Parses one chess move token from a StringParserController into a PGNMove, or returns null when
 * the text is not a valid move. ParseMove needs the token to start with a letter. It then reads an
 * empty move, castling, or a basic piece/file/rank move, and after that the optional suffixes in a
 * fixed order: promotion, en passant, check marks, and finally an annotation. A fresh
 * MoveParserState is passed through the basic-move helpers. It records whether a file or rank
 * belongs to the origin or target square, and which PGNMove field a piece letter fills. ParseMove
 * does not step back when it rejects a token.
 */
using BravaNex.DotNET;

namespace GameModel
{
	public class MoveParser
	{
		/// <summary>
		/// These helpers are created once in the constructor and reused for every move this
		/// instance parses.
		/// </summary>
		PieceParser pieceParser;
		SquareParser squareParser;
		MoveAnnotationFormatter moveAnnotationFormatter;

		public MoveParser()
		{
			pieceParser = new PieceParser();
			squareParser = new SquareParser();
			moveAnnotationFormatter = new MoveAnnotationFormatter();
		}

		public PGNMove ParseMove(StringParserController controller)
		{
			var move = new PGNMove
			{
				Type = MoveType.Simple
			};
			// A new state is made on each call, so no square or piece-role choice carries over
			// from the previous move.
			var parserState = new MoveParserState();

			controller.StepOverWhitespaceCharacters();
			var firstUnparsedChar = controller.GetFirstUnparsedChar();
			// Null means end of input. A token that starts with a non-letter, such as a move
			// number "1.", is not a move.
			if (firstUnparsedChar == null)
				return null;
			if (!char.IsLetter(firstUnparsedChar.Value))
				return null;

			controller.StepOverWhitespaceCharacters();
			// The empty-move string is checked first and consumes exactly
			// FormatterStrings.emptyMove.Length characters.
			if (IsEmptyMove(controller))
				ParseEmptyMove(controller, move);
			else if (IsCastle(controller))
				ParseCastling(controller, move);
			else
			{
				ParseBasicMove(controller, parserState, move);
				// A basic move without both a target file and a target rank, such as a lone "N",
				// is rejected.
				if (move.TargetFile == null || move.TargetRank == null)
					return null;
			}
			// Each suffix is optional. Because of this order, in "e8=Q+" the promotion is read
			// before the check mark.
			ParsePromote(controller, parserState, move);
			ParseEnPassant(controller, move);
			ParseCheckAndCheckmate(controller, move);

			ParseAnnotation(controller, move);
			// The move must be followed by whitespace. Leftover text, such as an annotation that
			// matched nothing, invalidates the whole token.
			if (!controller.UnparsedStringStartsWithWhitespace())
				return null;

			return move;
		}

		bool IsEmptyMove(StringParserController controller)
		{
			return controller.UnparsedStringStartsWith(FormatterStrings.emptyMove);
		}

		void ParseEmptyMove(StringParserController controller, PGNMove move)
		{
			move.Type = MoveType.Empty;
			controller.StepOverCharacter(FormatterStrings.emptyMove.Length);
		}

		bool IsCastle(StringParserController controller)
		{
			return controller.UnparsedStringStartsWith("O-O");
		}

		void ParseCastling(StringParserController controller, PGNMove move)
		{
			// "O-O-O" is tested first because "O-O" is its prefix and would otherwise read
			// queenside castling as kingside.
			if (controller.UnparsedStringStartsWith("O-O-O"))
			{
				move.Type = MoveType.CastleQueenSide;
				controller.StepOverCharacter("O-O-O".Length);
				return;
			}
			if (controller.UnparsedStringStartsWith("O-O"))
			{
				move.Type = MoveType.CastleKingSide;
				controller.StepOverCharacter("O-O".Length);
				return;
			}
		}

		/// <summary>
		/// Reads an optional piece, file and rank as the origin, then an optional "x", then a
		/// second piece/file/rank group as the target. For "Nbd7" the first pass gets piece N and
		/// origin file b, and the second gets target d7. For "e4" both values land in the origin
		/// and are moved to the target afterwards. A missing piece letter means a pawn.
		/// </summary>
		void ParseBasicMove(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			ParsePieceFileRank(controller, parserState, move);
			parserState.ParsingSquare = ParsingSquare.Target;
			ParseCapture(controller, parserState, move);
			ParsePieceFileRank(controller, parserState, move);
			OriginToTargetSquareIfTargetSquareNull(move);
			SetPieceAsPawnIfPieceIsNull(move);
		}

		void ParsePieceFileRank(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			ParsePiece(controller, parserState, move);
			ParseFile(controller, parserState, move);
			ParseRank(controller, parserState, move);
		}

		/// <summary>
		/// After "=", a piece letter is read in the PromoteTo role. If none follows, the previous
		/// role is restored and the parser steps back, leaving the "=" unparsed.
		/// </summary>
		void ParsePromote(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			if (!controller.UnparsedStringStartsWith('='))
				return;
			controller.StepOverCharacter();

			var oldPieceRole = parserState.PieceRole;
			parserState.PieceRole = PieceRole.PromoteTo;
			if (ParsePiece(controller, parserState, move))
				return;
			parserState.PieceRole = oldPieceRole;
			controller.StepBack();
		}

		bool ParsePiece(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			// Only uppercase letters count as pieces here, so lowercase file letters such as 'b'
			// are left for ParseFile.
			var optionalPieceType = pieceParser.ParsePieceTypeIfMatchesCasing(Casing.Uppercase, controller);
			if (optionalPieceType == null)
				return false;

			switch (parserState.PieceRole)
			{
				case PieceRole.Attack:
					move.Piece = optionalPieceType;
					break;
				case PieceRole.Captured:
					move.TargetPiece = optionalPieceType;
					break;
				case PieceRole.PromoteTo:
					move.PromotedPiece = optionalPieceType;
					break;
			}
			return true;
		}

		void ParseFile(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			var optionalFile = squareParser.ParseFileIfCase(Casing.Lowercase, controller);
			if (optionalFile == null)
				return;
			if (parserState.ParsingSquare == ParsingSquare.Origin)
				move.OriginFile = optionalFile;
			else
				move.TargetFile = optionalFile;
		}

		void ParseRank(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			var optionalRank = squareParser.ParseRank(controller);
			if (optionalRank == null)
				return;
			if (parserState.ParsingSquare == ParsingSquare.Origin)
				move.OriginRank = optionalRank;
			else
				move.TargetRank = optionalRank;
		}

		/// <summary>
		/// An "x" marks a capture and switches the piece role, so a letter right after it fills
		/// TargetPiece. For example, "BxNe5" records the knight as the captured piece.
		/// </summary>
		void ParseCapture(StringParserController controller, MoveParserState parserState, PGNMove move)
		{
			if (controller.UnparsedStringStartsWith("x"))
			{
				move.Type = MoveType.Capture;
				parserState.PieceRole = PieceRole.Captured;
				controller.StepOverCharacter("x".Length);
			}
		}

		/// <summary>
		/// This applies only to simple moves where no target square was read. The square read first
		/// is then really the destination, so it moves into the target fields and the origin is
		/// cleared.
		/// </summary>
		void OriginToTargetSquareIfTargetSquareNull(PGNMove move)
		{
			if (move.Type != MoveType.Simple)
				return;
			if (move.TargetFile != null)
				return;
			if (move.TargetRank != null)
				return;
			move.TargetFile = move.OriginFile;
			move.OriginFile = null;
			move.TargetRank = move.OriginRank;
			move.OriginRank = null;
		}

		void SetPieceAsPawnIfPieceIsNull(PGNMove move)
		{
			if (move.Piece == null)
				move.Piece = PieceType.Pawn;
		}

		/// <summary>
		/// The literal "e.p." overrides the move type. For example, "exd6e.p." becomes
		/// CaptureEnPassant.
		/// </summary>
		void ParseEnPassant(StringParserController controller, PGNMove move)
		{
			if (controller.UnparsedStringStartsWith("e.p."))
			{
				move.Type = MoveType.CaptureEnPassant;
				controller.StepOverCharacter("e.p.".Length);
			}
		}

		/// <summary>
		/// "++" is tested before "+" so that a double check is not read as a single check with a
		/// stray '+' left behind.
		/// </summary>
		void ParseCheckAndCheckmate(StringParserController controller, PGNMove move)
		{
			if (ParseCheckSpecialCase(controller, move))
				return;
			if (controller.UnparsedStringStartsWith("++"))
			{
				move.IsDoubleCheck = true;
				controller.StepOverCharacter("++".Length);
				return;
			}
			if (controller.UnparsedStringStartsWith("+"))
			{
				move.IsCheck = true;
				controller.StepOverCharacter("+".Length);
				return;
			}
			if (controller.UnparsedStringStartsWith("#"))
			{
				move.IsCheckMate = true;
				controller.StepOverCharacter("#".Length);
				return;
			}
		}

		/// <summary>
		/// Handles a token whose rest is one of the three White-advantage annotation strings,
		/// optionally preceded by "+". With the "+", only the check mark is consumed. Without it,
		/// nothing is consumed. In both cases, returning true skips the check tests below, so none
		/// of them can consume part of the annotation.
		/// </summary>
		bool ParseCheckSpecialCase(StringParserController controller, PGNMove move)
		{
			var formatter = new MoveAnnotationFormatter();
			var remainingString = controller.GetUnparsedStringBeforeAny(FormatterStrings.whitespaceCharacters);
			if (remainingString.IsNullOrEmpty())
				return false;

			if (remainingString == "+" + formatter.Format(MoveAnnotation.SlightAdvantageWhite)
				|| remainingString == "+" + formatter.Format(MoveAnnotation.AdvantageWhite)
				|| remainingString == "+" + formatter.Format(MoveAnnotation.DecisiveAdvantageWhite))
			{
				move.IsCheck = true;
				// Only the '+' is stepped over. The remaining annotation text is left for
				// ParseAnnotation.
				controller.StepOverCharacter();
				return true;
			}

			if (remainingString == formatter.Format(MoveAnnotation.SlightAdvantageWhite)
				|| remainingString == formatter.Format(MoveAnnotation.AdvantageWhite)
				|| remainingString == formatter.Format(MoveAnnotation.DecisiveAdvantageWhite))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Takes the text up to the next whitespace, or the whole unparsed remainder if that is
		/// null or empty. It compares that text with the formatted string of every MoveAnnotation
		/// value, and consumes it only on an exact match.
		/// </summary>
		void ParseAnnotation(StringParserController controller, PGNMove move)
		{
			var remainingString = controller.GetUnparsedStringBeforeAny(FormatterStrings.whitespaceCharacters);
			if (remainingString.IsNullOrEmpty())
				remainingString = controller.GetUnparsedString();
			if (remainingString.IsNullOrEmpty())
				return;
			foreach (MoveAnnotation annotationType in System.Enum.GetValues(typeof(MoveAnnotation)))
				if (remainingString == moveAnnotationFormatter.Format(annotationType))
				{
					move.Annotation = annotationType;
					controller.StepOverCharacter(remainingString.Length);
					return;
				}
		}
	}
}

/*
 * Pieces as a type and colour, compared by value. PieceType values are the letters themselves, so
 * casting to char gives the letter. PlayerColorExtensions flips a colour.
 */
using System;

namespace GameModel
{
	public enum PieceType
	{
		King = 'K', Queen = 'Q', Rook = 'R', Bishop = 'B', Knight = 'N', Pawn = 'P'
	}

	public enum PlayerColor
	{
		White,
		Black
	}

	public static class PlayerColorExtensions
	{
		public static PlayerColor Opposite(this PlayerColor color)
		{
			return color == PlayerColor.White ? PlayerColor.Black : PlayerColor.White;
		}
	}

	public class Piece : IEquatable<Piece>
	{
		public static readonly Piece WhiteKing = From(PieceType.King, PlayerColor.White);
		public static readonly Piece BlackKing = From(PieceType.King, PlayerColor.Black);
		public static readonly Piece WhiteQueen = From(PieceType.Queen, PlayerColor.White);
		public static readonly Piece WhiteRook = From(PieceType.Rook, PlayerColor.White);
		public static readonly Piece WhiteBishop = From(PieceType.Bishop, PlayerColor.White);
		public static readonly Piece WhiteKnight = From(PieceType.Knight, PlayerColor.White);

		public readonly PieceType PieceType;
		public readonly PlayerColor Color;

		Piece(PieceType pieceType, PlayerColor color)
		{
			PieceType = pieceType;
			Color = color;
		}

		/// <summary>
		/// Each call creates a new object, so pieces must be compared with == or Equals, never by
		/// reference.
		/// </summary>
		public static Piece From(PieceType pieceType, PlayerColor color) { return new Piece(pieceType, color); }

		public bool Equals(Piece other) { return !ReferenceEquals(other, null) && PieceType == other.PieceType && Color == other.Color; }

		public override bool Equals(object obj) { return Equals(obj as Piece); }

		/// <summary>
		/// The hash differs for all twelve pieces: a white king gives 'K' (75) × 2 + 0 = 150, a
		/// black king 151.
		/// </summary>
		public override int GetHashCode() { return (int)PieceType * 2 + (int)Color; }

		/// <summary>
		/// Handles null on either side: two nulls are equal, and null never equals a piece.
		/// </summary>
		public static bool operator ==(Piece a, Piece b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }

		public static bool operator !=(Piece a, Piece b) { return !(a == b); }

		// FEN letter: uppercase for white, lowercase for black
		public override string ToString()
		{
			var letter = ((char)PieceType).ToString();
			return Color == PlayerColor.White ? letter : letter.ToLower();
		}
	}
}

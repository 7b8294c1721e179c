/*
 * Holds one game position: a piece grid addressed by 1-based file and rank, the player and phase
 * to move, the last target squares, the square colouring, castling rights and en passant squares.
 * CastlingRights keeps one flag per colour and side and finds each side's rook home square. The
 * copy constructor clones the grid, rights and en passant map, so changing the copy leaves the
 * original's collections as they were.
 */
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;

namespace GameModel
{
	public enum CastlingType
	{
		Kingside,
		Queenside
	}

	public class CastlingRights
	{
		/// <summary>
		/// Indexed [(int)colour, (int)castling type]; a colour or type value outside 0..1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		readonly bool[,] rights;

		public CastlingRights() { rights = new bool[2, 2]; }

		public CastlingRights(CastlingRights other) { rights = (bool[,])other.rights.Clone(); }

		public bool CanCastle(PlayerColor color, CastlingType castlingType) { return rights[(int)color, (int)castlingType]; }

		public void Add(PlayerColor color, CastlingType castlingType) { rights[(int)color, (int)castlingType] = true; }

		public void RemoveFor(PlayerColor color)
		{
			rights[(int)color, (int)CastlingType.Kingside] = false;
			rights[(int)color, (int)CastlingType.Queenside] = false;
		}

		/// <summary>
		/// Clears each right whose rook home from GetRookSquare equals rookSquare, so for White, a1
		/// clears only the queenside right.
		/// </summary>
		public void Remove(PlayerColor color, Square rookSquare)
		{
			foreach (CastlingType castlingType in System.Enum.GetValues(typeof(CastlingType)))
				if (GetRookSquare(color, castlingType) == rookSquare)
					rights[(int)color, (int)castlingType] = false;
		}

		public Square GetRookSquare(PlayerColor color, CastlingType castlingType)
		{
			// The kingside rook starts on file H and the queenside rook on A, on rank 1 for White
			// and rank 8 for any other colour.
			return new Square(castlingType == CastlingType.Kingside ? File.H : File.A, color == PlayerColor.White ? 1 : 8);
		}
	}

	public class BoardState
	{
		readonly Piece[,] pieces;

		public TurnPhase turnPhase;
		public Square lastTargetSquare;
		public Square secondaryLastTargetSquare;
		public BoardColoring coloring;
		public readonly CastlingRights castlingRights;
		// each en passant square with the colour of the pawn that made it
		public readonly Dictionary<Square, PlayerColor> enPassantSquares;

		public BoardState(int files, int ranks)
		{
			pieces = new Piece[files, ranks];
			castlingRights = new CastlingRights();
			enPassantSquares = new Dictionary<Square, PlayerColor>();
		}

		public BoardState(BoardState other)
		{
			pieces = (Piece[,])other.pieces.Clone();
			CurrentPlayer = other.CurrentPlayer;
			turnPhase = other.turnPhase;
			lastTargetSquare = other.lastTargetSquare;
			secondaryLastTargetSquare = other.secondaryLastTargetSquare;
			coloring = other.coloring;
			castlingRights = new CastlingRights(other.castlingRights);
			enPassantSquares = new Dictionary<Square, PlayerColor>(other.enPassantSquares);
		}

		public PlayerColor CurrentPlayer { get; set; }

		public int Files { get { return pieces.GetLength(0); } }

		public int Ranks { get { return pieces.GetLength(1); } }

		public Piece this[Square square]
		{
			// File and rank are 1-based, so file value 2 and rank 3 read pieces[1, 2]; a square
			// off the grid throws, so check IsSquareWithinBoard first.
			get { return pieces[(int)square.File - 1, square.Rank - 1]; }
			set { pieces[(int)square.File - 1, square.Rank - 1] = value; }
		}

		public IEnumerable<Square> AllSquares()
		{
			// Goes rank by rank from 1, with files ascending within each, so a 2-file, 2-rank
			// board yields (1,1), (2,1), (1,2), (2,2) as (file, rank).
			return Enumerable.Range(1, Ranks).SelectMany(rank => Enumerable.Range(1, Files).Select(file => new Square((File)file, rank)));
		}

		public bool IsSquareWithinBoard(Square square)
		{
			return square.File >= File.A && (int)square.File <= Files && square.Rank >= 1 && square.Rank <= Ranks;
		}

		public bool IsSquareEmpty(Square square) { return this[square] == null; }

		public SquareColor ColorOfSquare(Square square) { return coloring[square]; }

		public SquareColor? ColorOfLastTargetSquare()
		{
			return lastTargetSquare == null ? null : ColorOfSquare(lastTargetSquare);
		}

		/// <summary>
		/// Tags the square with CurrentPlayer, so call it before the turn passes; adding the same
		/// square again overwrites its colour.
		/// </summary>
		public void AddEnPassantSquare(Square square) { enPassantSquares[square] = CurrentPlayer; }

		public void RemoveEnPassantSquare(Square square) { enPassantSquares.Remove(square); }

		public void RemoveEnPassantSquaresOfPlayer(PlayerColor color) { enPassantSquares.RemoveAll(pawnColor => pawnColor == color); }
	}
}

/*
 * Implements the legal-move rules and turn sequence for a chess variant in which each player's
 * turn has a Reaction phase and an Action phase, and a piece's destinations depend on the colour
 * of the last target square. Available squares are built in layers: geometric reach per piece,
 * then pawn and castling extras, then the square-colour filter for the current phase. Player input
 * (MoveData) and PGN moves both resolve to an origin and target square, which CreateMove sorts
 * into castling, promotion, double-pawn, en passant or simple moves. The game is decided by which
 * kings remain on the board.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BravaNex.DotNET;
using GameModel;

public class Rules : IRules
{
    /// <summary>
    /// Turns run in this order, and NextTurnInfo and TurnInfoForMove index into it with wraparound,
    /// so reordering it changes the turn sequence. Both look up an entry by building a new
    /// TurnInfo, so they rely on TurnInfo comparing equal by player and phase.
    /// </summary>
    public static readonly TurnInfo[] allTurnInfosInOrder = 
    {
        new TurnInfo(PlayerColor.White, TurnPhase.Reaction),
        new TurnInfo(PlayerColor.White, TurnPhase.Action),
        new TurnInfo(PlayerColor.Black, TurnPhase.Reaction),
        new TurnInfo(PlayerColor.Black, TurnPhase.Action),
    };

    /// <summary>
    /// Holds direction vectors per piece type. Pawn has no entry because pawn movement is handled
    /// separately, which is why the lookup in SquaresReachableByPieceAt is guarded by a pawn check.
    /// </summary>
    private readonly Dictionary<PieceType, Vector2Int[]> pieceMoveVectors;

    public Rules() 
    {
        // Queen and King share the same eight directions; only the step limit from
        // IsPieceLinePiece tells them apart.
        pieceMoveVectors = new Dictionary<PieceType, Vector2Int[]>
        {
            { PieceType.Rook, new[] { Vector2Int.right, Vector2Int.up, Vector2Int.left, Vector2Int.down } },
            { PieceType.Knight, new[] { new Vector2Int(2, 1), new Vector2Int(1, 2), new Vector2Int(-1, 2), new Vector2Int(-2, 1), new Vector2Int(-2, -1), new Vector2Int(-1, -2), new Vector2Int(1, -2), new Vector2Int(2, -1) } },
            { PieceType.Bishop, new[] { new Vector2Int(1, 1), new Vector2Int(-1, 1), new Vector2Int(-1, -1), new Vector2Int(1, -1) } },
            { PieceType.Queen, new[] { Vector2Int.right, new Vector2Int(1, 1), Vector2Int.up, new Vector2Int(-1, 1), Vector2Int.left, new Vector2Int(-1, -1), Vector2Int.down, new Vector2Int(1, -1) } },
            { PieceType.King, new[] { Vector2Int.right, new Vector2Int(1, 1), Vector2Int.up, new Vector2Int(-1, 1), Vector2Int.left, new Vector2Int(-1, -1), Vector2Int.down, new Vector2Int(1, -1) } },
        };
    }

    #region Find Available Squares

    public HashSet<Square> SquaresWithMovablePiece(BoardState state)
    {
        var squaresWithCurrentPlayersPiece = state.AllSquares().Where(square => IsCurrentPlayerPieceAt(square, state));

        var squaresWithMovablePiece = new HashSet<Square>(squaresWithCurrentPlayersPiece);
        // The pieces standing on the last one or two target squares cannot move this turn.
        // Removing a square that is not in the set has no effect.
        squaresWithMovablePiece.Remove(state.lastTargetSquare);
        squaresWithMovablePiece.Remove(state.secondaryLastTargetSquare);

        return squaresWithMovablePiece;
    }

    /// <summary>
    /// Builds the full destination set for every movable piece. LegalMoveExists applies the same
    /// test but stops at the first hit.
    /// </summary>
    public HashSet<Square> SquaresWithMovablePiecesThatHaveLegalDestination(BoardState boardState)
    {
        return SquaresWithMovablePiece(boardState).Where(square => AvailableSquaresForPieceAt(square, boardState).Count > 0).ToSet();
    }

    /// <summary>
    /// Returns the reachable squares that fail the colour rule, which is exactly the reachable set
    /// minus AvailableSquaresForPieceAt.
    /// </summary>
    public HashSet<Square> IllegalReachableSquares(Square square, BoardState boardState)
    {
        var squaresReachableByPieceAtSquare = SquaresReachableByPieceAt(square, boardState);
        return squaresReachableByPieceAtSquare.Where(squareToFilter => !IsSquareWithLegalColor(squareToFilter, boardState)).ToSet();
    }

    /// <summary>
    /// Check is not considered here, so a move that leaves the own king attacked still counts as
    /// available.
    /// </summary>
    public HashSet<Square> AvailableSquaresForPieceAt(Square square, BoardState state)
    {
        var squaresReachableByPieceAtSquare = SquaresReachableByPieceAt(square, state);

        var availableSquares = squaresReachableByPieceAtSquare.Where(squareToFilter => IsSquareWithLegalColor(squareToFilter, state));

        return availableSquares.ToSet();
    }

    /// <summary>
    /// The square is expected to hold a piece. Non-pawns combine rays from pieceMoveVectors, and
    /// kings also add castling targets.
    /// </summary>
    private HashSet<Square> SquaresReachableByPieceAt(Square square, BoardState boardState)
    {
        var reachableSquares = new HashSet<Square>();

        Piece piece = boardState[square];
        // Line pieces get an unbounded step count, and their rays end only at the board edge or at
        // the first occupied square.
        var maxSteps = IsPieceLinePiece(piece) ? int.MaxValue : 1;
        if (piece.PieceType != PieceType.Pawn)
        {
            foreach (var moveVector in pieceMoveVectors[piece.PieceType])
            {
                reachableSquares.UnionWith(SquaresReachableByPieceAt(square, boardState, moveVector, maxSteps));
            }
        }

        if (piece.PieceType == PieceType.Pawn)
        {
            reachableSquares.UnionWith(SquaresReachableByPawnAt(square, boardState));
        }
        else if (piece.PieceType == PieceType.King)
        {
            reachableSquares.UnionWith(FindCastlingSquares(square, boardState));
        }

        return reachableSquares;
    }

    private bool IsCurrentPlayerPieceAt(Square square, BoardState boardState)
    {
        if (boardState.IsSquareEmpty(square))
        {
            return false;
        }
        else
        {
            Piece pieceAt = boardState[square];
            return pieceAt.Color == boardState.CurrentPlayer;
        }
    }

    /// <summary>
    /// The destination colour is compared with the colour of the last target square. In Reaction it
    /// must match and in Action it must differ. For example, if the last move landed on a dark
    /// square, Reaction allows only dark targets and Action only light ones. With no previous move,
    /// every square passes. Any other phase value yields false.
    /// </summary>
    private bool IsSquareWithLegalColor(Square square, BoardState boardState)
    {
        var squareColor = boardState.ColorOfSquare(square);
        var lastMoveColorOpt = boardState.ColorOfLastTargetSquare();
        if (!lastMoveColorOpt.HasValue)
        {
            // first move
            return true;
        }
        var lastMoveColor = lastMoveColorOpt.Value;
        if (boardState.turnPhase == TurnPhase.Reaction && lastMoveColor == squareColor)
        {
            return true;
        }

        if (boardState.turnPhase == TurnPhase.Action && lastMoveColor != squareColor)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks one ray. Empty squares are added and the walk continues, while the first occupied
    /// square ends it and is included only when it holds an opposing piece. The step count rises
    /// only on empty squares, so with maxSteps 1 a knight on b1 with vector (2,1) yields just c3,
    /// empty or enemy.
    /// </summary>
    private HashSet<Square> SquaresReachableByPieceAt(Square originSquare, BoardState boardState, Vector2Int pieceMoveVector, int maxSteps)
    {
        var squares = new HashSet<Square>();
        Square targetSquare = originSquare.ShiftBy(pieceMoveVector);
        int steps = 1;
        while (steps <= maxSteps && boardState.IsSquareWithinBoard(targetSquare))
        {
            if (boardState.IsSquareEmpty(targetSquare))
            {
                squares.Add(targetSquare);
                targetSquare = targetSquare.ShiftBy(pieceMoveVector);
                steps += 1;
            }
            else
            {
                if (IsCapture(originSquare, targetSquare, boardState))
                {
                    squares.Add(targetSquare);
                }
                break;
            }
        }
        return squares;
    }

    /// <summary>
    /// Castling targets are two files from the king, toward the king's side or the queen's side.
    /// </summary>
    private HashSet<Square> FindCastlingSquares(Square kingSquare, BoardState boardState)
    {
        var castlingSquares = new HashSet<Square>();

        if (CanCastle(kingSquare, CastlingType.Kingside, boardState))
        {
            Square castlingTarget = kingSquare.ShiftBy(2, 0);
            castlingSquares.Add(castlingTarget);
        }

        if (CanCastle(kingSquare, CastlingType.Queenside, boardState))
        {
            Square castlingTarget = kingSquare.ShiftBy(-2, 0);
            castlingSquares.Add(castlingTarget);
        }

        return castlingSquares;
    }

    /// <summary>
    /// Requires castling rights and that the first piece met when sliding from the king is the rook
    /// recorded in the castling rights, meaning every square between them is empty. Attacked
    /// squares are not checked.
    /// </summary>
    private bool CanCastle(Square kingSquare, CastlingType castlingType, BoardState boardState)
    {
        Piece king = boardState[kingSquare];

        if (! boardState.castlingRights.CanCastle(king.Color, castlingType))
        {
            return false;
        }

        var kingMoveVector = castlingType == CastlingType.Kingside ? Vector2Int.right : Vector2Int.left;
        Square firstPieceSquare = FindFirstSquareWithPieceFrom(kingSquare, boardState, kingMoveVector);

        Square rookSquare = boardState.castlingRights.GetRookSquare(king.Color, castlingType);
        return firstPieceSquare == rookSquare;
    }

    /// <summary>
    /// Returns null when the ray leaves the board without meeting a piece, which then never equals
    /// the rook square.
    /// </summary>
    private Square FindFirstSquareWithPieceFrom(Square originSquare, BoardState boardState, Vector2Int moveVector)
    {
        Square square = originSquare.ShiftBy(moveVector);
        while (boardState.IsSquareWithinBoard(square) && boardState.IsSquareEmpty(square))
        {
            square = square.ShiftBy(moveVector);
        }
        if (boardState.IsSquareWithinBoard(square))
        {
            return square;
        }
        return null;
    }

    /// <summary>
    /// White pawns move toward higher ranks (+1) and Black toward lower ranks (-1). The double step
    /// is only offered when the single step is empty.
    /// </summary>
    private HashSet<Square> SquaresReachableByPawnAt(Square pawnSquare, BoardState boardState)
    {
        var reachableSquares = new HashSet<Square>();
        Piece pawn = boardState[pawnSquare];
        var moveDirection = pawn.Color == PlayerColor.White ? 1 : -1;

        // one square forward
        Square forwardSquare = pawnSquare.ShiftBy(0, moveDirection);
        // Returning early also skips the capture checks, which cannot matter because both diagonal
        // targets lie on the same off-board rank.
        if (!boardState.IsSquareWithinBoard(forwardSquare))
        {
            return reachableSquares;
        }
        if (boardState.IsSquareEmpty(forwardSquare))
        {
            reachableSquares.Add(forwardSquare);

            // two squares forward
            Square doubleForwardSquare = forwardSquare.ShiftBy(0, moveDirection);
            // The double-step square needs its own board check, because a short board can end
            // right after the single-step square.
            if (IsPawnInStartingRank(pawnSquare, boardState) && boardState.IsSquareWithinBoard(doubleForwardSquare) && boardState.IsSquareEmpty(doubleForwardSquare))
            {
                reachableSquares.Add(doubleForwardSquare);
            }
        }

        // capture square front-left
        Square leftCaptureSquare = pawnSquare.ShiftBy(-1, moveDirection);
        if (IsCaptureWithPawn(pawnSquare, leftCaptureSquare, boardState))
        {
            reachableSquares.Add(leftCaptureSquare);
        }

        // capture square front-right
        Square rightCaptureSquare = pawnSquare.ShiftBy(1, moveDirection);
        if (IsCaptureWithPawn(pawnSquare, rightCaptureSquare, boardState))
        {
            reachableSquares.Add(rightCaptureSquare);
        }

        return reachableSquares;
    }

    /// <summary>
    /// The board check comes first because IsCapture and IsEnPassantMove index the target square.
    /// </summary>
    private bool IsCaptureWithPawn(Square originSquare, Square targetSquare, BoardState boardState)
    {
        if (!boardState.IsSquareWithinBoard(targetSquare))
        {
            return false;
        }
        return IsCapture(originSquare, targetSquare, boardState) || IsEnPassantMove(originSquare, targetSquare, boardState);
    }

    private bool IsPawnInStartingRank(Square pawnSquare, BoardState boardState)
    {
        Piece pawn = boardState[pawnSquare];
        // && binds tighter than ||. White starts on rank 2 and Black on Ranks - 1, for example
        // rank 7 on an 8-rank board.
        return pawn.Color == PlayerColor.White && pawnSquare.Rank == 2 || pawn.Color == PlayerColor.Black && pawnSquare.Rank == boardState.Ranks - 1;
    }

    /// <summary>
    /// A capture needs both squares occupied and the two pieces in different colours. Empty squares
    /// are tested first so that no null piece is read.
    /// </summary>
    private bool IsCapture(Square originSquare, Square targetSquare, BoardState boardState)
    {
        if (boardState.IsSquareEmpty(originSquare) || boardState.IsSquareEmpty(targetSquare))
        {
            return false;
        }
        
        Piece originPiece = boardState[originSquare];
        Piece targetPiece = boardState[targetSquare];

        return originPiece.Color != targetPiece.Color;
    }

    private bool IsPieceLinePiece(Piece piece)
    {
        return piece.PieceType == PieceType.Bishop || piece.PieceType == PieceType.Queen || piece.PieceType == PieceType.Rook;
    }

    /// <summary>
    /// enPassantSquares maps a passed-over square to the colour of the pawn that created it. After
    /// White plays e2-e4, e3 is stored as White, and the pawn to remove sits one rank up, on e4.
    /// </summary>
    private Square EnPassantCapturedPieceSquare(Square targetSquare, BoardState boardState)
    {
        return boardState.enPassantSquares[targetSquare] == PlayerColor.White ? targetSquare.ShiftBy(Vector2Int.up) : targetSquare.ShiftBy(Vector2Int.down);
    }
    #endregion

    #region Convert initial data to a move

    /// <summary>
    /// The order of checks matters. A king moving two files is castling before anything else, a
    /// pawn reaching the last rank is a promotion even on a capture, and en passant is only tested
    /// once a double step is ruled out. A null origin, including an unresolved PGN origin, becomes
    /// an EmptyMove.
    /// </summary>
    public IMove CreateMove(MoveData moveData, BoardState boardState)
    {
        Square originSquare = moveData.originSquare;
        Square targetSquare = moveData.targetSquare;

        if (originSquare == null)
        {
            return new EmptyMove();
        }

        if (IsCastlingMove(originSquare, targetSquare, boardState))
        {
            return CreateCastlingMove(originSquare, targetSquare, boardState);
        }
        if (IsPromotionMove(originSquare, targetSquare, boardState))
        {
            // For promotions, promotedPiece must be set; reading Value on an empty nullable throws
            // InvalidOperationException.
            return CreatePromotionMove(originSquare, targetSquare, moveData.promotedPiece.Value, boardState);
        }
        if (IsDoublePawnMove(originSquare, targetSquare, boardState))
        {
            return CreateDoublePawnMove(originSquare, targetSquare);
        }
        if (IsEnPassantMove(originSquare, targetSquare, boardState))
        {
            return CreateEnPassantMove(originSquare, targetSquare, EnPassantCapturedPieceSquare(targetSquare, boardState), boardState);
        }
        return CreateSimpleMove(originSquare, targetSquare, boardState);
    }

    #endregion

    #region Convert PGN move to a move

    /// <summary>
    /// A PGN move is first turned into origin and target squares, so it goes through the same
    /// dispatch as UI input.
    /// </summary>
    public IMove CreateMove(PGNMove pgnMove, BoardState boardState)
    {
        MoveData moveData = CreateMoveData(pgnMove, boardState);
        return CreateMove(moveData, boardState);
    }

    /// <summary>
    /// An empty PGN move leaves the origin null, which CreateMove turns into an EmptyMove.
    /// </summary>
    private MoveData CreateMoveData(PGNMove pgnMove, BoardState boardState)
    {
        MoveData moveData = new MoveData();
        if (pgnMove.Type == MoveType.Empty)
        {
            return moveData;
        }
        if (pgnMove.Type == MoveType.CastleKingSide)
        {
            // PGN castling assumes the king stands on the e-file of rank 1 or 8, with the target
            // two files away.
            moveData.originSquare = boardState.CurrentPlayer == PlayerColor.White ? new Square(File.E, 1) : new Square(File.E, 8);
            moveData.targetSquare = moveData.originSquare.ShiftBy(new Vector2Int(2, 0));

            return moveData;
        }
        if (pgnMove.Type == MoveType.CastleQueenSide)
        {
            moveData.originSquare = boardState.CurrentPlayer == PlayerColor.White ? new Square(File.E, 1) : new Square(File.E, 8);
            moveData.targetSquare = moveData.originSquare.ShiftBy(new Vector2Int(-2, 0));

            return moveData;
        }

        // A PGN move without a piece letter is treated as a pawn move of the current player.
        var piece = pgnMove.Piece.HasValue ? Piece.From(pgnMove.Piece.Value, boardState.CurrentPlayer) : Piece.From(PieceType.Pawn, boardState.CurrentPlayer);

        moveData.targetSquare = new Square(pgnMove.TargetFile.Value, pgnMove.TargetRank.Value);

        Square originSquare;
        // Only a fully specified origin skips the search. A single file or rank hint is passed on
        // to narrow it.
        if (pgnMove.OriginFile.HasValue && pgnMove.OriginRank.HasValue)
        {
            originSquare = new Square(pgnMove.OriginFile.Value, pgnMove.OriginRank.Value);
        }
        else
        {
            originSquare = OriginSquareFor(piece, pgnMove.OriginFile, pgnMove.OriginRank, moveData.targetSquare, boardState);
        }

        moveData.originSquare = originSquare;
        moveData.promotedPiece = pgnMove.PromotedPiece;

        return moveData;
    }

    /// <summary>
    /// Finds squares holding a piece equal to the given one (same type and colour), narrowed by the
    /// file hint, or else by the rank hint.
    /// </summary>
    private Square OriginSquareFor(Piece piece, File? originFile, int? originRank, Square targetSquare, BoardState boardState)
    {
        List<Square> relevantSquares = boardState.AllSquares().Where(square => boardState[square] == piece).ToList();

        if (originFile != null)
        {
            relevantSquares.RemoveAll(square => square.File != originFile || originFile == null);
        }
        else if (originRank != null)
        {
            relevantSquares.RemoveAll(square => square.Rank != originRank || originRank == null);
        }

        // Picks the first candidate whose geometric reach contains the target, ignoring the colour
        // rule and movability. Null means no candidate, which ends as an EmptyMove.
        return relevantSquares.FirstOrDefault(square => SquaresReachableByPieceAt(square, boardState).Contains(targetSquare));
    }

    #endregion

    #region Convert move to PGN move

    /// <summary>
    /// Looks for other pieces of the same type and colour that can also reach the target, then
    /// picks the shortest qualifier. Knights on b1 and f1 both reaching d2 differ by file, giving
    /// File. Rooks on a1 and a5 reaching a3 share a file, giving Rank.
    /// </summary>
    private DisambiguationInfo GetDisambiguationInfo(Square originSquare, Square targetSquare, BoardState boardState)
    {
        var sameTypePiecesReachingTarget = boardState.AllSquares()
                            .Where(square => boardState[originSquare] == boardState[square])
                            .Where(square => square != originSquare)
                            .Where(square => SquaresReachableByPieceAt(square, boardState).Contains(targetSquare)).ToList();

        if (sameTypePiecesReachingTarget.Count == 0)
        {
            return DisambiguationInfo.No;
        }
        if (sameTypePiecesReachingTarget.Count(square => square.File == originSquare.File) == 0) 
        {
            return DisambiguationInfo.File;
        }
        if (sameTypePiecesReachingTarget.Count(square => square.Rank == originSquare.Rank) == 0)
        {
            return DisambiguationInfo.Rank;
        }
        return DisambiguationInfo.FileRank;
    }

    #endregion

    #region IMove creation

    private SimpleMove CreateSimpleMove(Square originSquare, Square targetSquare, BoardState boardState)
    {
        PieceType pieceType = boardState[originSquare].PieceType;
        Piece capturedPiece = boardState[targetSquare];
        // Pawn captures always use the file, as in exd5. The captured piece is whatever is on the
        // target, so it is null for a plain move or an en passant move.
        DisambiguationInfo disambiguationInfo = pieceType == PieceType.Pawn && capturedPiece != null ? DisambiguationInfo.File : GetDisambiguationInfo(originSquare, targetSquare, boardState);

        return new SimpleMove(pieceType, originSquare, targetSquare, capturedPiece, disambiguationInfo);
    }

    /// <summary>
    /// The origin must hold a piece. Only pawns qualify, judged by the target's rank for the pawn's
    /// own colour.
    /// </summary>
    public bool IsPromotionMove(Square originSquare, Square targetSquare, BoardState boardState)
    {
        // pawn can only reach special squares by a promotion move
        Piece piece = boardState[originSquare];
        if (piece.PieceType != PieceType.Pawn)
        {
            return false;
        }
        return IsSquareInPromoteRank(targetSquare, boardState, piece.Color);
    }

    private bool IsCastlingMove(Square kingOrigin, Square kingTarget, BoardState boardState)
    {
        Piece piece = boardState[kingOrigin];
        if (piece.PieceType != PieceType.King)
        {
            return false;
        }
        var fileDifference = kingOrigin.File - kingTarget.File;
        // Any king move of two or more files counts as castling, in either direction.
        return fileDifference >= 2 || fileDifference <= -2;

    }

    /// <summary>
    /// The king target is recomputed as two files from the origin. The rook is taken from the h- or
    /// a-file of the king's rank and lands beside the king on the inner side: e1-g1 moves h1-f1,
    /// and e1-c1 moves a1-d1.
    /// </summary>
    private CastlingMove CreateCastlingMove(Square originSquare, Square targetSquare, BoardState boardState)
    {
        Square kingOrigin = originSquare;
        Square kingTarget;
        Square rookOrigin;
        Square rookTarget;
        if (GetCastlingType(originSquare, targetSquare) == CastlingType.Kingside)
        {
            kingTarget = kingOrigin.ShiftBy(2, 0);
            rookOrigin = new Square(File.H, kingOrigin.Rank);
            rookTarget = kingTarget.ShiftBy(Vector2Int.left);
        }
        else
        {
            kingTarget = kingOrigin.ShiftBy(-2, 0);
            rookOrigin = new Square(File.A, kingOrigin.Rank);
            rookTarget = kingTarget.ShiftBy(Vector2Int.right);
        }
        var kingSimpleMove = new SimpleMove(PieceType.King, kingOrigin, kingTarget);
        var rookSimpleMove = new SimpleMove(PieceType.Rook, rookOrigin, rookTarget);
        return new CastlingMove(kingSimpleMove, rookSimpleMove, GetCastlingType(kingOrigin, kingTarget));
    }

    /// <summary>
    /// A positive file delta, toward the h-file, means kingside.
    /// </summary>
    private CastlingType GetCastlingType(Square kingOrigin, Square kingTarget)
    {
        return kingTarget.File - kingOrigin.File > 0 ? CastlingType.Kingside : CastlingType.Queenside;
    }

    private bool IsSquareInPromoteRank(Square square, BoardState boardState)
    {
        return IsSquareInPromoteRank(square, boardState, boardState.CurrentPlayer);
    }
    /// <summary>
    /// White promotes on the highest rank (Ranks) and Black on rank 1.
    /// </summary>
    private bool IsSquareInPromoteRank(Square square, BoardState boardState, PlayerColor playerColor)
    {
        return playerColor == PlayerColor.White && square.Rank == boardState.Ranks || playerColor == PlayerColor.Black && square.Rank == 1;
    }

    private PromotionMove CreatePromotionMove(Square originSquare, Square targetSquare, PieceType promotedPiece,
                                                BoardState boardState)
    {
        var simpleMove = CreateSimpleMove(originSquare, targetSquare, boardState);
        return new PromotionMove(simpleMove, promotedPiece);
    }

    /// <summary>
    /// The en passant square must have been created by the opposing colour, so a pawn cannot
    /// capture on a square made by its own side.
    /// </summary>
    private bool IsEnPassantMove(Square originSquare, Square targetSquare, BoardState boardState)
    {
        Piece piece = boardState[originSquare];
        if (piece.PieceType != PieceType.Pawn)
        {
            return false;
        }
        return boardState.enPassantSquares.ContainsKey(targetSquare) && boardState.enPassantSquares[targetSquare] != piece.Color;
    }

    private EnPassantMove CreateEnPassantMove(Square originSquare, Square targetSquare, Square enPassantSquare, BoardState boardState)
    {
        var simpleMove = CreateSimpleMove(originSquare, targetSquare, boardState);
        var capturedPiece = boardState[enPassantSquare];
        return new EnPassantMove(simpleMove, enPassantSquare, capturedPiece);
    }

    private bool IsDoublePawnMove(Square originSquare, Square targetSquare, BoardState boardState)
    {
        Piece piece = boardState[originSquare];

        if (piece.PieceType != PieceType.Pawn)
        {
            return false;
        }

        // Only the rank distance is checked. Promotion and castling are handled before this in
        // CreateMove.
        var rankDifference = originSquare.Rank - targetSquare.Rank;
        return rankDifference == 2 || rankDifference == -2;
        
    }

    private DoublePawnMove CreateDoublePawnMove(Square originSquare, Square targetSquare)
    {
        var simpleMove = new SimpleMove(PieceType.Pawn, originSquare, targetSquare);
        // The skipped square is the midpoint rank: e2-e4 gives (2+4)/2 = 3, so e3.
        var enPassantRank = (originSquare.Rank + targetSquare.Rank) / 2;
        var enPassantSquare = new Square(originSquare.File, enPassantRank);
        return new DoublePawnMove(simpleMove, enPassantSquare);
    }
    #endregion

    #region Game sequence

    public TurnInfo NextTurnInfo(PlayerColor currentPlayer, TurnPhase currentTurnPhase)
    {
        int currentIndex = System.Array.IndexOf(allTurnInfosInOrder, new TurnInfo(currentPlayer, currentTurnPhase));
        // Wraps around. From Black Action (index 3), (3+1) % 4 = 0 gives White Reaction.
        int nextIndex = (currentIndex + 1) % allTurnInfosInOrder.Length;
        return allTurnInfosInOrder[nextIndex];
    }

    /// <summary>
    /// Counts moveIndex turns from the given starting turn. moveIndex may be negative to count
    /// backwards.
    /// </summary>
    public TurnInfo TurnInfoForMove(int moveIndex, PlayerColor firstPlayer, TurnPhase initialTurnPhase)
    {
        int firstIndex = System.Array.IndexOf(allTurnInfosInOrder, new TurnInfo(firstPlayer, initialTurnPhase));
        int moveTurnIndex = (firstIndex + moveIndex) % allTurnInfosInOrder.Length;
        // C# % keeps the sign of the dividend. Starting at White Action (1) with moveIndex -3
        // gives -2 % 4 = -2, and adding 4 gives index 2, Black Reaction.
        if (moveTurnIndex < 0)
        {
            moveTurnIndex += allTurnInfosInOrder.Length;
        }
        return allTurnInfosInOrder[moveTurnIndex];
    }

    public bool LegalMoveExists(BoardState boardState)
    {
        foreach (var square in SquaresWithMovablePiece(boardState))
        {
            if (AvailableSquaresForPieceAt(square, boardState).Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the square directly behind the pawn on that square: one rank down for White, one
    /// rank up for Black.
    /// </summary>
    public Square EnPassantSquareCreatedByPawnAt(Square square, BoardState boardState)
    {
        Piece piece = boardState[square];
        return piece.Color == PlayerColor.White ? square.ShiftBy(Vector2Int.down) : square.ShiftBy(Vector2Int.up);
    }

    public bool UnableToPlayActionMove(IMove move, BoardState boardState)
    {
        // True only for an EmptyMove made in the Reaction phase. Any move in the Action phase
        // returns false.
        return boardState.turnPhase == TurnPhase.Reaction && move is EmptyMove;
    }

    public GameResult Result(BoardState boardState)
    {
        // This query is lazy, so each Contains below scans the board again.
        var playersWithKing = boardState.AllSquares()
                            .Where(square => !boardState.IsSquareEmpty(square))
                            .Where(square => boardState[square].PieceType == PieceType.King)
                            .Select(square => boardState[square].Color);

        bool whiteHasKing = playersWithKing.Contains(PlayerColor.White);
        bool blackHasKing = playersWithKing.Contains(PlayerColor.Black);

        // The game ends once exactly one side still has a king. With both kings, or neither, it
        // stays Open.
        if (whiteHasKing && !blackHasKing)
        {
            return GameResult.White;
        }
        if (!whiteHasKing && blackHasKing)
        {
            return GameResult.Black;
        }

        return GameResult.Open;
    }

    /// <summary>
    /// Finds the king through Piece equality and returns false when that king is absent.
    /// </summary>
    public bool IsKingInCheck(PlayerColor kingColor, BoardState boardState)
    {
        var kingsSquare = boardState.AllSquares().FirstOrDefault(square => boardState[square] == Piece.From(PieceType.King, kingColor));

        if (kingsSquare == null)
        {
            return false;
        }

        // Attacks use geometric reach only, ignoring the square-colour rule and which pieces may
        // move this turn. Pawn forward steps and castling targets cannot hit an occupied king
        // square, so in practice only their captures count.
        return boardState.AllSquares()
                         .Where(square => boardState[square] != null && boardState[square].Color != kingColor)
                        .Any(square => SquaresReachableByPieceAt(square, boardState).Contains(kingsSquare));
    }
    #endregion
}

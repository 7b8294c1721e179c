/*
 * Keeps every registered piece entity and a separate map of which of them stand on which square,
 * so a captured piece leaves the map but stays in the roster and can be brought back later. Copy
 * copies every entity and then keeps a square for each copy that is still a key in the original
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;
using GameModel;

public class PiecePlacement
{
    /// <summary>
    /// Full roster, including pieces taken off the board.
    /// </summary>
    private readonly HashSet<PieceEntity> allPieces;
    private readonly Dictionary<PieceEntity, Square> piecesOnBoard;

    public PiecePlacement()
    {
        allPieces = new HashSet<PieceEntity>();
        piecesOnBoard = new Dictionary<PieceEntity, Square>();
    }

    public PiecePlacement(
        HashSet<PieceEntity> allPieces,
        Dictionary<PieceEntity, Square> piecesOnBoard)
    {
        // Both collections are stored by reference, so the caller and this placement share them.
        this.allPieces = allPieces;
        this.piecesOnBoard = piecesOnBoard;
    }

    public PiecePlacement Copy()
    {
        var newAllPieces = new HashSet<PieceEntity>();
        allPieces.ForEach((pieceEntity) => {
            newAllPieces.Add(pieceEntity.Copy());
        });

        var newPiecesOnBoard = new Dictionary<PieceEntity, Square>();
        newAllPieces.ForEach((pieceEntity) => {
            if (piecesOnBoard.ContainsKey(pieceEntity)) {
                newPiecesOnBoard.Add(pieceEntity, piecesOnBoard[pieceEntity]);
            }
        });

        return new PiecePlacement(newAllPieces, newPiecesOnBoard);
    }

    public HashSet<PieceEntity> GetAllPieces()
    {
        return allPieces;
    }

    public Dictionary<PieceEntity, Square> GetPiecesOnBoard()
    {
        return piecesOnBoard;
    }

    public PieceEntity PieceAtSquare(Square square)
    {
        // Linear scan; when no entry holds the square, the default pair's null key is returned.
        return piecesOnBoard.FirstOrDefault(pieceAndSquare => pieceAndSquare.Value == square).Key;
    }

    public void AddPieceToPlay(PieceEntity pieceEntity, Square square)
    {
        // Dictionary.Add throws if the entity already has a square.
        piecesOnBoard.Add(pieceEntity, square);
    }

    public void RemovePieceFromPlay(PieceEntity pieceEntity)
    {
        piecesOnBoard.Remove(pieceEntity);
    }

    public void RemovePieceAtSquare(Square square)
    {
        var pieceAtSquare = PieceAtSquare(square);

        if (pieceAtSquare != null) {
            RemovePieceFromPlay(pieceAtSquare);
        }
    }

    public void MovePiece(Square from, Square to)
    {
        var pieceAtSquare = PieceAtSquare(from);
        // The square named by from must hold a piece. Any piece already on the square named by to
        // is not removed here, so without a prior RemovePieceAtSquare both entities map to that
        // square.
        piecesOnBoard[pieceAtSquare] = to;
    }

    public void ReturnPieceToPlayAt(Square square, Piece piece)
    {
        var pieceEntitiesInPlay = piecesOnBoard.Keys;
        // There may be more than one pieceEntity with the same piece (e.g. 2 black knight).
        // Make sure we don't take one already in play
        PieceEntity returningPieceEntity = allPieces.FirstOrDefault((entity) => !pieceEntitiesInPlay.Contains(entity) && entity.piece == piece);
        // When no off-board entity has this piece, returningPieceEntity is null and Add throws.
        piecesOnBoard.Add(returningPieceEntity, square);
    }

    public void AddPieceEntity(PieceEntity pieceEntity)
    {
        allPieces.Add(pieceEntity);
    }

    public bool IsPieceEntityOnBoard(PieceEntity pieceEntity)
    {
        return piecesOnBoard.ContainsKey(pieceEntity);
    }

    public Square SquareOfPieceEntity(PieceEntity pieceEntity)
    {
        // Throws KeyNotFoundException for an entity that is off the board.
        return piecesOnBoard[pieceEntity];
    }

    public void PromotePieceAt(Square square, PieceType promoteToPieceType)
    {
        var pieceEntity = PieceAtSquare(square);
        // Replaces the piece in place and keeps its color, so the entity stays mapped to the same
        // square.
        pieceEntity.piece = Piece.From(promoteToPieceType, pieceEntity.piece.Color);
    }
}

/*
 * Maps a player color, a piece set and a board state (on board, king in check, captured, promoted)
 * to the fill, outline and background colors used to draw a piece. Each factory switches on the
 * piece set. Original gets a solid background with a clear outline, and every other set gets an
 * outline with a clear background.
 */
using UnityEngine;

class PieceStyle {
    /// <summary>
    /// The colors are readonly, so a style never changes after a factory builds it.
    /// </summary>
    public readonly Color fill;
    public readonly Color outline;
    public readonly Color background;

    /// <summary>
    /// The constructor is private, so styles come only from the static factories below.
    /// </summary>
    PieceStyle(Color fill, Color outline, Color background) {
        this.fill = fill;
        this.outline = outline;
        this.background = background;
    }

    public static PieceStyle OnBoard(GameModel.PlayerColor playerColor, PieceSet pieceSet) {
        switch (pieceSet) {
            case PieceSet.Original:
                return playerColor == GameModel.PlayerColor.White ?
                    new PieceStyle(ThemeColor.whiteFillOriginal, ThemeColor.clear, ThemeColor.white) :
                    new PieceStyle(ThemeColor.blackFillOriginal, ThemeColor.clear, ThemeColor.blackBackgroundOriginal);
            // The outline is the opposite player's color: white pieces get black edges and black
            // pieces get white edges.
            default:
                return playerColor == GameModel.PlayerColor.White ?
                       new PieceStyle(ThemeColor.white, ThemeColor.black, ThemeColor.clear) :
                       new PieceStyle(ThemeColor.black, ThemeColor.white, ThemeColor.clear);
        }
    }

    /// <summary>
    /// Both players share the red fill. In the other sets the outline matches the player's own
    /// color, unlike OnBoard, where it is the opposite color.
    /// </summary>
    public static PieceStyle KingInCheck(GameModel.PlayerColor playerColor, PieceSet pieceSet) {
        switch (pieceSet) {
            case PieceSet.Original:
                return playerColor == GameModel.PlayerColor.White ?
                    new PieceStyle(ThemeColor.emptyMoveRed, ThemeColor.clear, ThemeColor.white) :
                    new PieceStyle(ThemeColor.emptyMoveRed, ThemeColor.clear, ThemeColor.blackBackgroundOriginal);
            default:
                return playerColor == GameModel.PlayerColor.White ?
                       new PieceStyle(ThemeColor.emptyMoveRed, ThemeColor.white, ThemeColor.clear) :
                       new PieceStyle(ThemeColor.emptyMoveRed, ThemeColor.black, ThemeColor.clear);
        }
    }

    /// <summary>
    /// Uses captured-specific fill and background colors, so captured pieces are drawn in their own
    /// colors rather than the on-board ones.
    /// </summary>
    public static PieceStyle Captured(GameModel.PlayerColor playerColor, PieceSet pieceSet) {
        switch (pieceSet) {
            case PieceSet.Original:
                return playerColor == GameModel.PlayerColor.White ?
                    new PieceStyle(ThemeColor.whiteCapturedFillOriginal, ThemeColor.clear, ThemeColor.whiteCapturedBackgroundOriginal) :
                    new PieceStyle(ThemeColor.blackCapturedFillOriginal, ThemeColor.clear, ThemeColor.blackCapturedBackgroundOriginal);
            default:
                return playerColor == GameModel.PlayerColor.White ?
                       new PieceStyle(ThemeColor.whiteCapturedFill, ThemeColor.whiteCapturedOutline, ThemeColor.clear) :
                       new PieceStyle(ThemeColor.blackCapturedFill, ThemeColor.blackCapturedOutline, ThemeColor.clear);
        }
    }

    /// <summary>
    /// For Original this returns the same colors as OnBoard. The other sets use a promotion fill
    /// with a black outline for both players.
    /// </summary>
    public static PieceStyle Promote(GameModel.PlayerColor playerColor, PieceSet pieceSet) {
        switch (pieceSet) {
            case PieceSet.Original:
                return playerColor == GameModel.PlayerColor.White ?
                    new PieceStyle(ThemeColor.whiteFillOriginal, ThemeColor.clear, ThemeColor.white) :
                    new PieceStyle(ThemeColor.blackFillOriginal, ThemeColor.clear, ThemeColor.blackBackgroundOriginal);
            default:
                return playerColor == GameModel.PlayerColor.White ?
                       new PieceStyle(ThemeColor.whitePromoteFill, ThemeColor.black, ThemeColor.clear) :
                       new PieceStyle(ThemeColor.blackPromoteFill, ThemeColor.black, ThemeColor.clear);
        }
    }
}

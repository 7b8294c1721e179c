/*
 * Converts between zero-based grid index paths, with i as rank and j as file, and one-based board
 * squares.
 */
using GameModel;
using BravaNex.DotNET;

public static class Converter
{
    public static Square SquareFromIndexPath(IndexPath indexPath)
    {
        return new Square((File)(indexPath.j + 1),indexPath.i + 1);
    }

    public static IndexPath IndexPathFromSquare(Square square)
    {
        return new IndexPath(square.Rank - 1,(int)square.File - 1);
    }
}

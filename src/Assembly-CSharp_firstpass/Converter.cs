using GameModel;
using BravaNex.DotNET;

public static class Converter
{
    public static Square SquareFromIndexPath(IndexPath indexPath)
    {
        Square square = new Square((File)(indexPath.j + 1),indexPath.i + 1);
        return square;
    }

    public static IndexPath IndexPathFromSquare(Square square)
    {
        IndexPath indexPath = new IndexPath(square.Rank - 1,(int)square.File - 1);
        return indexPath;
    }
}

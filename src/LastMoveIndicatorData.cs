/// <summary>
/// Immutable record of where the last move's indicator goes and which colour moved.
/// </summary>
public class LastMoveIndicatorData
{
    public readonly GameModel.Square square;
    public readonly GameModel.PlayerColor color;

    public LastMoveIndicatorData(GameModel.Square square, GameModel.PlayerColor color)
    {
        this.color = color;
        this.square = square;
    }
}

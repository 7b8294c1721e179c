/// <summary>
/// Immutable description of one move marker: its square, its marker type and the colour of the
/// moving side.
/// </summary>
public class MoveIndicatorData
{
    public readonly MoveIndicatorType type;
    public readonly GameModel.PlayerColor color;
    public readonly GameModel.Square square;

    public MoveIndicatorData(GameModel.Square square, MoveIndicatorType type, GameModel.PlayerColor color)
    {
        this.square = square;
        this.type = type;
        this.color = color;
    }
}

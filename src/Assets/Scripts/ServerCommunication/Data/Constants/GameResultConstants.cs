/// <summary>
/// Holds the string the code uses to mark a drawn game.
/// </summary>
public class GameResultConstants {
    public const string draw = "draw";
}

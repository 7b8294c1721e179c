/*
 * Holds a game's id, the user's colour and an observable opponent id. The Local factory leaves the
 * opponent null, while the Online factory derives the colour and opponent from a GameState and the
 * user's id. UpdateOpponentId later recomputes the opponent from a newer state and pushes it to
 * subscribers.
 */
using UniRx;

using GameModel;

public class GameInfo
{
    public readonly string gameId;
    public readonly IReadOnlyReactiveProperty<string> opponentId = new ReactiveProperty<string>();
    public readonly PlayerColor userColor;

    // private constructor, forcing use of the factory method
    private GameInfo(string gameId, PlayerColor userColor)
    {
        this.gameId = gameId;
        this.userColor = userColor;
    }

    public void UpdateOpponentId(GameState gameState, string userId)
    {
        UpdateOpponentId(OpponentIdFromGameState(gameState, userId));
    }

    /// <summary>
    /// The field is exposed read-only, but it was created as a ReactiveProperty, so the cast lets
    /// only this class set it.
    /// </summary>
    private void UpdateOpponentId(string id)
    {
        ((ReactiveProperty<string>)opponentId).Value = id;
    }

    /// <summary>
    /// factory method
    /// </summary>
    public static GameInfo Local(string gameId, PlayerColor userColor)
    {
        GameInfo gameInfo = new GameInfo(gameId, userColor);
        gameInfo.UpdateOpponentId(null);
        return gameInfo;
    }

    /// <summary>
    /// factory method
    /// </summary>
    public static GameInfo Online(GameState gameState, string userId)
    {
        // host determination
        bool amHost = gameState.host == userId;

        // userColor determination
        PlayerColor hostColor = gameState.configuration.hostColor == PlayerColorSetting.White ?
            PlayerColor.White : PlayerColor.Black;
        // Any hostColor setting other than White maps to Black. For example, with White as the
        // host colour, the host plays White and the other player gets hostColor.Opposite().
        PlayerColor userColor = amHost ? hostColor : hostColor.Opposite();

        // opponentId determination
        string opponentId = OpponentIdFromGameState(gameState, userId);

        // instantiate and return
        GameInfo gameInfo = new GameInfo(gameState.uuid, userColor);
        gameInfo.UpdateOpponentId(opponentId);
        return gameInfo;
    }

    private static string OpponentIdFromGameState(GameState gameState, string userId)
    {
        // If userId matches neither id, the user counts as not the host and the host id is
        // returned.
        bool amHost = gameState.host == userId;
        return amHost ? gameState.player : gameState.host;
    }
}

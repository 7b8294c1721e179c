/// <summary>
/// Holds a match's info, settings, controller, board view model and optional multiplayer
/// communicator as readonly references, set once in the constructor.
/// </summary>
public class Game
{
    public readonly GameInfo info;
    public readonly MatchSettings matchSettings;

    public readonly GameController gameController;
    public readonly IBoardViewModel boardViewModel;
    public readonly MultiplayerCommunicator multiplayerCommunicator;

    public Game(GameInfo info, MatchSettings matchSettings, GameController gameController, IBoardViewModel boardViewModel, MultiplayerCommunicator multiplayerCommunicator)
    {
        this.info = info;
        this.gameController = gameController;
        this.matchSettings = matchSettings;
        this.boardViewModel = boardViewModel;
        this.multiplayerCommunicator = multiplayerCommunicator;
    }

    /// <summary>
    /// A game counts as online only when a communicator was supplied; passing null makes it local.
    /// </summary>
    public bool online => this.multiplayerCommunicator != null;
}

/*
 * Snapshot of one game as read from JSON: the players, the board text, the configuration, per-move
 * times, the winner, a draw request and how the game ended. Nothing outside can change it. Each
 * StateAfterUpdating overload copies the state and changes only the fields for one kind of event,
 * leaving the original as it was. The copy gets its own times list, so adding a move time never
 * alters an earlier snapshot, but copies share the same configuration object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameState
{
    [JsonConstructor]
    public GameState(string uuid, string host, string player, string boardState, GameConfiguration configuration, double timeCreated, string next, List<double> times, string winner, string drawRequest, GameModel.EndGameType? endGameType)
    {
        this.uuid = uuid;
        this.host = host;
        this.player = player;
        this.boardState = boardState;
        this.configuration = configuration;
        this.timeCreated = timeCreated;
        this.next = next;
        // A missing times array becomes an empty list, so StateAfterUpdating(double) always has a
        // list to add to.
        this.times = times ?? new List<double>();
        this.winner = winner;
        this.drawRequest = drawRequest;
        this.endGameType = endGameType;
    }

    /// <summary>
    /// Copying times into a new list keeps the copy's list apart from this one.
    /// </summary>
    public GameState(GameState other) : this(other.uuid, other.host, other.player, other.boardState, other.configuration,
        other.timeCreated, other.next, other.times != null ? new List<double>(other.times) : null, other.winner,
        other.drawRequest, other.endGameType) {}

    public string uuid { get; private set; }

    public string host { get; private set; }
    
    public string player { get; private set; }

    [JsonProperty("board_state")]
    public string boardState { get; private set; }
    
    public GameConfiguration configuration { get; private set; }

    [JsonProperty("time_created")]
    public double timeCreated { get; private set; }

    public string next { get; private set; }

    public List<double> times { get; private set; }
    
    public string winner { get; private set; }
    
    [JsonProperty("draw_request")] 
    public string drawRequest { get; private set; }
    
    [JsonProperty("end_game_type")]
    public GameModel.EndGameType? endGameType { get; private set; }

    /// <summary>
    /// The initializer can set private setters because it runs inside the class; times and
    /// drawRequest carry over from this state.
    /// </summary>
    public GameState StateAfterUpdating(string boardState, string nextPlayer, string winner, GameModel.EndGameType? endGameType) =>
        new GameState(this) {boardState = boardState, next = nextPlayer, winner = winner, endGameType = endGameType};

    /// <summary>
    /// Example: with times [3.0, 5.5], passing 2.0 returns a state holding [3.0, 5.5, 2.0], while
    /// this one keeps two entries.
    /// </summary>
    public GameState StateAfterUpdating(double moveTime)
    {
        GameState state = new GameState(this);
        state.times.Add(moveTime);
        return state;
    }

    public GameState StateAfterUpdating(string drawRequest) => 
        new GameState(this) {drawRequest = drawRequest};

    /// <summary>
    /// True once a second player has joined, that is, when player is not null; left out of JSON.
    /// </summary>
    [JsonIgnore]
    public bool matchedWithOpponent => player != null;
}

/*
 * Response payload combining several values: the server time as a double, the user's UserState and
 * identifier, and a list of GameState for active games. Each value is read from its snake_case
 * key. Json.NET can set the private setters because every property carries JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class InitResponseData : IResponseData {
    [JsonProperty("server_time")]
    public double serverTime { get; private set; }
    [JsonProperty("user_state")]
    public UserState userState { get; private set; }
    [JsonProperty("user_id")]
    public string userId { get; private set; }
    [JsonProperty("active_games")]
    public List<GameState> activeGames { get; private set; }

    public InitResponseData(double serverTime, UserState userState, string userId, List<GameState> activeGames) {
        this.serverTime = serverTime;
        this.userState = userState;
        this.userId = userId;
        this.activeGames = activeGames;
    }
}

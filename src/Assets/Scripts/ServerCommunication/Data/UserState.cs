/*
 * Describes one user as read from JSON: the id, the install and current version strings, four
 * string lists for active, won, drawn and lost games, and a Glicko2Rating. Every setter is
 * private, so values enter only through the constructor. Keys written in snake_case are mapped
 * with JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class UserState {
    /// <summary>
    /// Unlike GameState, the lists are kept exactly as passed, so a null list stays null and the
    /// caller's list is shared.
    /// </summary>
    public UserState(string userId, string installVersion, string version, List<string> activeGames, List<string> wonGames, List<string> drawGames, List<string> lostGames, Glicko2Rating rating) {
        this.userId = userId;
        this.installVersion = installVersion;
        this.version = version;
        this.activeGames = activeGames;
        this.wonGames = wonGames;
        this.drawGames = drawGames;
        this.lostGames = lostGames;
        this.rating = rating;
    }

    [JsonProperty("user_id")]
    public string userId { get; private set; }

    [JsonProperty("install_version")]
    public string installVersion { get; private set; }

    public string version { get; private set; }

    [JsonProperty("active_games")]
    public List<string> activeGames { get; private set; }

    [JsonProperty("won_games")]
    public List<string> wonGames { get; private set; }

    [JsonProperty("draw_games")]
    public List<string> drawGames { get; private set; }

    [JsonProperty("lost_games")]
    public List<string> lostGames { get; private set; }

    public Glicko2Rating rating { get; private set; }
}

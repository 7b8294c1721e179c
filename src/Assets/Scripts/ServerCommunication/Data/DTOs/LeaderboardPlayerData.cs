/*
 * One leaderboard row, holding a player's rank, user id and rating, with user_id mapped from the
 * JSON key.
 */
using Newtonsoft.Json;

public class LeaderboardPlayerData {
    public LeaderboardPlayerData(int rank, string userId, float rating) {
        this.rank = rank;
        this.userId = userId;
        this.rating = rating;
    }

    public int rank { get; private set; }

    [JsonProperty("user_id")]
    public string userId { get; private set; }

    public float rating { get; private set; }
}

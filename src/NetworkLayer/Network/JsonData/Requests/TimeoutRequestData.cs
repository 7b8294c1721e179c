/*
 * Request payload naming both a game (game_uuid) and a user (user_id), the two identifiers a
 * timeout request sends.
 */
using Newtonsoft.Json;

public class TimeoutRequestData : IRequestData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }
	[JsonProperty("user_id")]
	public string userId { get; private set; }

	public TimeoutRequestData(string gameUUID, string userId) {
		this.gameUUID = gameUUID;
		this.userId = userId;
	}
}

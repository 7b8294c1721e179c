/*
 * Request payload pairing a game identifier (game_uuid) with a boolean draw flag (draw).
 */
using Newtonsoft.Json;

public class DrawRequestData : IRequestData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }
	public bool draw { get; private set; }

	public DrawRequestData(string gameUUID, bool draw) {
		this.gameUUID = gameUUID;
		this.draw = draw;
	}
}

/*
 * Response payload with a draw flag (key draw) and a game identifier (key game_uuid).
 */
using Newtonsoft.Json;

public class DrawResponseData : IResponseData {
	public bool draw { get; private set; }
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }

	public DrawResponseData(bool draw, string gameUUID) {
		this.draw = draw;
		this.gameUUID = gameUUID;
	}
}

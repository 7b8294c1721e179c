/*
 * Request payload holding the identifier of one game, sent as game_uuid.
 */
using Newtonsoft.Json;

public class DeleteGameRequestData : IRequestData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }

	public DeleteGameRequestData(string gameUUID) {
		this.gameUUID = gameUUID;
	}
}

/*
 * Request payload carrying a game identifier, serialized as game_uuid.
 */
using Newtonsoft.Json;

public class ResignRequestData : IRequestData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }

	public ResignRequestData(string gameUUID) {
		this.gameUUID = gameUUID;
	}
}

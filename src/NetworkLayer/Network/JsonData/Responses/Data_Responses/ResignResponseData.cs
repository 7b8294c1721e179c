/*
 * Response data naming a game by UUID, read from JSON key game_uuid.
 */
using Newtonsoft.Json;

public class ResignResponseData : IResponseData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }

	public ResignResponseData(string gameUUID) {
		this.gameUUID = gameUUID;
	}
}

/*
 * Request payload carrying one game identifier, serialized under the key game_uuid.
 */
using Newtonsoft.Json;

public class CompleteActiveMatchRequestData : IRequestData {
	[JsonProperty("game_uuid")]
	public string gameUUID { get; private set; }

	public CompleteActiveMatchRequestData(string gameUUID) {
		this.gameUUID = gameUUID;
	}
}

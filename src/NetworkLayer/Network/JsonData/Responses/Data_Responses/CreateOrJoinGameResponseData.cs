/*
 * Response payload returning a GameState, read from the key game_state.
 */
using Newtonsoft.Json;

public class CreateOrJoinGameResponseData : IResponseData {
	[JsonProperty("game_state")]
	public GameState gameState { get; private set; }

	public CreateOrJoinGameResponseData(GameState gameState) {
		this.gameState = gameState;
	}
}

/*
 * Response payload delivering a GameState under the key game_state.
 */
using Newtonsoft.Json;

public class GameJoinedResponseData : IResponseData {
	[JsonProperty("game_state")]
	public GameState gameState { get; private set; }

	public GameJoinedResponseData(GameState gameState) {
		this.gameState = gameState;
	}
}

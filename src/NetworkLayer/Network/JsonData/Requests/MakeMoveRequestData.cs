/*
 * Request payload sending a whole GameState nested under the key game_state.
 */
using Newtonsoft.Json;

public class MakeMoveRequestData : IRequestData {
	[JsonProperty("game_state")]
	public GameState gameState { get; private set; }

	public MakeMoveRequestData(GameState gameState) {
		this.gameState = gameState;
	}
}

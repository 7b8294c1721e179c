/*
 * Response payload returning a GameState, read from the key game_state.
 */
using Newtonsoft.Json;

public class MakeMoveResponseData : IResponseData {
    [JsonProperty("game_state")]
    public GameState gameState { get; private set; }

    public MakeMoveResponseData(GameState gameState) {
		this.gameState = gameState;
    }
}

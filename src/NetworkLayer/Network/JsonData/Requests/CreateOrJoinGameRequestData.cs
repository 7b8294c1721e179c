/*
 * Request payload for creating or joining a game. The timer, rated and coloring properties
 * serialize under their own names, and boardSetup becomes board_setup. The color property goes
 * through PlayerColorSettingConverter instead of default serialization.
 */
using Newtonsoft.Json;

public class CreateOrJoinGameRequestData : IRequestData {
	public string timer { get; private set; }
	public bool rated { get; private set; }
	public ColoringSetting coloring { get; private set; }
	[JsonProperty("board_setup")]
	public string boardSetup { get; private set; }
	[JsonConverter(typeof(PlayerColorSettingConverter))]
	public PlayerColorSetting color { get; private set; }

	public CreateOrJoinGameRequestData(string timer, bool rated, ColoringSetting coloring, string boardSetup, PlayerColorSetting color) {
		this.timer = timer;
		this.rated = rated;
		this.coloring = coloring;
		this.boardSetup = boardSetup;
		this.color = color;
	}
}

/*
 * Response payload listing LeaderboardPlayerData. The players property has no JsonProperty
 * attribute, so its JSON key is its own name, players.
 */
using System.Collections.Generic;

public class LeaderboardResponseData : IResponseData {
	public List<LeaderboardPlayerData> players { get; private set; }

	public LeaderboardResponseData(List<LeaderboardPlayerData> players) {
		this.players = players;
	}
}

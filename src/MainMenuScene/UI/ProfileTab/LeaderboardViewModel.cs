/*
 * Turns the full player list and the current user's ID into the row lists the leaderboard screen
 * shows. The constructor looks up the user's rank once. topPlayersRowInfo takes the first 10
 * entries when that rank is below 10 and the first 5 otherwise, and playersNearUserRowInfo picks
 * every entry whose rank is within one of the user's. Each getter builds a new list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderboardViewModel
{
	// Total list
	private List<LeaderboardPlayerData> leaderboardPlayerData;
	private string userID;
	private int userRank;

	public List<LeaderboardRowInfo> topPlayersRowInfo
	{
		get
		{
			int topPlayerCount = isUserInTop10 ? 10 : 5;
			// Mathf.Min caps the count at the list length, so a list of 3 players gives 3 rows.
			return Enumerable.Range(0, Mathf.Min(topPlayerCount, leaderboardPlayerData.Count)).Select(index => new LeaderboardRowInfo(index, leaderboardPlayerData[index], userID)).ToList<LeaderboardRowInfo>();
		}
	}

	public List<LeaderboardRowInfo> playersNearUserRowInfo
	{
		get
		{
			// Extract player rows which is near user's rank
			return Enumerable.Range(0, leaderboardPlayerData.Count).Where(index => IsPlayerRankNearUser(leaderboardPlayerData[index])).Select(index => new LeaderboardRowInfo(index, leaderboardPlayerData[index], userID)).ToList<LeaderboardRowInfo>();
		}
	}

	public bool isUserInTop10
	{
		get
		{
			return userRank < 10;
		}
	}

	public LeaderboardViewModel(List<LeaderboardPlayerData> leaderboardPlayerData, string userID)
	{
		this.leaderboardPlayerData = leaderboardPlayerData;
		this.userID = userID;
		userRank = leaderboardPlayerData.FirstOrDefault(user => user.userId == userID).rank;
	}

	private bool IsPlayerRankNearUser(LeaderboardPlayerData playerData)
	{
		// With a user rank of 20, this keeps ranks 19, 20 and 21, including the user's own entry.
		int rankGap = Mathf.Abs(playerData.rank - userRank);
		// We will cover rank which is near to user's rank(maximum -1 , 0 ,+1)
		return rankGap <= 1;
	}
}

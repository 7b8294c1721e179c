/// <summary>
/// Turns one leaderboard entry into display values and marks whether it is the current user's.
/// </summary>
public class LeaderboardRowInfo
{
	public int rank;
	public string userID;
	public int rating;
	public bool isUserData;

	public LeaderboardRowInfo(int index, LeaderboardPlayerData playerData, string currentUserID)
	{
		// Adds one to the stored rank, so a rank of 0 displays as 1.
		rank = playerData.rank + 1;
		this.userID = playerData.userId;
		rating = (int)playerData.rating;
		isUserData = playerData.userId == currentUserID;
	}
}

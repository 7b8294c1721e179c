/// <summary>
/// Which extra origin detail a move's notation needs: none, file, rank, or both.
/// </summary>
public enum DisambiguationInfo
{
	No,
	File,
	Rank,
	FileRank
}

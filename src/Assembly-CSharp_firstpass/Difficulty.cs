/// <summary>
/// Four difficulty levels, ordered from very easy (0) to advanced (3).
/// </summary>
public enum Difficulty
{
	VeryEasy,
	Easy,
	Medium,
	Advanced
}

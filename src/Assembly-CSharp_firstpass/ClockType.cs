/// <summary>
/// Time-control kinds a game clock can use: Fischer or correspondence.
/// </summary>
public enum ClockType
{
	Fischer,
	Correspondence
}

/// <summary>
/// Points in the app where an ad display may be considered.
/// </summary>
public enum AdLocation
{
	AfterChallenge,
	AfterMoveInCorrespondenceMatch,
	AfterGameCompleted,
	General
}

/// <summary>
/// Square highlight kind: reachable but illegal, or an allowed destination.
/// </summary>
public enum MoveIndicatorType
{
	IllegalReachable,
	Allowed
}

/// <summary>
/// Two-value setting that turns hints off or on.
/// </summary>
public enum HintOption
{
	Off,
	On
}

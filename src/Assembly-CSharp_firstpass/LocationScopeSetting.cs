/// <summary>
/// Two-value setting that chooses between local and online scope.
/// </summary>
public enum LocationScopeSetting
{
	Local,
	Online
}

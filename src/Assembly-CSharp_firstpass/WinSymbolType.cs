/// <summary>
/// Result symbol kinds, with None as the default value 0.
/// </summary>
public enum WinSymbolType
{
	None,
	Star,
	Draw,
	White,
	Black
}

/// <summary>
/// A colour setting with Undefined beside White and Black.
/// </summary>
public enum PlayerColorSetting
{
	White,
	Black,
	Undefined
}

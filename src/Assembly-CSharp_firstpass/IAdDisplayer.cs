/// <summary>
/// Single entry point that shows an ad for a location when warranted.
/// </summary>
public interface IAdDisplayer
{
	void DisplayAdIfNeeded(AdLocation adLocation);
}

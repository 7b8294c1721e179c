/// <summary>
/// Decides when ads may appear and records ad displays and correspondence moves.
/// </summary>
public interface ITimingsController
{
	bool IsRightTimeToDisplayAd(AdLocation adLocation);

	void RegisterAdDisplayed(AdLocation adLocation);

	void RegisterCorrespondenceMoveMade();
}

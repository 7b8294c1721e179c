/// <summary>
/// Reports whether an interstitial ad is ready and shows one on request.
/// </summary>
public interface IAdController
{
	bool isInterstitialReady { get; }

	void DisplayInterstitialAd();
}

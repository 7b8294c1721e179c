/*
 * Shows an interstitial ad for a location only when one is loaded and the timing controller allows
 * it, then records that it was shown.
 */
using UnityEngine;

public class AdDisplayer : IAdDisplayer
{
    private readonly IAdController adController;
    private readonly ITimingsController timingsController;

    public AdDisplayer(IAdController adController, ITimingsController timingsController)
    {
        this.adController = adController;
        this.timingsController = timingsController;
    }

    public void DisplayAdIfNeeded(AdLocation adLocation)
    {
        // Both checks must pass; the shown ad is recorded only after it is displayed, so a skipped
        // ad doesn't count toward timing.
        var shouldDisplayAd = adController.isInterstitialReady && timingsController.IsRightTimeToDisplayAd(adLocation);
        if (shouldDisplayAd)
        {
            adController.DisplayInterstitialAd();
            timingsController.RegisterAdDisplayed(adLocation);
        }
    }
}

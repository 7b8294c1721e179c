/*
 * Wraps the Unity Ads calls for the "video" placement: readiness checks and showing interstitials,
 * plus sending the user's GDPR consent as ad metadata.
 */
using UnityEngine;
using UnityEngine.Advertisements;

internal class AdConstants
{
    public const string video = "video";
    public const string rewardedVideo = "rewardedVideo";
}

public class UnityAdsProvider
{
    public bool isInterstitialReady
    {
        get { return Advertisement.IsReady(AdConstants.video); }
    }

    public void DisplayInterstitialAd()
    {
        Advertisement.Show(AdConstants.video);
    }

    public void ApplyUsersConsent()
    {
        // Consent is sent as the string "true" under the "gdpr" metadata key.
        var metaData = new MetaData("gdpr");
        metaData.Set("consent", "true");
        Advertisement.SetMetaData(metaData);
    }
}

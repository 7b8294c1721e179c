/*
 * Decides whether an ad may show now, and records shown ads and correspondence moves in
 * TimingsStore, saving after each change. TimingsConfiguration holds the limits. normal sets 3
 * minutes between any ads, 10 minutes between after-challenge ads, and 10 correspondence moves.
 * IsRightTimeToDisplayAd applies the purchase and general-gap checks before the rule for the
 * location.
 */
using System;

public class TimingsConfiguration
{
    public static readonly TimingsConfiguration normal = new TimingsConfiguration(TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(10), 10);

    public readonly TimeSpan timeBetweenAds;
    public readonly TimeSpan timeBetweenChallengeAds;
    public readonly int correspondenceMovesBetweenAds;

    public TimingsConfiguration(TimeSpan timeBetweenAds, TimeSpan timeBetweenChallengeAds, int correspondenceMovesBetweenAds)
    {
        this.timeBetweenAds = timeBetweenAds;
        this.timeBetweenChallengeAds = timeBetweenChallengeAds;
        this.correspondenceMovesBetweenAds = correspondenceMovesBetweenAds;
    }
}

public class TimingsController : ITimingsController
{
    private readonly TimingsStore timingsStore;
    private readonly TimingsConfiguration configuration;
    private readonly PurchasesStore purchasesStore;

    public TimingsController(TimingsStore timingsStore, TimingsConfiguration configuration, PurchasesStore purchasesStore)
    {
        this.timingsStore = timingsStore;
        this.configuration = configuration;
        this.purchasesStore = purchasesStore;
    }

    public bool IsRightTimeToDisplayAd(AdLocation adLocation)
    {
        // For example, with normal settings, an ad 2 minutes after the last General one is
        // refused. Any location is refused once ads are removed.
        if (purchasesStore.removedAds || TimeSince(AdLocation.General) < configuration.timeBetweenAds)
        {
            return false;
        }
        switch (adLocation)
        {
            case AdLocation.AfterChallenge:
                // Locations without a case pass once the general gap has passed.
                return TimeSince(adLocation) >= configuration.timeBetweenChallengeAds;
            case AdLocation.AfterMoveInCorrespondenceMatch:
                // Nine moves since the last ad give false, and ten give true.
                return timingsStore.numberOfMovesInCorrespondenceGameSinceLastAd >= configuration.correspondenceMovesBetweenAds;
        }
        return true;
    }

    public void RegisterAdDisplayed(AdLocation adLocation)
    {
        timingsStore.SetTimeOfLastAdDisplayed(adLocation, DateTime.UtcNow);
        if (adLocation == AdLocation.AfterMoveInCorrespondenceMatch)
        {
            // Only a correspondence ad resets the move count.
            timingsStore.numberOfMovesInCorrespondenceGameSinceLastAd = 0;
        }
        timingsStore.Save();
    }

    public void RegisterCorrespondenceMoveMade()
    {
        timingsStore.numberOfMovesInCorrespondenceGameSinceLastAd += 1;
        timingsStore.Save();
    }

    private TimeSpan TimeSince(AdLocation adLocation)
    {
        // The store must hold a time for this location, since Value on a null result throws.
        return DateTime.UtcNow - timingsStore.TimeOfLastAdDisplayed(adLocation).Value;
    }
}

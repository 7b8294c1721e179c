/*
 * Passes interstitial ad requests to the Unity Ads provider and sends GDPR consent to it once the
 * user has accepted.
 */
using System;
using UniRx;

public class AdController : IAdController
{
    private readonly SettingsStore settingsStore;
    private readonly PurchasesStore purchaseStore;
    private readonly UnityAdsProvider unityAdsProvider;
    /// <summary>
    /// Holds the consent subscription; disposing it stops waiting for consent.
    /// </summary>
    public CompositeDisposable disposables = new CompositeDisposable();

    public AdController(SettingsStore settingsStore, PurchasesStore purchaseStore, UnityAdsProvider unityAdsProvider)
    {
        this.settingsStore = settingsStore;
        this.unityAdsProvider = unityAdsProvider;
        ApplyUsersConsentWhenGDPRIsAccepted();
    }

    public bool isInterstitialReady
    {
        get { return unityAdsProvider.isInterstitialReady; }
    }

    public void DisplayInterstitialAd()
    {
        unityAdsProvider.DisplayInterstitialAd();
    }

    void ApplyUsersConsentWhenGDPRIsAccepted()
    {
        // StartWith checks the current setting at once, so consent given earlier is applied at
        // construction. Later updates re-read the flag, and Take(1) ensures consent is applied at
        // most once per controller.
        settingsStore
            .gdprConsentUpdated
            .AsUnitObservable()
            .StartWith(Unit.Default)
            .Select(_ => settingsStore.hasAcceptedGDPR)
            .Where(hasAccepted => hasAccepted == true)
            .Take(1)
            .Subscribe(_ => unityAdsProvider.ApplyUsersConsent())
            .AddTo(disposables);
    }
}

/*
 * Holds the screen's actions: accepting stores and saves the consent flag, then announces it
 * through acceptGDPRTapped; reading more opens an external privacy page.
 */
using System;
using UniRx;
using UnityEngine;

public class GDPRViewModel
{
    private readonly SettingsStore settingsStore;
    public IObservable<Unit> acceptGDPRTapped = new Subject<Unit>();

    public GDPRViewModel(SettingsStore settingsStore)
    {
        this.settingsStore = settingsStore;
    }

    public void AcceptGDPRTapped()
    {
        // Saving comes before the event fires, so listeners see consent already persisted.
        settingsStore.hasAcceptedGDPR = true;
        settingsStore.Save();
        (acceptGDPRTapped as Subject<Unit>).OnNext(Unit.Default);
    }

    public void ReadMoreTapped()
    {
        Application.OpenURL("https://docs.example/privacy-policy");
    }
}

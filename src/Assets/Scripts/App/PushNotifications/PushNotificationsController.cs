/*
 * Sends the push token to the server once the user is initialized and GDPR consent is given, now
 * or later. It then sends again each time the app becomes active, taking one token value each
 * time. Disposing disposables stops all of it.
 */
using System;
using UniRx;

public class PushNotificationsController
{
    public CompositeDisposable disposables = new CompositeDisposable();

    public PushNotificationsController(OneSignalPushNotificationsProvider pushNotificationsProvider, ServerAccessPoint serverAccessPoint, UserStateController userStateController, IApplicationEvents applicationEvents, SettingsStore settingsStore)
    {
        userStateController.userInitialized
            .SelectMany(_ => settingsStore.gdprConsentUpdated.StartWith(settingsStore.hasAcceptedGDPR).Where(hasAccepted => hasAccepted).Take(1))
            .SelectMany(_ => applicationEvents.applicationDidBecomeActive.StartWith(Unit.Default))
            .SelectMany(_ => pushNotificationsProvider.pushToken.Take(1))
            .SelectMany(serverAccessPoint.SendPushTokenRequest)
            .Subscribe()
            .AddTo(disposables);
    }
}

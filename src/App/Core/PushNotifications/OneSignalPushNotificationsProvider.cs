/*
 * Starts the OneSignal SDK and passes each push token it reports to pushToken. The replay buffer
 * of one gives late subscribers the latest token.
 */
using System;
using UniRx;

public class OneSignalPushNotificationsProvider
{
    private readonly ReplaySubject<string> tokenReceived = new ReplaySubject<string>(1);

    public IObservable<string> pushToken
    {
        get { return tokenReceived; }
    }

    public void Initialize()
    {
        OneSignal.StartInit(AppInfo.oneSignalAppId);
        OneSignal.IdsAvailable((userId, pushToken) => tokenReceived.OnNext(pushToken));
    }
}

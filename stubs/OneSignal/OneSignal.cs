// Stand-in for the OneSignal push-notification service (a device service): it gives this device a push token.
using System;
using UnityEngine;

public static class OneSignal
{
	static string appId;

	public static void StartInit(string appId) => OneSignal.appId = appId;

	public static void IdsAvailable(Action<string, string> idsAvailable) =>
		idsAvailable(SystemInfo.deviceUniqueIdentifier, appId + ":" + SystemInfo.deviceUniqueIdentifier);
}

/*
 * Constants for the server connection and push setup; the server URL comes from an environment
 * variable, otherwise a built-in default.
 */
using UnityEngine;

public class AppInfo
{
    public const string serverVersion = "1.0";
    public static string serverURL => System.Environment.GetEnvironmentVariable("COLOURCHESS_SERVER_URL") ?? "ws://game-server.example:8000/server";
    public const string oneSignalAppId = "ONESIGNAL_APP_ID";
}

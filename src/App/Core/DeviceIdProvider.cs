/*
 * Returns the device's unique identifier, or null when Unity reports "n/a".
 */
using UnityEngine;

public class DeviceIdProvider
{
    public string uuid
    {
        get
        {
            return UUIDForDefaultDevice();
        }
    }

    string UUIDForDefaultDevice()
    {
        string uuid = SystemInfo.deviceUniqueIdentifier;
        return uuid == "n/a" ? null : uuid;
    }
}

/*
 * Holds a push token as request data, set in the constructor.
 */
using Newtonsoft.Json;
using UnityEngine;

public class PushTokenRequestData : IRequestData {
    public string token { get; private set; }

    public PushTokenRequestData(string token) {
        this.token = token;
    }
}

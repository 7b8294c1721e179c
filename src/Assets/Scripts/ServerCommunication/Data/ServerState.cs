/*
 * Estimates server time: setting currentTime stores it with the local UTC moment. Reading adds the
 * seconds since then, so setting 1000 and reading 5 s later gives 1005.
 */
using System;

public class ServerState {
    private double serverTime;
    private DateTime timeOfSync = DateTime.UtcNow;

    public double currentTime {
        get { return serverTime + (DateTime.UtcNow - timeOfSync).TotalSeconds; }
        set {
            serverTime = value;
            timeOfSync = DateTime.UtcNow;
        }
    }
}

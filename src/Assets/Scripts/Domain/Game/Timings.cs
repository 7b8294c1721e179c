/*
 * Declares timings-store error types and a serializable record of when ads were last shown and of
 * correspondence moves since the last ad.
 */
using System;
using BravaNex.DotNET;

public class TimingsStoreException : Exception
{
    public class CouldNotLoadExistingTimingsFile : TimingsStoreException { }
    public class CouldNotCreateNewTimingsFile : TimingsStoreException { }
}

[Serializable]
public class Timings
{
    public string timeOfLastAdDisplayedAfterChallenge;
    public string timeOfLastAdDisplayedAfterMoveInCorrespondenceGame;
    public int numberOfMovesInCorrespondenceGameSinceLastAd;
}

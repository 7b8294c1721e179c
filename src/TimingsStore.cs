using System;
using BravaNex.DotNET;
using System.Linq;
using System.Globalization;

public class TimingsStore
{
    readonly IFileManager fileManager;
    readonly IFileSystem fileSystem;
    readonly ISerializer serializer;
    DateTime timeOfLastAdDisplayed
    {
        get
        {
            var timeOfLastAdDisplayedAfterChallenge = DateTime.Parse(timings.timeOfLastAdDisplayedAfterChallenge, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            var timeOfLastAdDisplayedAfterMoveInCorrespondenceGame = DateTime.Parse(timings.timeOfLastAdDisplayedAfterMoveInCorrespondenceGame, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return new[] {timeOfLastAdDisplayedAfterChallenge, timeOfLastAdDisplayedAfterMoveInCorrespondenceGame}.Max();
        }
    }

    Timings timings;

    public TimingsStore(IFileManager fileManager, IFileSystem fileSystem, ISerializer serializer)
    {
        this.fileManager = fileManager;
        this.fileSystem = fileSystem;
        this.serializer = serializer;
    }

    public int numberOfMovesInCorrespondenceGameSinceLastAd
    {
        get { return timings.numberOfMovesInCorrespondenceGameSinceLastAd; }
        set { timings.numberOfMovesInCorrespondenceGameSinceLastAd = value; }
    }

    public DateTime? TimeOfLastAdDisplayed(AdLocation adLocation)
    {
        switch(adLocation)
        {
            case AdLocation.AfterChallenge:
                return DateTime.Parse(timings.timeOfLastAdDisplayedAfterChallenge, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            case AdLocation.AfterMoveInCorrespondenceMatch:
                return DateTime.Parse(timings.timeOfLastAdDisplayedAfterMoveInCorrespondenceGame, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            case AdLocation.General:
                return Convert.ToDateTime(timeOfLastAdDisplayed);
        }

        return null;
    }

    public void SetTimeOfLastAdDisplayed(AdLocation adLocation, DateTime time)
    {
        switch(adLocation)
        {
            case AdLocation.AfterChallenge:
                timings.timeOfLastAdDisplayedAfterChallenge = time.ToString("o");
                break;
            case AdLocation.AfterMoveInCorrespondenceMatch:
                timings.timeOfLastAdDisplayedAfterMoveInCorrespondenceGame = time.ToString("o");
                break;
        }
    }

    public void Save()
    {
        var path = fileSystem.timingsPath;
        serializer.TrySave(timings, path);
    }

    public void Load()
    {
        var path = fileSystem.timingsPath;
        if(!fileManager.FileExists(path))
        {
            timings = new Timings();
            SetTimeOfLastAdDisplayed(AdLocation.AfterChallenge, DateTime.UtcNow);
            SetTimeOfLastAdDisplayed(AdLocation.AfterMoveInCorrespondenceMatch, DateTime.UtcNow);
            var fileCouldBeSaved = serializer.TrySave(timings, path);
            if(!fileCouldBeSaved)
            {
                throw new TimingsStoreException.CouldNotCreateNewTimingsFile();
            }
        }
        else
        {
            timings = serializer.TryLoad<Timings>(path);
            if(timings == null)
            {
                throw new TimingsStoreException.CouldNotLoadExistingTimingsFile();
            }
        }
    }
}

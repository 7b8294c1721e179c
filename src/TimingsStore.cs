/*
 * Keeps ad-display times and a correspondence move counter in memory, and saves them through the
 * serializer at the file system's timings path. Load must run before any other member, because
 * every accessor reads the timings object that Load assigns. On first run, Load creates a record
 * stamped with the current UTC time and saves it at once. Times are stored as round-trip strings
 * and parsed back on each read.
 */
using System;
using BravaNex.DotNET;
using System.Linq;
using System.Globalization;

public class TimingsStore
{
    readonly IFileManager fileManager;
    readonly IFileSystem fileSystem;
    readonly ISerializer serializer;
    /// <summary>
    /// The general time is the later of the two stored times. For example, a challenge ad at 10:00
    /// and a correspondence ad at 10:05 give 10:05.
    /// </summary>
    DateTime timeOfLastAdDisplayed
    {
        get
        {
            var timeOfLastAdDisplayedAfterChallenge = ParseTime(timings.timeOfLastAdDisplayedAfterChallenge);
            var timeOfLastAdDisplayedAfterMoveInCorrespondenceGame = ParseTime(timings.timeOfLastAdDisplayedAfterMoveInCorrespondenceGame);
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

    /// <summary>
    /// Returns null only for AdLocation values other than the three handled cases.
    /// </summary>
    public DateTime? TimeOfLastAdDisplayed(AdLocation adLocation)
    {
        switch(adLocation)
        {
            case AdLocation.AfterChallenge:
                return ParseTime(timings.timeOfLastAdDisplayedAfterChallenge);
            case AdLocation.AfterMoveInCorrespondenceMatch:
                return ParseTime(timings.timeOfLastAdDisplayedAfterMoveInCorrespondenceGame);
            case AdLocation.General:
                return timeOfLastAdDisplayed;
        }

        return null;
    }

    /// <summary>
    /// General has no field of its own, so setting it changes nothing; its value always comes from
    /// the other two times.
    /// </summary>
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
        // Writes whatever record Load left in memory, including any changes made since then.
        var path = fileSystem.timingsPath;
        serializer.TrySave(timings, path);
    }

    public void Load()
    {
        var path = fileSystem.timingsPath;
        if(!fileManager.FileExists(path))
        {
            timings = new Timings();
            // Stamping both locations with the same moment gives every later ParseTime call a
            // stored value, and the general time starts at this moment too.
            SetTimeOfLastAdDisplayed(AdLocation.AfterChallenge, DateTime.UtcNow);
            SetTimeOfLastAdDisplayed(AdLocation.AfterMoveInCorrespondenceMatch, DateTime.UtcNow);
            // A new file that cannot be written raises an exception rather than leaving an unsaved
            // record in use.
            var fileCouldBeSaved = serializer.TrySave(timings, path);
            if(!fileCouldBeSaved)
            {
                throw new TimingsStoreException.CouldNotCreateNewTimingsFile();
            }
        }
        else
        {
            timings = serializer.TryLoad<Timings>(path);
            // TryLoad reports failure by returning null, and that null is turned into an exception
            // here.
            if(timings == null)
            {
                throw new TimingsStoreException.CouldNotLoadExistingTimingsFile();
            }
        }
    }

    // times are saved in the round-trip format ("o"), read the same under any culture
    static DateTime ParseTime(string time)
    {
        return DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}

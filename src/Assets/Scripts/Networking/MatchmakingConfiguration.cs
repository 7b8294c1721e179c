/// <summary>
/// Holds a clock type with a time and an increment, written as "Clock:time+increment" by ToString
/// and read back by FromString, and provides three preset instances. MatchmakingConfiguration
/// bundles one of these with board coloring, preferred color and a rated flag for an online
/// request.
/// </summary>
public class TimerSetting
{
    public readonly ClockType clockType;
    public readonly int time;
    public readonly int increment;

    public TimerSetting(ClockType clockType, int time, int increment)
    {
        this.clockType = clockType;
        this.time = time;
        this.increment = increment;
    }

    public override string ToString()
    {
        // For example, t_fisher_5_5 becomes "Fischer:5+5", the form FromString parses.
        return string.Format("{0}:{1}+{2}", clockType.ToString(), time, increment);
    }

    public static TimerSetting FromString(string str)
    {
        try
        {
            string[] firstSplit = str.Split(':');
            // An unrecognised or missing clock name falls back to Fischer rather than failing.
            // Without a colon, "5+5" is both the first and last piece, giving Fischer 5+5.
            ClockType clockType = System.Enum.IsDefined(typeof(ClockType), firstSplit[0]) ? (ClockType)System.Enum.Parse(typeof(ClockType), firstSplit[0], true) : ClockType.Fischer;

            var secondSplit = firstSplit[firstSplit.Length - 1].Split('+');
            var time = System.Convert.ToInt32(secondSplit[0]);
            var increment = System.Convert.ToInt32(secondSplit[1]);
            return new TimerSetting(clockType, time, increment);
        }
        catch
        {
            // Any failure, such as a null string, a missing '+' or a non-numeric part, yields null
            // instead of an exception.
            return null;
        }
    }

    public static TimerSetting t_fisher_5_5 = new TimerSetting(ClockType.Fischer, 5, 5);
    public static TimerSetting t_fisher_15_10 = new TimerSetting(ClockType.Fischer, 15, 10);
    /// <summary>
    /// 1440 minutes is 24 hours.
    /// </summary>
    public static TimerSetting t_correspondence_24h = new TimerSetting(ClockType.Correspondence, 1440, 0);
}

public struct MatchmakingConfiguration
{
    public readonly ColoringSetting coloring;
    public readonly PlayerColorSetting preferredColor;
    public readonly TimerSetting timer;
    public readonly bool rated;

    public MatchmakingConfiguration(ColoringSetting coloring, PlayerColorSetting preferredColor, TimerSetting timer, bool rated)
    {
        this.coloring = coloring;
        this.preferredColor = preferredColor;
        this.timer = timer;
        this.rated = rated;
    }
}

/// <summary>
/// wrapper for the timer setting and the coloring setting of a match
/// </summary>
public class MatchSettings
{
    public readonly TimerSetting timerSetting;
    public readonly ColoringSetting coloringSetting;

    public MatchSettings(TimerSetting timerSetting, ColoringSetting coloringSetting)
    {
        this.timerSetting = timerSetting;
        this.coloringSetting = coloringSetting;
    }

    public static MatchSettings FromGameState(GameState gameState)
    {
        TimerSetting timerSetting = TimerSetting.FromString(gameState.configuration.timer);
        return new MatchSettings(timerSetting, gameState.configuration.coloring);
    }
}

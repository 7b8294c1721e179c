using GameModel;

// this structure is meant to be a great packaging of data that is perfect to load a game
public class LocalGameState
{
    public readonly string id;
    public readonly PlayerColor playerColor; // this is a good interface to the complicated setting gameState.configuration
    public readonly TimerSetting timerSetting;
    public readonly ColoringSetting coloringSetting;
    public readonly string pgn;
    public readonly ClockTimesPair clockTimes;

    /// <summary>
    /// All fields are readonly and assigned only here, so a state cannot change once built; the
    /// constructor accepts null for any argument.
    /// </summary>
    public LocalGameState(string id, PlayerColor playerColor, TimerSetting timerSetting, ColoringSetting coloringSetting, string pgn, ClockTimesPair clockTimes)
    {
        this.id = id;
        this.playerColor = playerColor;
        this.timerSetting = timerSetting;
        this.coloringSetting = coloringSetting;
        this.pgn = pgn;
        this.clockTimes = clockTimes;
    }
}

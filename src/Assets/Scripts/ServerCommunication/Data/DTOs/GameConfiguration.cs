/*
 * Carries a game's settings: the timer, the coloring, each side's rating and whether each side's
 * result is rated. Newtonsoft fills it through the annotated constructor. Every setter is private,
 * so an instance is set once, and the copy constructor is the way to duplicate one. Local builds a
 * configuration from chosen settings with both ratings zero and neither side rated.
 */
using Newtonsoft.Json;

public class GameConfiguration
{
    /// <summary>
    /// Newtonsoft matches these parameter names to the properties, and so to their JsonProperty
    /// keys, because the private setters leave it no other way in.
    /// </summary>
    [JsonConstructor]
    public GameConfiguration(string timer, ColoringSetting coloring, double hostRating,
        PlayerColorSetting hostColor, bool hostRated, double playerRating, bool playerRated)
    {
        this.timer = timer;
        this.coloring = coloring;
        this.hostRating = hostRating;
        this.hostColor = hostColor;
        this.hostRated = hostRated;
        this.playerRating = playerRating;
        this.playerRated = playerRated;
    }
    
    /// <summary>
    /// Shallow copy routed through the main constructor, so every value is copied across unchanged.
    /// </summary>
    public GameConfiguration(GameConfiguration other) : this(other.timer, other.coloring, other.hostRating, other.hostColor, other.hostRated, other.playerRating, other.playerRated) {}

    public string timer { get; private set; }

    public ColoringSetting coloring { get; private set; }

    [JsonProperty("host_rating")]
    public double hostRating { get; private set; }

    /// <summary>
    /// Read and written through PlayerColorSettingConverter instead of default handling.
    /// </summary>
    [JsonProperty("host_color"), JsonConverter(typeof(PlayerColorSettingConverter))]
    public PlayerColorSetting hostColor { get; private set; }

    [JsonProperty("host_rated")]
    public bool hostRated { get; private set; }

    [JsonProperty("player_rating")]
    public double playerRating { get; private set; }

    [JsonProperty("player_rated")]
    public bool playerRated { get; private set; }

    /// <summary>
    /// The timer is stored as the setting's ToString text, so timer holds a string, not a
    /// TimerSetting.
    /// </summary>
    public static GameConfiguration Local(TimerSetting timerSetting, ColoringSetting coloringSetting, PlayerColorSetting playerColorSetting) =>
        new GameConfiguration(timerSetting.ToString(), coloringSetting, 0, playerColorSetting, false, 0, false );
}

/// <summary>
/// Choice between random and pattern-based coloring, as a two-value setting.
/// </summary>
public enum ColoringSetting
{
	Random,
	Pattern
}

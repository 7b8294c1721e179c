/// <summary>
/// Two piece set choices: Default is value 0 and Original is 1.
/// </summary>
public enum PieceSet
{
	Default,
	Original
}

// The host's part: what Unity's scene and player did at start, and a text console in place of the screen.
public static class Program
{
	public static void Main(string[] args) { }
}

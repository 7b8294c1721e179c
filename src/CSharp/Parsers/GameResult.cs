/*
 * Game outcomes and end reasons. The converter turns a winner's or loser's colour into a
 * GameResult, so FromLosingPlayer(White) gives Black.
 */
namespace GameModel
{
	public enum GameResult
	{
		Open,
		White,
		Black,
		Draw
	}

	public enum EndGameType
	{
		Normal,
		TimeOut,
		Resign,
		DrawRequest
	}

	public struct GameResultWithReason
	{
		public readonly GameResult result;
		/// <summary>
		/// Null when no reason is given.
		/// </summary>
		public readonly EndGameType? endGameType;

		public GameResultWithReason(GameResult result, EndGameType? endGameType = null)
		{
			this.result = result;
			this.endGameType = endGameType;
		}
	}

	public static class GameResultConverter
	{
		public static GameResult FromWinningPlayer(PlayerColor color)
		{
			return color == PlayerColor.White ? GameResult.White : GameResult.Black;
		}

		public static GameResult FromLosingPlayer(PlayerColor color) { return FromWinningPlayer(color.Opposite()); }
	}
}

namespace GameModel
{
	// Each turn of a player has two moves: a Reaction move, then an Action move
	public enum TurnPhase
	{
		Reaction,
		Action
	}

	public struct TurnInfo
	{
		public readonly PlayerColor currentPlayer;
		public readonly TurnPhase phase;

		public TurnInfo(PlayerColor currentPlayer, TurnPhase phase)
		{
			this.currentPlayer = currentPlayer;
			this.phase = phase;
		}
	}
}

/// <summary>
/// Persists local game states and removes stored games by their id.
/// </summary>
public interface ILocalGameStore
{
	void SaveGame(LocalGameState localGameState);

	void DeleteGameWithId(string id);
}

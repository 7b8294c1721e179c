/// <summary>
/// Supplies storage paths for settings, purchases, challenge progress, timings and local games,
/// plus a path per game id.
/// </summary>
public interface IFileSystem
{
	string playerSettingsPath { get; }

	string playerPurchasesPath { get; }

	string challengeProgressPath { get; }

	string timingsPath { get; }

	string localGamesDirectoryPath { get; }

	string localGamesSearchString { get; }

	string LocalGamePathForGameWithId(string id);
}

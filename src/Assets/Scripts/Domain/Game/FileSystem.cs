/*
 * Builds the file paths the stores use, all under Unity's Application.persistentDataPath. Saved
 * local games follow the pattern local_game_<id>.dat, and localGamesSearchString is the matching
 * wildcard for directory searches.
 */
using System.IO;
using UnityEngine;

public class FileSystem : IFileSystem
{
    private readonly string directoryPath = Application.persistentDataPath;
    
    private readonly string localGamePrefix = "local_game_";
    private readonly string localGameFileExtension = ".dat";

    public string localGamesSearchString => localGamePrefix + "*" + localGameFileExtension;
    
    public string localGamesDirectoryPath => directoryPath;
    
    public string timingsPath => Path.Combine(directoryPath, "timings.dat");

    public string playerSettingsPath => Path.Combine(directoryPath, "player_settings.dat");
    
    public string playerPurchasesPath => Path.Combine(directoryPath, "player_purchases.dat");
    
    public string challengeProgressPath => Path.Combine(directoryPath, "challenge_progress.dat");

    public string LocalGamePathForGameWithId(string id)
    {
        // Example: the id "abc" gives local_game_abc.dat inside the persistent data directory.
        var localGameFilename = localGamePrefix + id + localGameFileExtension;
        return Path.Combine(localGamesDirectoryPath, localGameFilename);
    }
}

/*
 * Stores each local game as a JSON file at a path derived from its id, and reads games back one at
 * a time or by scanning the games directory. Saving pushes the id to localGameUpdated and deleting
 * pushes it to localGameDeleted, in each case after the file call returns. Loading an id with no
 * file gives null.
 */
using System;
using System.Linq;
using BravaNex.DotNET;
using UniRx;
using UnityEngine;
using Newtonsoft.Json;

public class LocalGameStore : ILocalGameStore
{
    private readonly IFileManager fileManager;
    private readonly IDirectoryManager directoryManager;
    private readonly IFileSystem fileSystem;

    /// <summary>
    /// Typed as IObservable but created as a Subject, because SaveGame and DeleteGameWithId cast
    /// them back to Subject to raise ids.
    /// </summary>
    public IObservable<string> localGameUpdated = new Subject<string>();
    public IObservable<string> localGameDeleted = new Subject<string>();
    
    public LocalGameStore(IFileManager fileManager, IDirectoryManager directoryManager, IFileSystem fileSystem)
    {
        this.fileManager = fileManager;
        this.directoryManager = directoryManager;
        this.fileSystem = fileSystem;
    }

    public void SaveGame(LocalGameState localGameState)
    {
        var json = JsonConvert.SerializeObject(localGameState);
        // The update event fires after this write, so a subscriber reading the file sees the new
        // content.
        fileManager.WriteAllText(fileSystem.LocalGamePathForGameWithId(localGameState.id), json);
        (localGameUpdated as Subject<string>).OnNext(localGameState.id);
    }

    public LocalGameState LoadGameWithId(string id)
    {
        var path = fileSystem.LocalGamePathForGameWithId(id);
        var gameExists = fileManager.FileExists(path);

        // A missing game gives null rather than an exception, so callers must check.
        if (!gameExists)
        {
            return null;
        }

        return LoadExistingGameFromPath(path);
    }

    public void DeleteGameWithId(string id)
    {
        var gamePath = fileSystem.LocalGamePathForGameWithId(id);
        fileManager.DeleteFile(gamePath);
        (localGameDeleted as Subject<string>).OnNext(id);
    }

    public LocalGameState[] LoadAllGames()
    {
        var files = directoryManager.GetFiles(fileSystem.localGamesDirectoryPath, fileSystem.localGamesSearchString);
        // Each listed file is deserialized in turn, so a file with malformed JSON makes the whole
        // load throw.
        return (from path in files select LoadExistingGameFromPath(path)).ToArray();
    }

    private LocalGameState LoadExistingGameFromPath(string path)
    {
        var json = fileManager.ReadAllText(path);
        return JsonConvert.DeserializeObject<LocalGameState>(json);
    }

    private bool LocalGameExists(string id)
    {
        var gamePath = fileSystem.LocalGamePathForGameWithId(id);
        return fileManager.FileExists(gamePath);
    }
}

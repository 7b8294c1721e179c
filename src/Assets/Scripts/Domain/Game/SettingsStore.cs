/*
 * Holds the player's settings in memory, loads them from the settings file or creates that file
 * with defaults, and writes them back only when Save is called. Load must run first, because every
 * property reads or writes the settings object that Load creates. Only the piece set and GDPR
 * consent setters push their new value to subscribers; the other properties change without
 * notifying anyone.
 */
using System;
using BravaNex.DotNET;
using UniRx;

public class SettingsStoreException : Exception
{
    public class CouldNotLoadExistingSettingsFile : SettingsStoreException { }
    public class CouldNotCreateNewSettingsFile : SettingsStoreException { }
}

public class SettingsStore
{                
    private readonly IFileManager fileManager;
    private readonly IFileSystem fileSystem;
    private readonly ISerializer serializer;
    
    private UserSettings settings;

    /// <summary>
    /// These are exposed as observables so callers can only subscribe, and the setters cast them
    /// back to Subject to emit.
    /// </summary>
    public IObservable<PieceSet> pieceSetUpdated = new Subject<PieceSet>();
    public IObservable<bool> gdprConsentUpdated = new Subject<bool>();
    
    public SettingsStore(IFileManager fileManager, IFileSystem fileSystem, ISerializer serializer)
    {
        this.fileManager = fileManager;
        this.fileSystem = fileSystem;
        this.serializer = serializer;
    }
    
    public bool isAudioEnabled
    {
        get { return settings.isAudioEnabled; } 
        set { settings.isAudioEnabled = value; }
    }
    
    public PieceSet pieceSet
    {
        get { return settings.pieceSet; } 
        set
        {
            settings.pieceSet = value;
            (pieceSetUpdated as Subject<PieceSet>).OnNext(value);
        }
    }
    
    public SquareSet squareSet
    {
        get { return settings.squareSet; } 
        set { settings.squareSet = value; }
    }
    
    public HintOption hintOption
    {
        get { return settings.hintOption; } 
        set { settings.hintOption = value; }
    }

    public bool hasAcceptedGDPR
    {
        get { return settings.hasAcceptedGDPR; }
        set
        {
            settings.hasAcceptedGDPR = value;
            (gdprConsentUpdated as Subject<bool>).OnNext(value);
        }
    }
    
    public void Save()
    {
        var path = fileSystem.playerSettingsPath;
        serializer.TrySave(settings, path);
    }

    public void Load()
    {
        var path = fileSystem.playerSettingsPath;
        
        // A missing file is created straight away, so the next launch takes the load path.
        if (fileManager.FileExists(path) == false)
        {
            settings = new UserSettings();
            var success = serializer.TrySave(settings, path);
            if (!success)
            {
                throw new SettingsStoreException.CouldNotCreateNewSettingsFile();
            }

            return;
        }

        // A null result from TryLoad is treated as an unreadable file and raised as an exception
        // rather than replaced with defaults.
        settings = serializer.TryLoad<UserSettings>(path);
        if (settings == null)
        {
            throw new SettingsStoreException.CouldNotLoadExistingSettingsFile();
        }
    }
}

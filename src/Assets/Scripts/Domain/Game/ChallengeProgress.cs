/*
 * Tracks, for each difficulty, which bundled challenge is current and which challenges are solved,
 * saves that state through the serializer and announces changes through two subjects. Load must
 * run first, because every other member reads challengeProgress, which stays null until Load reads
 * it from disk or builds a new one. PrepareNextChallenge is the one path that advances a
 * difficulty: it marks the current challenge solved, refills the difficulty's pool once it is used
 * up, picks the next index, saves and notifies. Each difficulty's slot sits in a list indexed by
 * the enum's integer value, and -1 means no challenge has been chosen yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;
using UniRx;

[Serializable]
public class ChallengeProgress
{
    /// <summary>
    /// Challenge indexes from every difficulty share this one list, and ResetChallengesWith removes
    /// only one difficulty's entries.
    /// </summary>
    public List<int> solvedChallenges = new List<int>();
    /// <summary>
    /// Holds one entry per difficulty at position (int)difficulty, and -1 marks a difficulty with
    /// no current challenge.
    /// </summary>
    public List<int> currentChallengeIndexes = new List<int>();
}

public class ChallengeProgressStoreException : Exception
{
    public class CouldNotLoadExistingChallengeProgressFile : ChallengeProgressStoreException { }
    public class CouldNotCreateNewChallengeProgressFile : ChallengeProgressStoreException { }
}

public class ChallengeProgressStore
{                
    private ChallengeProgress challengeProgress;

    private readonly IFileManager fileManager;
    private readonly IFileSystem fileSystem;
    private readonly ISerializer serializer;
    private readonly System.Random random;
    
    /// <summary>
    /// These are declared as observables so callers can only subscribe, and the store casts them
    /// back to Subject to emit.
    /// </summary>
    public readonly IObservable<Unit> currentChallengeUpdated = new Subject<Unit>();
    public readonly IObservable<Difficulty> recommendNextDifficulty = new Subject<Difficulty>();
    
    public ChallengeProgressStore(IFileManager fileManager, IFileSystem fileSystem, ISerializer serializer, System.Random random)
    {
        this.fileManager = fileManager;
        this.fileSystem = fileSystem;
        this.serializer = serializer;
        this.random = random;
    }
    
    public BundleChallenge CurrentChallengeWithDifficulty(Difficulty difficulty)
    {        
        return BundleChallenge.ChallengeAtIndex(CurrentChallengeIndex(difficulty));
    }

    public void PrepareNextChallenge(Difficulty difficulty)
    {
        // The existence check comes first because the index is -1, or missing, for a difficulty
        // that was never prepared; the Contains check keeps the same index from being added twice.
        if (CurrentChallengeWithDifficultyExists(difficulty) &&
            !challengeProgress.solvedChallenges.Contains(CurrentChallengeIndex(difficulty)))
        {
            // We add the current challenge index to the list of solved challenges until it is reset later
            challengeProgress.solvedChallenges.Add(CurrentChallengeIndex(difficulty));
        }
        
        // Example: a difficulty owns indexes 4, 5 and 6, and 4 and 5 are already solved. Solving 6
        // leaves nothing unsolved, so all three are cleared from the solved list and the next
        // difficulty is recommended before the next pick.
        if (UnsolvedChallengesWith(difficulty).Count <= 0)
        {
            ResetChallengesWith(difficulty);
            TryRecommendNextDifficultyFrom(difficulty);
        }
        
        SetCurrentChallengeIndex(difficulty, NextUnsolvedChallengeIndexOrDefault(difficulty));
        Save();
        (currentChallengeUpdated as Subject<Unit>).OnNext(Unit.Default);
    }

    public void Save()
    {
        var path = fileSystem.challengeProgressPath;
        serializer.TrySave(challengeProgress, path);
    }

    public void Load()
    {
        var path = fileSystem.challengeProgressPath;
        
        if (fileManager.FileExists(path) == false)
        {
            challengeProgress = new ChallengeProgress();
            CreateOrFillCurrentChallengeIndexesList();
            
            // Each PrepareNextChallenge call here also saves and emits currentChallengeUpdated,
            // once per difficulty.
            EnumUtilities.GetValues<Difficulty>().ForEach(difficulty =>
            {
                this.PrepareNextChallenge(difficulty);
            });
            
            var success = serializer.TrySave(challengeProgress, path);
            if (!success)
            {
                throw new ChallengeProgressStoreException.CouldNotCreateNewChallengeProgressFile();
            }
            return;
        }

        challengeProgress = serializer.TryLoad<ChallengeProgress>(path);
        if (challengeProgress == null)
        {
            throw new ChallengeProgressStoreException.CouldNotLoadExistingChallengeProgressFile();
        }
        // Padding handles files saved with fewer entries than the enum now has; the new slots hold
        // -1 and are prepared just below.
        CreateOrFillCurrentChallengeIndexesList();
        EnumUtilities.GetValues<Difficulty>().ForEach(difficulty =>
        {
            if (!CurrentChallengeWithDifficultyExists(difficulty))
            {
                PrepareNextChallenge(difficulty);
            }
        });
    }
    
    Difficulty DifficultyFrom(int difficultyIndex)
    {
        return (Difficulty) difficultyIndex;
    }
    
    int DifficultyIndexFrom(Difficulty difficulty)
    {
        return (int) difficulty;
    }
    
    int difficultyLevelsCount => Enum.GetValues(typeof(Difficulty)).Length;

    int CurrentChallengeIndex(Difficulty difficulty)
    {
        return challengeProgress.currentChallengeIndexes[DifficultyIndexFrom(difficulty)];
    }

    void SetCurrentChallengeIndex(Difficulty difficulty, int index)
    {
        challengeProgress.currentChallengeIndexes[DifficultyIndexFrom(difficulty)] = index;
    }

    bool CurrentChallengeWithDifficultyExists(Difficulty difficulty)
    {
        // This guards against both a short list read from an older file and the -1 placeholder.
        return challengeProgress.currentChallengeIndexes.Count > DifficultyIndexFrom(difficulty) && challengeProgress.currentChallengeIndexes[DifficultyIndexFrom(difficulty)] > -1;
    }
    
    void CreateOrFillCurrentChallengeIndexesList()
    {
        if (challengeProgress.currentChallengeIndexes == null)
        {
            challengeProgress.currentChallengeIndexes = new List<int>();
        }
        // Example: with five difficulties and three stored entries, two -1 entries are appended. A
        // list that is already as long or longer is left unchanged.
        int numberOfElementsToFill = difficultyLevelsCount - challengeProgress.currentChallengeIndexes.Count;
        
        if (numberOfElementsToFill <= 0)
        {
            return;
        }
        
        Enumerable.Range(0, numberOfElementsToFill).ForEach(_ =>
        {
            challengeProgress.currentChallengeIndexes.Add(-1);
        });
    }
    
    int NextUnsolvedChallengeIndexOrDefault(Difficulty difficulty)
    {
        var unsolved = UnsolvedChallengesWith(difficulty);
        
        if (unsolved.Count > 0)
        {
            // This takes whichever element the set enumerates first, so the pick follows HashSet
            // order rather than ascending index.
            return unsolved.ElementAt(0);
        }
        
        var indexes = BundleChallenge.IndexesOfChallengesWithDifficulty(difficulty);
        // When no index is unsolved, this falls back to a random index from the difficulty's
        // challenges.
        return indexes.ElementAt(random.Next(indexes.Count));
    }
    
    HashSet<int> UnsolvedChallengesWith(Difficulty difficulty)
    {
        var challengesWithDifficulty = BundleChallenge.IndexesOfChallengesWithDifficulty(difficulty);
        // ExceptWith filters the set in place, leaving only those of this difficulty's indexes
        // that are absent from the solved list.
        challengesWithDifficulty.ExceptWith(challengeProgress.solvedChallenges);
        
        return challengesWithDifficulty;
    }
    
    void ResetChallengesWith(Difficulty difficulty)
    {
        // Except also collapses any duplicate entries among the remaining indexes, because LINQ's
        // Except yields distinct elements.
        challengeProgress.solvedChallenges = challengeProgress.solvedChallenges.Except(BundleChallenge.IndexesOfChallengesWithDifficulty(difficulty)).ToList();
    }
    
    void TryRecommendNextDifficultyFrom(Difficulty difficulty)
    {
        // Only VeryEasy, Easy and Medium map to a next difficulty; any other value emits nothing.
        switch (difficulty)
        {
            case Difficulty.VeryEasy:
                (recommendNextDifficulty as Subject<Difficulty>).OnNext(Difficulty.Easy);
                break;
            case Difficulty.Easy:
                (recommendNextDifficulty as Subject<Difficulty>).OnNext(Difficulty.Medium);
                break;
            case Difficulty.Medium:
                (recommendNextDifficulty as Subject<Difficulty>).OnNext(Difficulty.Advanced);
                break;
        }
    }
}

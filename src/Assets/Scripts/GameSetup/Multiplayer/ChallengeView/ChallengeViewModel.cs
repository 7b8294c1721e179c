/*
 * Serves challenge data to a view, reading from a shared challenge progress store on every call. A
 * fixed list of four difficulties maps a row index to a difficulty. The title and controlled-piece
 * text for a difficulty come from the store's current challenge. Taps are sent out again as
 * difficulty events.
 */
using System;
using UniRx;

public class ChallengeViewModel
{
   private ChallengeProgressStore challengeProgressStore;

   /// <summary>
   /// Order used by DifficultyFrom: index 0 is VeryEasy and index 3 is Advanced.
   /// </summary>
   private readonly Difficulty[] difficultyOrder = new Difficulty[]
   {
       Difficulty.VeryEasy,
       Difficulty.Easy,
       Difficulty.Medium,
       Difficulty.Advanced
   };

   /// <summary>
   /// Typed as IObservable so subscribers can only listen; NextChallengeTapped casts it back to
   /// Subject to emit.
   /// </summary>
   public IObservable<Difficulty> challengeTapped = new Subject<Difficulty>();

   public ChallengeViewModel(ChallengeProgressStore challengeProgressStore)
   {
       this.challengeProgressStore = challengeProgressStore;
   }
   
   public IObservable<Unit> currentChallengeUpdated => challengeProgressStore.currentChallengeUpdated;

   public int difficultyLevelsCount
   {
       get { return this.difficultyOrder.Length; }
   }

   public Difficulty DifficultyFrom(int difficultyIndex)
   {
       // Any index outside 0 to difficultyLevelsCount - 1 throws IndexOutOfRangeException.
       return difficultyOrder[difficultyIndex];
   }

   public string TitleForCurrentChallengeWithDifficulty(Difficulty difficulty)
   {
       BundleChallenge challenge = challengeProgressStore.CurrentChallengeWithDifficulty(difficulty);
       return challenge.title;
   }

    public string PlayerControlledPiecesForCurrentChallengeWithDifficulty(Difficulty difficulty)
    {
        BundleChallenge challenge = challengeProgressStore.CurrentChallengeWithDifficulty(difficulty);

        return ControlledPieces(challenge);
    }
    
    public void NextChallengeTapped(Difficulty difficulty)
    {
        (challengeTapped as Subject<Difficulty>).OnNext(difficulty);
    }

    private string ControlledPieces(BundleChallenge challenge)
    {
        if (challenge.isPlayerControllingBothSides)
        {
            return "Black and White"; 
        }

        // Otherwise the ToString text of the single player colour is shown.
        return challenge.playerColor.ToString();
    }
    
    
}

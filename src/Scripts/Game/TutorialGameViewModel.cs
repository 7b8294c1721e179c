/*
 * Runs the tutorial as a tap counter over a fixed list of instructions while stepping the board
 * model forward and back. After the first instruction, each one spans two steps: an odd step shows
 * new text, and the next even step plays a board move. The last-moves stream is rewritten so the
 * move about to be played looks unplayed and shows the colour it must copy or avoid.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using GameModel;

public class TutorialGameViewModel
{
    public readonly CompositeDisposable disposables = new CompositeDisposable();
    public readonly BoardViewModel boardViewModel;
    /// <summary>
    /// Emits whether the last instruction has been reached, each time the menu is requested.
    /// </summary>
    public Subject<bool> popupMenu = new Subject<bool>();

    private readonly PlayerColor playerColor = PlayerColor.Black;
    private readonly List<string> instructions = new List<string>()
    {
        "In Colour Chess, pieces move the same way as they do in traditional Chess.",

        "You are playing as Black.\nWhite goes first, choosing to move onto a green tile.",

        "The turn markers show whose turn it is and which colour they have to move to.\nYour first "
        + "move must copy your opponent’s colour, so must be onto green.",

        "You then get a second move. You are free to move to any other colour with any other "
        + "piece.",

        "Your free move was onto purple, so white must copy and move to purple as well.",

        "White uses their free move to protect their Pawn, moving onto green again.",

        "You only have one option on green, so you are forced to make that move.",

        "You then move to orange, putting them in check.",

        "In Colour Chess you are allowed to stay in check, so they choose not to save their King "
        + "immediately.",

        "They use their free move to get their King out of danger, moving onto green again.",

        "You have no green moves available, so must miss the first part of your turn.",

        "You use your free move to save your Knight and open up a green move for the future.",

        "The game continues in this way with each player making two moves in a row.\n"
        + "You must capture the opponent's King to win.",

        "Now that you know how the game works, it's time to play against an opponent."
    };

    private ReactiveProperty<int> tutorialStep = new ReactiveProperty<int>(0);
    /// <summary>
    /// Steps 0, 1, 2, 3, 4 map to instructions 0, 1, 1, 2, 2 and to moves 0, 0, 1, 1, 2, so even
    /// steps are the ones where the move index has just changed.
    /// </summary>
    private int instructionIndex => (tutorialStep.Value + 1) / 2;
    private int moveIndex => tutorialStep.Value / 2;
    private bool didMoveIndexChange => tutorialStep.Value % 2 == 0;

    public IObservable<string> instructionText =>
        tutorialStep
          .Select(_ => instructionIndex)
          .DistinctUntilChanged()
          .Where(index => index >= 0 && index < instructions.Count)
          .Select(index => instructions[index]);

    public IObservable<Tuple<MoveInfo, MoveInfo, MoveInfo, MoveInfo>> lastMoveInfo =>
      boardViewModel.LastMovesInfo().Select(movesDict =>
      {
          // Mutates the dictionary in place before the four entries are read; a missing key makes
          // the indexer throw.
          AdjustNextMoveSoItLooksLikeItWasNotPlayed(movesDict);
          var opponentColor = playerColor == PlayerColor.Black ? PlayerColor.White : PlayerColor.Black;
          return new Tuple<MoveInfo, MoveInfo, MoveInfo, MoveInfo>(
            movesDict[new TurnInfo(playerColor, TurnPhase.Reaction)],
            movesDict[new TurnInfo(playerColor, TurnPhase.Action)],
            movesDict[new TurnInfo(opponentColor, TurnPhase.Reaction)],
            movesDict[new TurnInfo(opponentColor, TurnPhase.Action)]
          );
      });

    public TutorialGameViewModel(BoardViewModel boardViewModel)
    {
        this.boardViewModel = boardViewModel;
    }

    public void SetToGameStart()
    {
        boardViewModel.DisplayFirstMove();
        tutorialStep.Value = 0;
    }

    public void PreviousMoveTapped()
    {
        // Checked before the decrement. On an even step, stepping back lowers the move index (step
        // 2 to 1 takes it from 1 to 0), so the board steps back too.
        if (didMoveIndexChange)
        {
          boardViewModel.DisplayPreviousMove();
        }
        if (tutorialStep.Value > 0)
        {
            tutorialStep.Value -= 1;
        }
    }

    public void NextMoveTapped()
    {
        // The last instruction is index 13, reached at step 25; a tap there opens the menu instead
        // of advancing.
        if (isEndOfTutorial)
        {
            OpenPopupMenu();
            return;
        }

        tutorialStep.Value += 1;

        if (didMoveIndexChange)
        {
            boardViewModel.DisplayNextMove();
        }
    }

    public void OpenPopupMenu()
    {
        popupMenu.OnNext(isEndOfTutorial);
    }

    private bool isEndOfTutorial => instructionIndex >= instructions.Count - 1;

    /// <summary>
    /// Rebuilds the move as unplayed with empty text, keeping isNextMove; the colour counts as
    /// forbidden only for an action with a known colour.
    /// </summary>
    private MoveInfo CorrectedMoveInfo(
        MoveInfo moveInfo, TurnPhase turnPhase, SquareColor? color
    ) =>
      new MoveInfo(
        text: string.Empty, color,
        isMovePlayed: false, moveInfo.isNextMove,
        isColorForbidden: turnPhase == TurnPhase.Action && color.HasValue
      );

    /// <summary>
    /// Takes the first entry flagged isNextMove, and First throws if there is none. That move is
    /// paired with the same player's reaction when it is an action, otherwise with the opponent's
    /// action: next (White, Reaction) pairs with (Black, Action). The next move then takes that
    /// turn's colour.
    /// </summary>
    private void AdjustNextMoveSoItLooksLikeItWasNotPlayed(Dictionary<TurnInfo, MoveInfo> dict)
    {
      var nextMoveTurn =
          dict.First(turnInfo_moveInfo => turnInfo_moveInfo.Value.isNextMove).Key;
      var otherPlayedMoveTurn = new TurnInfo(
          nextMoveTurn.phase == TurnPhase.Action ? nextMoveTurn.currentPlayer : nextMoveTurn.currentPlayer.Opposite(),
          nextMoveTurn.phase == TurnPhase.Action ? TurnPhase.Reaction : TurnPhase.Action
          );
      dict[nextMoveTurn] = CorrectedMoveInfo(
        dict[nextMoveTurn], nextMoveTurn.phase, dict[otherPlayedMoveTurn].color
      );
    }
}

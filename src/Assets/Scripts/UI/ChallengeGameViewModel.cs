/*
 * Runs one challenge in which the player must reproduce a scripted move list. PrepareChallenge
 * loads the current challenge for the difficulty and builds the game and its expected moves
 * through the injected factory. It then hangs reactive pipelines on the controller's board-change
 * stream: one checks played moves against the list, one plays the scripted opponent replies, and
 * one detects completion, advances progress and opens the popup. The constructor adds a delayed
 * undo of wrong moves. Every subscription goes into disposables, which nothing in this class
 * disposes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;
using GameModel;
using System.Linq;
using BravaNex.DotNET;

public class ChallengeGameViewModel {
  public IBoardViewModel boardViewModel;
  public IGameController gameController;
  public string description;

  public readonly CompositeDisposable disposables = new CompositeDisposable();

  public Subject<bool> popupMenu = new Subject<bool>();
  public ReactiveProperty<bool> isLastMoveCorrect = new ReactiveProperty<bool>(true);
  public Subject<Unit> nextChallengeTapped = new Subject<Unit>();
  public Subject<Unit> displayChallengeCompletedMessage = new Subject<Unit>();

  /// <summary>
  /// Takes the challenge's PGN text and the player's color, and returns the game as item1 and the
  /// expected move entries as item2.
  /// </summary>
  readonly Func<string, PlayerColor, MMTuple<Game, List<MoveTextEntry>>> challengeGameAndPGNMovesFactory;
  readonly ChallengeProgressStore challengeProgress;
  readonly IAdDisplayer adDisplayer;

  /// <summary>
  /// Expected moves indexed by played-move position; an entry at a position the computer plays must
  /// be a SingleMoveEntry.
  /// </summary>
  List<MoveTextEntry> pgnMoves;
  bool isPlayerControllingBothSides;
  /// <summary>
  /// Replaced whenever recommendNextDifficulty emits, so later PrepareChallenge and
  /// PrepareNextChallenge calls use the recommended level.
  /// </summary>
  Difficulty difficulty;

  public ChallengeGameViewModel (Difficulty difficulty, ChallengeProgressStore challengeProgress, IAdDisplayer adDisplayer, Func<string, PlayerColor, MMTuple<Game, List<MoveTextEntry>>> challengeGameAndPGNMovesFactory) {
    this.challengeProgress = challengeProgress;
    this.difficulty = difficulty;
    this.adDisplayer = adDisplayer;
    this.challengeGameAndPGNMovesFactory = challengeGameAndPGNMovesFactory;

    // Runs before the other pipelines are wired so that gameController and pgnMoves are already
    // set when they first read them.
    PrepareChallenge();

    UndoMoveIfWrong();
    ListenToDifficultyChange();
  }

  #region API

  public PlayerColor playerColor {
    get {
      return gameController.playerColor;
    }
  }

  public bool isPlayerBlack {
    get {
      return playerColor == PlayerColor.Black;
    }
  }

  public void PrepareChallenge() {
    var challenge = challengeProgress.CurrentChallengeWithDifficulty(this.difficulty);
    var results = challengeGameAndPGNMovesFactory(challenge.pgn, challenge.playerColor);
    var challengeGame = results.item1;
    pgnMoves = results.item2;

    this.boardViewModel = challengeGame.boardViewModel;
    this.gameController = challengeGame.gameController;
    this.isPlayerControllingBothSides = challenge.isPlayerControllingBothSides;
    this.description = challenge.description;

    StartControllingPlayedMoves();
    PlayComputerMoves();
    GameEndActions();
  }

  public IObservable<Tuple<MoveInfo, MoveInfo, MoveInfo, MoveInfo>> lastMoveInfo {
    get {
      // Maps each LastMovesInfo dictionary to (player reaction, player action, opponent reaction,
      // opponent action); the lookups expect all four turn keys to be present.
      return boardViewModel.LastMovesInfo().Select(movesDict => {
        var opponentColor = playerColor.Opposite();
        return Tuple.Create(
            movesDict[new TurnInfo(playerColor, TurnPhase.Reaction)],
            movesDict[new TurnInfo(playerColor, TurnPhase.Action)],
            movesDict[new TurnInfo(opponentColor, TurnPhase.Reaction)],
            movesDict[new TurnInfo(opponentColor, TurnPhase.Action)]
            );
      });
    }
  }

  public IObservable<bool> canMovePieces {
    get {
      // StartWith yields a value before any board change. Once the challenge is complete this is
      // false; otherwise it is true when the player controls both sides or it is the player's
      // turn.
      return gameController.GetBoardStateChangedObservable().StartWith(Unit.Default).Select(_ => !IsGameEnd() && (isPlayerControllingBothSides || gameController.IsPlayersTurn()));
    }
  }

  #endregion
  #region External Interactions

  public void PreviousMoveTapped() {
    boardViewModel.DisplayPreviousMove();
  }

  public void NextMoveTapped() {
    var playedMovesCount = gameController.GetMoves().Count;
    // Steps forward only while the displayed index is below the number of played moves, so the
    // display never runs past the game.
    if (boardViewModel.GetDisplayedMoveIndex() < playedMovesCount) {
      boardViewModel.DisplayNextMove();
    }
  }

  public void OpenPopupMenu() {
    // Sends whether the challenge is complete, so the menu can change its options.
    popupMenu.OnNext(IsGameEnd());
  }

  #endregion

  void StartControllingPlayedMoves() {
    // Keying DistinctUntilChanged on the count re-checks correctness only when a move is played or
    // undone, not on every board-state change.
    gameController.GetBoardStateChangedObservable().Select(_ => gameController.GetMoves())
      .DistinctUntilChanged(playedMoves => playedMoves.Count)
      .Subscribe(playedMoves => {
        isLastMoveCorrect.Value = ArePlayedMovesCorrect(playedMoves);
      }
      ).AddTo(disposables);
  }

  void GameEndActions() {
    // DistinctUntilChanged plus the true filter fires once per false-to-true transition. The
    // completion message is shown at once, and the follow-up waits 1200 ms if the computer plays
    // the final move, else 500 ms. That delay is chosen once, when this pipeline is built, not per
    // event.
    gameController.GetBoardStateChangedObservable().Select(_ => IsGameEnd()).DistinctUntilChanged().Where(isGameEnd => isGameEnd == true).Do(_ => displayChallengeCompletedMessage.OnNext(Unit.Default))
      .Delay(TimeSpan.FromMilliseconds(ComputerHasLastMove() ? 1200 : 500)).Subscribe(_ => {
        challengeProgress.PrepareNextChallenge(difficulty);
        OpenPopupMenu();
        adDisplayer.DisplayAdIfNeeded(AdLocation.AfterChallenge);
      })
      .AddTo(disposables);
  }

  void PlayComputerMoves() {
    // StartWith lets the computer move right away when it opens. The 500 ms delay paces replies.
    // Distinct move counts stop an index from being played twice. After 3 played moves it plays
    // pgnMoves[3], but only while the count is below the list length.
    gameController.GetBoardStateChangedObservable().StartWith(Unit.Default).Delay(TimeSpan.FromMilliseconds(500)).Where(_ => {
      return !IsPlayersMove() && isLastMoveCorrect.Value;
    }).Select(_ => gameController.GetMoves().Count).DistinctUntilChanged().Where(playedMovesCount => playedMovesCount < pgnMoves.Count).Subscribe(playedMovesCount => {
      gameController.PlayMove((pgnMoves[playedMovesCount] as SingleMoveEntry).move);
    }).AddTo(disposables);
  }

  void UndoMoveIfWrong() {
    // After 500 ms, one move is taken back and correctness is recomputed from the remaining moves,
    // so the property can return to true.
    isLastMoveCorrect.Where(isMoveCorrect => isMoveCorrect == false).Delay(TimeSpan.FromMilliseconds(500)).Subscribe(_ => {
      gameController.UndoMove();
      isLastMoveCorrect.Value = ArePlayedMovesCorrect(gameController.GetMoves());
    }).AddTo(disposables);
  }

  void ListenToDifficultyChange() {
    challengeProgress.recommendNextDifficulty.Subscribe(nextDifficulty => {
      this.difficulty = nextDifficulty;
    }).AddTo(disposables);
  }

  #region Helpers

  /// <summary>
  /// Compares the PGN text of each played move with the expected entry, up to the shorter length;
  /// an empty list counts as correct. With 5 played and 4 expected, indices 0–3 are compared and
  /// the extra move is ignored.
  /// </summary>
  bool ArePlayedMovesCorrect(List<IMove> playedMoves) {
    if (playedMoves.Count < 1) {
      return true;
    }

    var playedMovesCount = playedMoves.Count > pgnMoves.Count ? pgnMoves.Count : playedMoves.Count;
    return Enumerable.Range(0, playedMovesCount).ToList().TrueForAll(index => {
      return playedMoves[index].CreatePGNMove().ToString() == pgnMoves[index].ToString();
    });
  }

  bool IsGameEnd() {
    var playedMoves = gameController.GetMoves();
    // Complete only when the played count reaches the expected count and the last check passed, so
    // a wrong final move does not finish the challenge.
    return playedMoves.Count >= pgnMoves.Count && isLastMoveCorrect.Value;
  }

  bool IsPlayersMove() {
    // Treating every turn as the player's keeps PlayComputerMoves from ever playing.
    if (isPlayerControllingBothSides) {
      return true;
    }
    return gameController.playerColor == gameController.boardState.CurrentPlayer;
  }

  bool ComputerHasLastMove() {
    if (isPlayerControllingBothSides) {
      return false;
    } else {
      // Looks up whose turn the final expected move falls on.
      var currentPlayer = gameController.TurnInfoForMove(pgnMoves.Count - 1).currentPlayer;
      return currentPlayer != gameController.playerColor;
    }
  }

  #endregion
}

/*
 * Backs the game screen for local and online chess games: it exposes observables for board, clock,
 * captured pieces, last moves, promotion and opponent state, and turns view taps into game
 * actions. The current game sits in a reactive property that a reset replaces, and many streams go
 * through boardViewModel with Switch so they follow the newest game's board view model. The
 * constructor wires every reaction once. Local games are autosaved and their clock paused or
 * restarted with the view; online games act through the game's multiplayer communicator.
 */
using System.Linq;
using GameModel;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public struct CapturedInfo
{
    public readonly List<Piece> capturedByPlayer;
    public readonly List<Piece> capturedByOpponent;

    public CapturedInfo(List<Piece> capturedByPlayer, List<Piece> capturedByOpponent)
    {
        this.capturedByPlayer = capturedByPlayer;
        this.capturedByOpponent = capturedByOpponent;
    }

    /// <summary>
    /// Treats every piece absent from the placement as captured; pieces of the opponent's color
    /// count as captured by the player, the player's own pieces as captured by the opponent.
    /// </summary>
    public static CapturedInfo From(HashSet<PieceEntity> allPieces, Dictionary<PieceEntity, Square> piecePlacement,
        PlayerColor playersColor)
    {
        var capturedPieces = allPieces.Except(piecePlacement.Keys);
        var opponentsColor = playersColor.Opposite();

        var capturedByPlayer = capturedPieces
            .Select(entity => entity.piece)
            .Where(piece => piece.Color == opponentsColor)
            .ToList();
        var capturedByOpponent = capturedPieces
            .Select(entity => entity.piece)
            .Where(piece => piece.Color == playersColor)
            .ToList();

        return new CapturedInfo(capturedByPlayer, capturedByOpponent);
    }
}

/// <summary>
/// Display data for one move slot in the last-moves panel; color is nullable, so a slot can carry
/// no square color.
/// </summary>
public struct MoveInfo
{
    public readonly string text;
    public readonly SquareColor? color;
    public readonly bool isMovePlayed;
    public readonly bool isNextMove;
    public readonly bool isColorForbidden;

    public MoveInfo(string text, SquareColor? color, bool isMovePlayed, bool isNextMove, bool isColorForbidden)
    {
        this.text = text;
        this.color = color;
        this.isMovePlayed = isMovePlayed;
        this.isNextMove = isNextMove;
        this.isColorForbidden = isColorForbidden;
    }
}

public class LocalGameViewModel
{
    /// <summary>
    /// Replaced on reset; observers built on it move to the new game.
    /// </summary>
    private readonly ReactiveProperty<Game> game = new ReactiveProperty<Game>();
    private readonly Func<PlayerColor, MatchSettings, Game> newLocalGameFactory;
    private readonly ILocalGameStore localGameStore;
    private readonly GameFormatter gameFormatter;
    private readonly UserStateController userStateController;
    private readonly GameRepository gameRepository;
    private readonly IAdDisplayer adDisplayer;
    private readonly ITimingsController timingsController;

    /// <summary>
    /// Holds every subscription made by the constructor's helpers, so disposing it stops all
    /// reactions.
    /// </summary>
    public readonly CompositeDisposable disposables = new CompositeDisposable();
    public Subject<Unit> popupMenu = new Subject<Unit>();
    public Subject<Unit> resetTapped = new Subject<Unit>();
    public Subject<Unit> drawTapped = new Subject<Unit>();
    public Subject<GameResultWithReason> popupEndMenu = new Subject<GameResultWithReason>();

    public Subject<Unit> resignTapped = new Subject<Unit>();
    public Subject<Unit> abortTapped = new Subject<Unit>();
    private MailSender mailSender;

    public LocalGameViewModel(Game game, Func<PlayerColor, MatchSettings, Game> newLocalGameFactory,
        ILocalGameStore localGameStore, GameFormatter gameFormatter, UserStateController userStateController,
        GameRepository gameRepository, IAdDisplayer adDisplayer, ITimingsController timingsController)
    {
        this.game.Value = game;
        this.newLocalGameFactory = newLocalGameFactory;
        this.localGameStore = localGameStore;
        this.gameFormatter = gameFormatter;
        this.userStateController = userStateController;
        this.gameRepository = gameRepository;
        this.adDisplayer = adDisplayer;
        this.timingsController = timingsController;
        mailSender = new MailSender();

        SaveCurrentGameWhenBoardStateChanges();
        ListenGameEnd();
        CreateNewLocalGameWhenResetIsTapped();
        ResignWhenTapped();
        AbortWhenTapped();
        SendDrawOfferWhenTapped();
        DisplayAdInCorrespondenceGameWhenPlayerMakesAMove();
    }

    private Game currentGame => game.Value;

    public PlayerColor playerColor => currentGame.info.userColor;

    /// <summary>
    /// Local games never show it. For online games it waits for the user to be initialized, then
    /// re-checks this game's draw request on each state change for this id, seeded with the id
    /// itself, shows it only when the request came from the opponent, and emits only on change.
    /// </summary>
    public IObservable<bool> shouldDisplayDrawOfferDropdown
    {
        get
        {
            if (!currentGame.online) return Observable.Return(false);
            return userStateController.userInitialized
                .SelectMany(_ => userStateController.user.gameStateChanged.StartWith(currentGame.info.gameId))
                .Where(gameId => gameId == currentGame.info.gameId)
                .Select(gameId => userStateController.user.ActiveGameWithId(gameId).drawRequest)
                .Select(drawRequestedBy =>
                    drawRequestedBy != null && drawRequestedBy == currentGame.info.opponentId.Value)
                .DistinctUntilChanged();
        }
    }

    public PieceSet pieceSet => game.Value.boardViewModel.pieceSet;

    /// <summary>
    /// Re-evaluated whenever the opponent id or the active player changes. Without an opponent yet
    /// it is empty on the player's turn and a waiting text otherwise; local games always get an
    /// empty name.
    /// </summary>
    public IObservable<string> opponentName
    {
        get
        {
            if (!currentGame.online) return Observable.Return(string.Empty);
            var activePlayerChanged = currentGame.gameController.activePlayerChanged.StartWith(Unit.Default);
            return currentGame.info.opponentId
                .CombineLatest(activePlayerChanged, (opponentId, _) => opponentId)
                .Select(opponentId =>
                {
                    if (opponentId != null)
                        return opponentId;
                    if (currentGame.boardViewModel.isPlayersTurn)
                        return string.Empty;
                    return "Waiting for opponent...";
                });
        }
    }

    public bool rotatedToBlackSide => playerColor == PlayerColor.Black;

    public bool shouldAdjustGameElementsToOpponentsViewpoint => !currentGame.online;

    public bool shouldRotatePromoteView =>
        shouldAdjustGameElementsToOpponentsViewpoint && !currentGame.boardViewModel.isPlayersTurn;

    public IObservable<IBoardViewModel> boardViewModel =>
        game.AsObservable().Select(game => game.boardViewModel);

    public IObservable<PlayerColor> needsPromotePiece => boardViewModel
        .Select(currentViewModel => currentViewModel.NeedsPromotePiece())
        .Switch();

    /// <summary>
    /// Recomputed only when the number of pieces on the board changes, so moves without a capture
    /// do not rebuild the lists.
    /// </summary>
    public IObservable<CapturedInfo> allCapturedPieces => boardViewModel
        .Select(currentViewModel => currentViewModel.GetDisplayedPiecePlacement())
        .Switch()
        .DistinctUntilChanged(displayedPiecePlacement => displayedPiecePlacement.GetPiecesOnBoard().Count)
        .Select(displayedPiecePlacement => CapturedInfo.From(displayedPiecePlacement.GetAllPieces(),
            displayedPiecePlacement.GetPiecesOnBoard(), playerColor));

    /// <summary>
    /// The dictionary must hold entries for both colors and both phases, or the lookup throws. The
    /// tuple is ordered from the viewer's side: the player's reaction and action, then the
    /// opponent's.
    /// </summary>
    public IObservable<Tuple<MoveInfo, MoveInfo, MoveInfo, MoveInfo>> lastMoveInfo =>
        boardViewModel
            .Select(currentViewModel => currentViewModel.LastMovesInfo())
            .Switch()
            .Select(movesDict =>
            {
                var playersReaction = movesDict[new TurnInfo(playerColor, TurnPhase.Reaction)];
                var playersAction = movesDict[new TurnInfo(playerColor, TurnPhase.Action)];
                var opponentsReaction =
                    movesDict[new TurnInfo(playerColor.Opposite(), TurnPhase.Reaction)];
                var opponentsAction = movesDict[new TurnInfo(playerColor.Opposite(), TurnPhase.Action)];
                return new Tuple<MoveInfo, MoveInfo, MoveInfo, MoveInfo>(
                    playersReaction,
                    playersAction,
                    opponentsReaction,
                    opponentsAction);
            });


    /// <summary>
    /// Switches to the clock of the newest board view model.
    /// </summary>
    public IObservable<Tuple<TimeSpan, TimeSpan>> clockTime =>
        boardViewModel
            .Select(currentBoardViewModel => currentBoardViewModel.clockTime)
            .Switch();

    /// <summary>
    /// Only local clocks are paused when the view leaves the front; ViewDidBecomeFront restarts
    /// them.
    /// </summary>
    public void ViewWillResignFront()
    {
        if (!currentGame.online) currentGame.gameController.clock.Pause();
    }

    public void ViewDidBecomeFront()
    {
        StartClockForLocalGameIfNeeded();
    }


    public void MenuTapped()
    {
        OpenPopupMenu();
    }

    public void FirstMoveTapped()
    {
        currentGame.boardViewModel.DisplayFirstMove();
    }

    public void PreviousMoveTapped()
    {
        currentGame.boardViewModel.DisplayPreviousMove();
    }

    public void NextMoveTapped()
    {
        currentGame.boardViewModel.DisplayNextMove();
    }

    public void LastMoveTapped()
    {
        currentGame.boardViewModel.DisplayLastMove();
    }

    public void SelectedPromotePiece(PieceType pieceType)
    {
        currentGame.boardViewModel.SelectedPromotePiece(pieceType);
    }

    /// <summary>
    /// Start and end come from the move index currently displayed, and the sender keeps start no
    /// greater than end. Send exports the full progress and current result, trimmed to those
    /// bounds.
    /// </summary>
    public void SelectedMailButton(MailOptions mailOptions)
    {
        switch (mailOptions)
        {
            case MailOptions.SetStart:
                mailSender.StartsWith = currentGame.boardViewModel.GetDisplayedMoveIndex();
                break;
            case MailOptions.SetEnd:
                mailSender.EndsWith = currentGame.boardViewModel.GetDisplayedMoveIndex();
                break;
            case MailOptions.Send:
                mailSender.ExportCurrentGame(currentGame.boardViewModel.GetGameProgress(),
                        currentGame.boardViewModel.GetResult());
                break;
        }
    }

    private void CreateNewLocalGameWhenResetIsTapped()
    {
        // The old entry must be deleted before game.Value is replaced, because currentGame then
        // refers to the new game, which is the one added and whose clock starts if it is local.
        resetTapped.Subscribe(_ =>
            {
                gameRepository.DeleteLocalGameFromActiveMatches(currentGame.info.gameId);
                game.Value = newLocalGameFactory(currentGame.info.userColor, currentGame.matchSettings);
                gameRepository.AddLocalGameToActiveMatches(currentGame);
                StartClockForLocalGameIfNeeded();
            })
            .AddTo(disposables);
    }

    /// <summary>
    /// An open game shows the regular menu; a finished one shows the end menu with the result and
    /// its reason.
    /// </summary>
    private void OpenPopupMenu()
    {
        if (currentGame.boardViewModel.GetResult() == GameResult.Open)
        {
            popupMenu.OnNext(Unit.Default);
        }
        else
        {
            popupEndMenu.OnNext(currentGame.boardViewModel.GetGameProgress().resultWithReason);
        }
    }

    /// <summary>
    /// Autosave for local games: a new board view model or any board state change restarts a timer
    /// that saves right away and then every 2 seconds. Switch drops the previous timer, and each
    /// timer stops once the game reports a result other than Open.
    /// </summary>
    private void SaveCurrentGameWhenBoardStateChanges()
    {
        var boardViewModelChanges = boardViewModel
            .Select(_ => Unit.Default);
        var boardStateChanges = boardViewModel
            .Select(currentViewModel => currentViewModel.GetBoardStateChangedObservable())
            .Switch();

        Observable.Merge(boardViewModelChanges, boardStateChanges)
            .Where(_ => !currentGame.online)
            .Select(_ =>
            {
                var byInterval = Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(2f)).AsUnitObservable();
                var stopAtGameEnd = currentGame.gameController.gameResultUpdated
                    .Where(resultWithReason => resultWithReason.result != GameResult.Open);
                return byInterval
                    .StartWith(Unit.Default)
                    .TakeUntil(stopAtGameEnd);
            })
            .Switch()
            .Subscribe(_ => { SaveCurrentGame(); })
            .AddTo(disposables);
        
    }

    /// <summary>
    /// Each distinct final result, 0.35 seconds after it arrives, removes the game from active
    /// games (online through the communicator, local through the repository), then opens the end
    /// menu and may show an ad.
    /// </summary>
    private void ListenGameEnd()
    {
        boardViewModel.Select(currentViewModel => currentViewModel.GameResultObservable())
            .Switch()
            .DistinctUntilChanged()
            .Where(resultWithReason => resultWithReason.result != GameResult.Open)
            .Delay(TimeSpan.FromSeconds(0.35f))
            .Subscribe(_ =>
                {
                    if(currentGame.online)
                    {
                        currentGame.multiplayerCommunicator.DeleteCompletedActiveGame();
                    }
                    else
                    {
                        gameRepository.DeleteLocalGameFromActiveMatches(currentGame.info.gameId);
                    }
                    
                    OpenPopupMenu();
                    adDisplayer.DisplayAdIfNeeded(AdLocation.AfterGameCompleted);
                })
            .AddTo(disposables);
    }

    /// <summary>
    /// Serializes the whole progress as formatted PGN together with id, color, match settings and
    /// clock times, and hands it to the local store.
    /// </summary>
    private void SaveCurrentGame()
    {
        var gameProgress = currentGame.boardViewModel.GetGameProgress();
        PGNGame pgnGame = gameProgress.BuildPGN();
        var saveData = gameFormatter.FormatGame(pgnGame);
        var localGameState = new LocalGameState(currentGame.info.gameId, playerColor, currentGame.matchSettings.timerSetting,
            currentGame.matchSettings.coloringSetting, saveData, gameProgress.clockTimes);
        localGameStore.SaveGame(localGameState);
    }

    /// <summary>
    /// Forwards the tap to the communicator of whichever game is current at tap time.
    /// </summary>
    private void ResignWhenTapped()
    {
        resignTapped.Subscribe(_ => { game.Value.multiplayerCommunicator.resignationRequested.OnNext(Unit.Default); })
            .AddTo(disposables);
    }

    /// <summary>
    /// A local abort just drops the game from active matches. An online abort acts only for a
    /// correspondence game with no opponent yet, deleting the unmatched game; other online aborts
    /// do nothing here.
    /// </summary>
    private void AbortWhenTapped()
    {
        var abortLocalGame = abortTapped.Where(_ => !currentGame.online);
        var abortOnlineGame = abortTapped.Where(_ =>
            currentGame.online);

        abortLocalGame.Subscribe(_ => { gameRepository.DeleteLocalGameFromActiveMatches(currentGame.info.gameId); })
            .AddTo(disposables);

        abortOnlineGame
            .Where(_ => currentGame.info.opponentId.Value == null &&
                        currentGame.matchSettings.timerSetting.clockType == ClockType.Correspondence)
            .Subscribe(_ => { currentGame.multiplayerCommunicator.DeleteUnmatchedActiveGame(); }).AddTo(disposables);
    }

    private void SendDrawOfferWhenTapped()
    {
        drawTapped.Subscribe(_ => { currentGame.multiplayerCommunicator.drawRequested.OnNext(Unit.Default); })
            .AddTo(disposables);
    }

    /// <summary>
    /// Follows the active-player stream of the current game. In correspondence games, a change that
    /// leaves it not the player's turn is counted as a move made by the player, and an ad may show.
    /// </summary>
    private void DisplayAdInCorrespondenceGameWhenPlayerMakesAMove()
    {
        game.Select(currentGame => currentGame.gameController.activePlayerChanged)
            .Switch()
            .Where(_ => currentGame.matchSettings.timerSetting.clockType == ClockType.Correspondence &&
                        !currentGame.gameController.IsPlayersTurn())
            .Subscribe(_ =>
                {
                    timingsController.RegisterCorrespondenceMoveMade();
                    adDisplayer.DisplayAdIfNeeded(AdLocation.AfterMoveInCorrespondenceMatch);
                })
            .AddTo(disposables);
    }

    private void StartClockForLocalGameIfNeeded()
    {
        if (currentGame.online) return;
        currentGame.gameController.StartTickingForPlayerOnTurn();
    }
}

/*
 * Keeps a local board in step with a server for one online game, identified by gameInfo.gameId.
 * The constructor sets up reactive subscriptions. Moves the player makes are formatted and sent to
 * the server, and server game-state changes replay the opponent's moves on the board. Draw,
 * resignation and timeout events are merged into a single ending result. The user's stored active
 * game, read fresh through currentGameState, is the shared state: filters read it when an event
 * arrives, and draw changes are written back to it. Every ending goes through
 * CompleteGameWithResult.
 */
using System;
using System.Collections.Generic;
using GameModel;
using UniRx;

public class MultiplayerCommunicator {
    /// <summary>
    /// Every subscription this class makes is added here, so disposing it stops all of them.
    /// </summary>
    public readonly UniRx.CompositeDisposable disposables = new UniRx.CompositeDisposable();
    private readonly GameController gameController;
    private readonly ClockTimesCalculator clockTimesCalculator;
    private readonly UserStateController userStateController;
    private readonly Rules rules;
    private readonly GameInfo gameInfo;
    private readonly GameModel.GameFormatter gameFormatter;
    private readonly GameModel.GameParser gameParser;
    private readonly ServerAccessPoint serverAccessPoint;
    private readonly ServerState serverState;
    private readonly GameRepository gameRepository;

    /// <summary>
    /// The UI pushes into these subjects. drawRequested is read by two pipelines: it sends a new
    /// request when none is pending, and it accepts when the opponent's request is pending.
    /// </summary>
    public readonly UniRx.Subject<UniRx.Unit> resignationRequested = new UniRx.Subject<UniRx.Unit>();
    public readonly UniRx.Subject<UniRx.Unit> drawRequested = new UniRx.Subject<UniRx.Unit>();

    public MultiplayerCommunicator(
        GameController gameController,
        ClockTimesCalculator clockTimesCalculator,
        UserStateController userStateController,
        Rules rules,
        GameInfo gameInfo,
        GameModel.GameFormatter gameFormatter,
        GameModel.GameParser gameParser,
        ServerAccessPoint serverAccessPoint,
        ServerState serverState,
        GameRepository gameRepository
    ) {
        this.gameController = gameController;
        this.clockTimesCalculator = clockTimesCalculator;
        this.userStateController = userStateController;
        this.rules = rules;
        this.gameInfo = gameInfo;
        this.gameFormatter = gameFormatter;
        this.gameParser = gameParser;
        this.serverAccessPoint = serverAccessPoint;
        this.serverState = serverState;
        this.gameRepository = gameRepository;
        
        // CheckIfGameEnded fires at once through StartWith, so a game the server already shows as
        // won completes during construction.
        CheckIfGameEnded();
        StartReceivingOpponentMoves();
        StartSendingPlayerMoves();
        StartUpdatingDrawState();
        UpdateGameStateWhenOtherPlayerJoinsTheGame();
        SetResultWhenTimeExpiresOrGameIsResignedOrDrawn();
    }

    /// <summary>
    /// The game is deleted locally only after the server's reply arrives.
    /// </summary>
    public void DeleteCompletedActiveGame() {
        serverAccessPoint.SendCompleteActiveMatchRequest(gameInfo.gameId).
            Subscribe(_ => {DeleteGame();}).
            AddTo(disposables);
    }

    public void DeleteUnmatchedActiveGame() {
        serverAccessPoint.SendDeleteGameRequest(gameInfo.gameId).
            Subscribe(_ => {DeleteGame();}).
            AddTo(disposables);
    }

    private void CheckIfGameEnded() {
        // The Where requires a winner on the server and a still-open board result, so a game
        // already finished on the board is not completed again here.
        user.userStateChanged.
            StartWith(UniRx.Unit.Default).
            Where(_ => currentGameState.winner != null && gameController.GetProgress().resultWithReason.result == GameModel.GameResult.Open).
            Subscribe(_ => {
                var result = GameResultForWinner(currentGameState.winner);
                CompleteGameWithResult(new GameModel.GameResultWithReason(result, currentGameState.endGameType));
            }).
            AddTo(disposables);
    }

    private User user => userStateController.user;

    /// <summary>
    /// Read from the user on every access, so each filter sees the latest stored state.
    /// </summary>
    private GameState currentGameState => user.ActiveGameWithId(gameInfo.gameId);

    /// <summary>
    /// Only board changes whose last move belongs to the user's colour pass. Replayed opponent
    /// moves, whose last move is the opponent's, are therefore not sent back.
    /// </summary>
    private IObservable<UniRx.Unit> playerHasMadeAMove => gameController.GetBoardStateChangedObservable().
        Where(_ => WasLastMoveOnBoardMadeByPlayer());

    private IObservable<DrawResponseData> receivedDrawResponseForThisGame => serverAccessPoint.drawResponse.
        Where(response => response.gameUUID == gameInfo.gameId);

    private void SetResultWhenTimeExpiresOrGameIsResignedOrDrawn() {
        var resultWhenTimeExpires = ResultWhenTimeExpires();
        var resultWhenGameIsResigned = ResultWhenGameIsResigned();
        var resultWhenGameIsDrawn = ResultWhenGameIsDrawn();
        
        // Take(1) lets only the first ending through; any later timeout, resignation or draw is
        // ignored.
        IObservable<GameModel.GameResultWithReason> gameEndingResult = UniRx.Observable.Merge(
            resultWhenTimeExpires,
            resultWhenGameIsResigned,
            resultWhenGameIsDrawn
        ).Take(1);
        gameEndingResult.
            Subscribe(resultWithReason => {
                CompleteGameWithResult(resultWithReason);
            }).
            AddTo(disposables);
    }
    
    private void StartSendingPlayerMoves() {
        // SelectMany starts a request for each move and handles each reply as it arrives.
        playerHasMadeAMove.
            SelectMany(_ => SendPlayerMove()).
            Subscribe().
            AddTo(disposables);
    }

    private IObservable<MakeMoveRequestReceivedFeedbackData> SendPlayerMove() {
        GameProgress progress = gameController.GetProgress();
        GameModel.PGNGame game = progress.BuildPGN();
        string gameText = gameFormatter.FormatGame(game);
        var gameResultOnBoard = rules.Result(gameController.boardState);
        GameModel.BoardState boardState = gameController.boardState;
        // This is the id of the side on turn after the move, mapped through the user's colour.
        string currentPlayerId = boardState.CurrentPlayer == gameInfo.userColor ? user.id : gameInfo.opponentId.Value;
        string winner = WinningPlayerId(gameResultOnBoard);
        // The end type is null while no one has won and Normal otherwise. For example, a White
        // result with the user playing White gives winner user.id and Normal.
        GameModel.EndGameType? endGameType = winner == null ? (GameModel.EndGameType?)null : GameModel.EndGameType.Normal;
        GameState newGameState = currentGameState.StateAfterUpdating(gameText, currentPlayerId, winner, endGameType);

        return serverAccessPoint.
            SendMakeMoveRequest(newGameState).
            Do(serverFeedback => {
                // The server's timestamp is applied before the state is stored, and SyncTime reads
                // it.
                GameState gameState = newGameState.StateAfterUpdating(serverFeedback.timestamp);
                user.UpdateActiveGameWithState(gameState);
                SyncTime(gameState);
                // With no winner, the clock restarts for the side on turn; otherwise the game ends
                // with the result the rules give for the board.
                if (winner == null) {
                    gameController.StartTickingForPlayerOnTurn();
                } else {
                    CompleteGameWithResult(
                        new GameModel.GameResultWithReason(gameResultOnBoard, endGameType)
                    );
                }
            });
    }

    private void StartReceivingOpponentMoves() {
        // Only changes to this game pass, and only when the server holds more moves than the board
        // and its last move is the opponent's. This skips echoes of the player's own moves.
        user.gameStateChanged.
            Where(gameId => gameId == gameInfo.gameId).
            Where(_ => !AreMovesOnBoardUpToDate() && WasLastMoveMadeByOpponent(currentGameState)).
            Subscribe(_ => {
                GameState gameState = currentGameState;
                GameModel.PGNGame pgnGame = gameParser.ParseGame(gameState.boardState);
                List<GameModel.MoveTextEntry> movesReceived = pgnGame.singleMoveTextEntries;
                PlayReceivedMoves(movesReceived);
                SyncTime(gameState);
                // The result is taken from the parsed server game, not from the local board.
                if (gameState.winner != null) {
                    CompleteGameWithResult(
                        new GameModel.GameResultWithReason(pgnGame.result, gameState.endGameType)    
                    );
                } else {
                    gameController.StartTickingForPlayerOnTurn();
                }
            }).
            AddTo(disposables);
    }

    private void PlayReceivedMoves(List<GameModel.MoveTextEntry> movesReceived) {
        int playedMovesCount = gameController.GetMoves().Count;
        // For example, with 5 moves on the board and 7 received, GetRange(5, 2) plays only the
        // last two. Fewer or equal received moves play nothing.
        int numNewMoves = movesReceived.Count - playedMovesCount;
        if (numNewMoves <= 0) return;
        List<GameModel.MoveTextEntry> newMoves = movesReceived.GetRange(playedMovesCount, numNewMoves);
        gameController.PlayPGNMoves(newMoves, addEmptyMoveWhenNeeded: true);
    }

    private void SyncTime(GameState gameState) {
        // Remaining time is derived from the game's creation time, the stored times, the server's
        // current time and the board setup.
        ClockTimesPair remainingTime = clockTimesCalculator.RemainingTime(gameController.clock, gameState.timeCreated, gameState.times, serverState.currentTime, gameController.boardSetup);
        gameController.SyncClock(remainingTime);
    }
    
    private bool WasLastMoveOnBoardMadeByPlayer() {
        GameModel.PGNGame game = gameController.GetProgress().BuildPGN();
        return WasLastMoveMadeByPlayerWithColor(game, gameInfo.userColor);
    }

    private bool WasLastMoveMadeByOpponent(GameState gameState) {
        GameModel.PGNGame pgnGame = gameParser.ParseGame(gameState.boardState);
        return WasLastMoveMadeByPlayerWithColor(pgnGame, gameInfo.userColor.Opposite());
    }

    private bool WasLastMoveMadeByPlayerWithColor(GameModel.PGNGame pgnGame, GameModel.PlayerColor playerColor) {
        int numMoves = pgnGame.singleMoveTextEntries.Count;
        // An empty game has no last move, so both the sending and receiving filters reject it.
        if (numMoves == 0) return false;
        // The last move's index is count minus one; with 3 moves, index 2 is checked against the
        // setup's starting player and turn phase.
        return rules.TurnInfoForMove(moveIndex: numMoves - 1, pgnGame.boardSetup.CurrentPlayer, pgnGame.boardSetup.turnPhase).currentPlayer == playerColor;
    }

    private bool AreMovesOnBoardUpToDate() {
        int movesOnBoard = gameController.GetMoves().Count;
        List<GameModel.MoveTextEntry> movesReceived = gameParser.ParseGame(currentGameState.boardState).singleMoveTextEntries;
        int newMovesReceived = movesReceived.Count - movesOnBoard;
        // True when the server has no more moves than the board.
        return newMovesReceived <= 0;
    }

    private GameModel.GameResult GameResultForWinner(string winner) {
        // Winner strings map to results: null is open, the draw constant is a draw, the user's id
        // is a win for the user's colour, and any other id is a loss for it.
        if (winner == null) return GameModel.GameResult.Open;
        if (winner == GameResultConstants.draw) return GameModel.GameResult.Draw;
        if (winner == user.id) return GameModel.GameResultConverter.FromWinningPlayer(gameInfo.userColor);
        return GameModel.GameResultConverter.FromLosingPlayer(gameInfo.userColor);
    }

    /// <summary>
    /// This is the reverse of GameResultForWinner; an open or other result gives null.
    /// </summary>
    private string WinningPlayerId(GameModel.GameResult result) {
        switch (result) {
            case GameModel.GameResult.Draw:
                return GameResultConstants.draw;
            case GameModel.GameResult.Black:
                return PlayerIdForColor(GameModel.PlayerColor.Black);
            case GameModel.GameResult.White:
                return PlayerIdForColor(GameModel.PlayerColor.White);
            default:
                return null;
        }
    }

    private string PlayerIdForColor(GameModel.PlayerColor color) {
        return color == gameInfo.userColor ? user.id : gameInfo.opponentId.Value;
    }
    
    private IObservable<GameModel.GameResultWithReason> ResultWhenTimeExpires() {
        // Share gives the timeout request and WithLatestFrom a single subscription. WithLatestFrom
        // recovers the expired colour after the server's boolean reply.
        var playerWithExpiredTime = gameController.playerWithExpiredTime.Share();
        return playerWithExpiredTime.
            Select(colorOfPlayerWithExpiredTime => PlayerIdForColor(colorOfPlayerWithExpiredTime)).
            SelectMany(playerIdWithExpiredTime => serverAccessPoint.SendTimeoutRequest(gameInfo.gameId, playerIdWithExpiredTime)).
            Where(hasPlayerTimedOut => hasPlayerTimedOut).
            WithLatestFrom(playerWithExpiredTime, (_, colorOfPlayerWithExpiredTime) => colorOfPlayerWithExpiredTime).
            Select(GameModel.GameResultConverter.FromLosingPlayer).
            Select(gameResult => new GameModel.GameResultWithReason(gameResult, GameModel.EndGameType.TimeOut));
    }

    private IObservable<GameModel.GameResultWithReason> ResultWhenGameIsResigned() {
        // Once the server confirms the user's resignation, the user's colour loses. The result is
        // delayed by 0.35 seconds.
        IObservable<GameModel.GameResultWithReason> resultWhenUserResigns = resignationRequested.
            SelectMany(_ => serverAccessPoint.SendResignRequest(gameInfo.gameId)).
            Select(_ => GameModel.GameResultConverter.FromLosingPlayer(gameInfo.userColor)).
            Select(gameResult => new GameModel.GameResultWithReason(gameResult, GameModel.EndGameType.Resign)).
            Delay(TimeSpan.FromSeconds(0.35));
        
        // Only the first resignation response for this game counts, and the user wins.
        IObservable<GameModel.GameResultWithReason> resultWhenOpponentResigns = serverAccessPoint.resignResponse.
            Where(response => response.gameUUID == gameInfo.gameId).
            Take(1).
            Select(_ => GameModel.GameResultConverter.FromWinningPlayer(gameInfo.userColor)).
            Select(gameResult => new GameModel.GameResultWithReason(gameResult, GameModel.EndGameType.Resign));

        return UniRx.Observable.Merge(
            resultWhenUserResigns,
            resultWhenOpponentResigns
        );
    }

    private IObservable<GameModel.GameResultWithReason> ResultWhenGameIsDrawn() {
        // A press counts as acceptance only when the pending request is the opponent's; it sends
        // true to the server.
        IObservable<UniRx.Unit> drawWhenUserAccepts = drawRequested.
            Where(_ => gameInfo.opponentId.Value != null && currentGameState.drawRequest == gameInfo.opponentId.Value).
            SelectMany(_ => serverAccessPoint.SendDrawRequest(gameInfo.gameId, true));

        // The opponent accepted when the response is true while the user's own request is pending.
        IObservable<DrawResponseData> drawWhenRequestIsMadeAndOpponentAccepts = receivedDrawResponseForThisGame.
            Where(response => response.draw && currentGameState.drawRequest == user.id);

        return UniRx.Observable.Merge(
            drawWhenUserAccepts.AsUnitObservable(),
            drawWhenRequestIsMadeAndOpponentAccepts.AsUnitObservable()
        )
        .Do(_ => { UpdateDrawState(null); })
        .Delay(TimeSpan.FromSeconds(0.35))
        .Take(1)
        .Select(_ => new GameModel.GameResultWithReason(GameModel.GameResult.Draw, GameModel.EndGameType.DrawRequest));
    }

    private void StartUpdatingDrawState() {
        // This sends a new request only when none is pending. If the user's own request is
        // pending, neither this nor the acceptance pipeline reacts.
        IObservable<UniRx.Unit> sendDrawRequestWhenUserRequestsIt = drawRequested.
            Where(_ => currentGameState.drawRequest == null).
            SelectMany(_ => serverAccessPoint.SendDrawRequest(gameInfo.gameId, true));
        
        // Moving while the opponent's request is pending sends a rejection (false).
        IObservable<UniRx.Unit> sendDrawRejectionWhenUserPlaysAnotherMove = playerHasMadeAMove.
            Where(_ => gameInfo.opponentId.Value != null && currentGameState.drawRequest == gameInfo.opponentId.Value).
            SelectMany(_ => serverAccessPoint.SendDrawRequest(gameInfo.gameId, false));

        // A true response with nothing pending means the opponent is asking for a draw.
        IObservable<DrawResponseData> opponentRequestsDraw = receivedDrawResponseForThisGame.
            Where(response => response.draw && currentGameState.drawRequest == null);

        // A false response while the user's request is pending means it was rejected.
        IObservable<DrawResponseData> userHasRequestedDrawAndOpponentRejectsIt = receivedDrawResponseForThisGame.
            Where(response => !response.draw && currentGameState.drawRequest == user.id);

        // Each case maps to the new pending-request value: the user's id, null, the opponent's id,
        // or null.
        IObservable<string> combinedResults = UniRx.Observable.Merge(
            sendDrawRequestWhenUserRequestsIt.Select(_ => user.id),
            sendDrawRejectionWhenUserPlaysAnotherMove.Select(_ => null as string),
            opponentRequestsDraw.Select(_ => gameInfo.opponentId.Value),
            userHasRequestedDrawAndOpponentRejectsIt.Select(_ => null as string)
        );

        combinedResults.
            Subscribe(id => {
                UpdateDrawState(id);
            }).
            AddTo(disposables);
    }

    private void UpdateGameStateWhenOtherPlayerJoinsTheGame() {
        // Already matched games skip this, so the subscription exists only while waiting for an
        // opponent.
        if (gameInfo.opponentId.Value != null) return;
        serverAccessPoint.otherPlayerJoinedGameResponse.
            Select(response => response.gameState).
            Where(gameState => gameState.uuid == gameInfo.gameId).
            Subscribe(gameState => {
                // The server state is stored first, because UpdateOpponentId reads it back through
                // currentGameState.
                user.UpdateActiveGameWithState(gameState);
                gameInfo.UpdateOpponentId(currentGameState, user.id);
            }).
            AddTo(disposables);
    }

    private void UpdateDrawState(string drawRequestedBy) {
        // The callers pass null to clear the pending request, or a player id to record who asked.
        GameState updatedState = currentGameState.StateAfterUpdating(drawRequestedBy);
        user.UpdateActiveGameWithState(updatedState);
    }

    private void CompleteGameWithResult(GameModel.GameResultWithReason gameResultWithReason) {
        // The board result is set first, then the user state controller updates the rating and
        // removes completed games.
        gameController.SetResult(gameResultWithReason);
        userStateController.UpdateRatingAndDeleteCompletedActiveGames();
    }

    /// <summary>
    /// The game is removed both from the user's state and from the repository's active matches.
    /// </summary>
    private void DeleteGame() {
        userStateController.DeleteGameWithId(gameInfo.gameId);
        gameRepository.DeleteOnlineGameFromActiveMatches(gameInfo.gameId);
    }
}

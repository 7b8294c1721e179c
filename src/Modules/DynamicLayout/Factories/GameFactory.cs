/*
 * Builds playable Game objects for local, online, tutorial and challenge play by parsing PGN-style
 * text into a board setup and move list, then adding a Clock, a GameController and a
 * BoardViewModel. The constructor builds one Rules, BoardColoringGenerator and
 * ClockTimesCalculator, and every game this factory creates reuses them. A new local game takes a
 * round trip: a generated setup is formatted to text and then parsed again in CreateLocalGame, so
 * fresh and restored local games go through the same path. Only online games get clock times
 * corrected against server time and a MultiplayerCommunicator; local games get null instead.
 */
using System;
using GameModel;
using BravaNex.DotNET;

public class GameFactory {
  private readonly UserStateController userStateController;
  private readonly ServerAccessPoint serverAccessPoint;
  private readonly SettingsStore settingsStore;
  private readonly ServerState serverState;
  private readonly BoardSetupGenerator boardSetupGenerator;
  private readonly GameModel.GameFormatter gameFormatter;
  private readonly GameParser gameParser;
  private readonly ClockTimesCalculator clockTimesCalculator;

  /// <summary>
  /// This single instance is handed to the clock calculator, every controller, every view model and
  /// every communicator, so all games apply the same rules object.
  /// </summary>
  private readonly Rules rules; 

  public GameFactory(UserStateController userStateController, ServerAccessPoint serverAccessPoint, ServerState serverState, SettingsStore settingsStore, GameModel.GameFormatter gameFormatter) {
    this.userStateController = userStateController;
    this.serverAccessPoint = serverAccessPoint;
    this.serverState = serverState;
    this.settingsStore = settingsStore;
    this.gameFormatter = gameFormatter;
    // One Random feeds the coloring generator, and both the parser and the setup generator share
    // that generator.
    var random = new System.Random();
    var parser = new GameModel.BoardColoringParser();
    var boardColoringGenerator = new BoardColoringGenerator(random, parser);
    var fenParser = new FENParser();
    this.rules = new Rules();
    this.gameParser = new GameParser(boardColoringGenerator);
    this.clockTimesCalculator = new ClockTimesCalculator(rules);
    this.boardSetupGenerator = new BoardSetupGenerator(fenParser, boardColoringGenerator);
  }

  public string CreateNewGamePGN(ColoringSetting coloringSetting) {
    var boardState = boardSetupGenerator.GenerateSetupForSettings(coloringSetting);
    return gameFormatter.FormatGameWithState(boardState);
  }

  public Game CreateNewLocalGame(PlayerColor playerColor, MatchSettings matchSettings) {
    var gameSetup = boardSetupGenerator.GenerateSetupForSettings(matchSettings.coloringSetting);
    // The setup is stored as formatted text, so CreateLocalGame must parse it back before the game
    // can be used.
    var gameSetupStateString = gameFormatter.FormatGameWithState(gameSetup);
    // A fresh Guid becomes the game id, and clockTimes is null, so CreateLocalGame keeps the
    // clock's starting times.
    var newGameState = new LocalGameState(System.Guid.NewGuid().ToString(),
                                          playerColor,
                                          matchSettings.timerSetting,
                                          matchSettings.coloringSetting,
                                          gameSetupStateString,
                                          null);
    return CreateLocalGame(newGameState);
  }

  public Game CreateLocalGame(LocalGameState gameState) {
    GameInfo gameInfo = GameInfo.Local(gameState.id, gameState.playerColor);
    var matchSettings = new MatchSettings(gameState.timerSetting, gameState.coloringSetting);

    var pgnGame = gameParser.ParseGame(gameState.pgn);
    // The timer's time is read as minutes and its increment as seconds; for example, time 5 and
    // increment 5 give each side 5:00 with a 5 second increment. The clock starts on the side to
    // move in the parsed setup.
    var clock = new Clock(gameState.timerSetting.clockType, pgnGame.boardSetup.CurrentPlayer, TimeSpan.FromMinutes(gameState.timerSetting.time), TimeSpan.FromSeconds(gameState.timerSetting.increment));
    // Saved times are in seconds and replace the starting times only when present, which resumes a
    // stored game's clocks.
    if (gameState.clockTimes != null) {
      clock.SetTimes(TimeSpan.FromSeconds(gameState.clockTimes.white),
                     TimeSpan.FromSeconds(gameState.clockTimes.black));
    }

    // No end-game type is passed for local games, so only the result parsed from the PGN goes into
    // the controller.
    var gameController = CreateGameController(pgnGame, gameInfo.userColor, clock, endGameType: null);
    // False marks the board view model as offline.
    var boardViewModel = CreateBoardViewModelFromPGN(gameController, false);
    return new Game(gameInfo,
                    matchSettings,
                    gameController,
                    boardViewModel,
                    null);
  }

  public Game CreateOnlineGame(GameState gameState, GameRepository gameRepository) {
    var matchSettings = MatchSettings.FromGameState(gameState);
    var gameInfo = GameInfo.Online(gameState, userStateController.user.id);
    var pgnGame = gameParser.ParseGame(gameState.boardState);
    var gameClock = new Clock(matchSettings.timerSetting.clockType,
                                       pgnGame.boardSetup.CurrentPlayer,
                                       TimeSpan.FromMinutes(matchSettings.timerSetting.time),
                                       TimeSpan.FromSeconds(matchSettings.timerSetting.increment));

    // Elapsed play is worked out from the game's creation time, the recorded times and the
    // server's current time, so the clock matches the shared game and not the full starting
    // allowance.
    ClockTimesPair remainingTime = clockTimesCalculator.RemainingTime(gameClock,
                                                         gameState.timeCreated,
                                                         gameState.times,
                                                         serverState.currentTime,
                                                         pgnGame.boardSetup);
    gameClock.SetTimes(TimeSpan.FromSeconds(remainingTime.white),
                       TimeSpan.FromSeconds(remainingTime.black));
    // Online games pass the server's end-game type, so a finished game keeps its reason for
    // ending.
    var gameController = CreateGameController(pgnGame, gameInfo.userColor, gameClock, gameState.endGameType);
    var boardViewModel = CreateBoardViewModelFromPGN(gameController, true);
    // The communicator gets the same controller, calculator and rules as the board, so server
    // updates and local moves act on one game.
    var multiplayerCommunicator = new MultiplayerCommunicator(gameController,
                                                              clockTimesCalculator,
                                                              userStateController, 
                                                              rules, 
                                                              gameInfo, 
                                                              gameFormatter,
                                                              gameParser,
                                                              serverAccessPoint,
                                                              serverState,
                                                              gameRepository);

    return new Game(gameInfo,
                    matchSettings,
                    gameController,
                    boardViewModel,
                    multiplayerCommunicator);
  }

  public Game CreateTutorialGame() {
    // Both sides get 5 minutes, that is 300 seconds, which overrides the clock's starting times in
    // CreateLocalGame.
    var clockTimes = new ClockTimesPair(TimeSpan.FromMinutes(5).TotalSeconds, TimeSpan.FromMinutes(5).TotalSeconds);
    // The fixed id and hard-coded PGN mean every tutorial game starts from the same coloring and
    // the same recorded moves, including the skipped turns.
    var gameState = new LocalGameState(
      id: "tutorial_game_id",
      playerColor: PlayerColor.Black,
      timerSetting: TimerSetting.t_fisher_5_5,
      coloringSetting: ColoringSetting.Pattern,
      pgn: "[Color \"YBBGOYYO/PRBRRGGP/OOPPGGPB/YRRBOYYR/POOGPRPO/BBYYRGBY/GORBRGRO/BPGYYPGB\"][Result \"1-0\"]\n\n d4 Nf6 c6 e4 f3 e6 Bb4 e5 Kf2 skipped Nd5 a3 skipped 1-0",
      clockTimes: clockTimes
    );
    return CreateLocalGame(gameState);
  }

  public MMTuple<Game, System.Collections.Generic.List<MoveTextEntry>> CreateChallengeGameAndPGNMoves(string challengePGN, PlayerColor playerColor) {
    // The move entries are read before moveTextList is cleared. The formatted PGN therefore holds
    // only the setup, and the moves go back to the caller separately.
    var pgnGame = gameParser.ParseGame(challengePGN);
    var pgnMovesList = pgnGame.singleMoveTextEntries;
    pgnGame.moveTextList.Clear();

    var clockTimes = new ClockTimesPair(TimeSpan.FromMinutes(5).TotalSeconds, TimeSpan.FromMinutes(5).TotalSeconds);
    // The challenge's event name becomes the game id. The 300 second clock times replace the
    // starting times of the correspondence timer.
    var newGameState = new LocalGameState(pgnGame.eventName,
                                          playerColor,
                                          TimerSetting.t_correspondence_24h,
                                          ColoringSetting.Pattern,
                                          gameFormatter.FormatGame(pgnGame),
                                          clockTimes);
    return new MMTuple<Game, System.Collections.Generic.List<MoveTextEntry>>(CreateLocalGame(newGameState), pgnMovesList);
  }

  private BoardViewModel CreateBoardViewModelFromPGN(GameController gameController, bool onlineGame) {
    var moveFormatter = new MoveFormatter();
    // Each view model gets its own move generator built from the shared rules.
    var moveGenerator = new MoveGenerator(rules, MoveGenerator.DefaultInitialState);
    return new BoardViewModel(gameController, moveGenerator, moveFormatter, settingsStore, onlineGame, rules);
  }

  private GameController CreateGameController(PGNGame pgnGame, PlayerColor userColor, Clock clock, GameModel.EndGameType? endGameType) {
    // A new id provider per controller means move ids restart for each game.
    var orderedIdProvider = new AutoIncrementIdProvider();
    return new GameController(orderedIdProvider, rules, clockTimesCalculator, pgnGame.boardSetup, pgnGame.moveTextList, new GameResultWithReason(pgnGame.result, endGameType), userColor, clock);
  }
}

/*
 * Builds the app's whole object graph once in the constructor, then drives a stack of screens on
 * ui.navigationController. Each Create method builds a screen and its view model and subscribes to
 * the view model's event streams, so taps push, pop or pop-to-root screens. Stores are loaded from
 * disk before the controllers that take them are built, and controller subscriptions are gathered
 * into one CompositeDisposable. A shared subject, backPressedWhileOnSpinner, lets the back key and
 * application focus or quit events cancel a spinner popup on top of the stack. The constructor
 * must run before DisplayInitialScreen, which sets the first stack.
 */
using UniRx;
using UniRx.Diagnostics;
using BravaNex.UIKit;
using BravaNex.DotNET;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using GameModel;
using System.Collections.Generic;
using Screen = BravaNex.UIKit.Screen;

/// <summary>
/// Holds every service for the app's lifetime; disposing the public disposables field ends the
/// controller subscriptions and the input handlers registered here.
/// </summary>
class NavigationService
{
    /// <summary>
    /// One Random instance is passed to both the challenge progress store and the custom game view
    /// model, so both draw from the same sequence.
    /// </summary>
    private readonly System.Random random = new System.Random();
    readonly UINavigation ui;
    readonly ApplicationEvents applicationEvents = new ApplicationEvents();
    readonly DeviceIdProvider deviceIdProvider = new DeviceIdProvider();
    readonly InAppPurchaseController purchaseController;
    readonly FileSystem fileSystem = new FileSystem();
    readonly FileManager fileManager = new FileManager();
    readonly DirectoryManager directoryManager = new DirectoryManager();
    readonly SettingsStore settingsStore;
    readonly PurchasesStore purchasesStore;
    readonly ChallengeProgressStore challengeProgressStore;
    readonly LocalGameStore localGameStore;
    readonly TimingsStore timingsStore;
    readonly ServerCommunicationController serverCommunicationController;
    readonly UserStateController userStateController;
    readonly AuthenticationController authenticationController;
    readonly ServerAccessPoint serverAccessPoint;
    readonly ServerState serverState = new ServerState();
    readonly GameModel.GameFormatter gameFormatter;
    readonly GameFactory gameFactory;
    readonly GameRepository gameRepository;
    readonly MatchmakingController matchmakingController;
    readonly PushNotificationsController pushNotificationsController;
    readonly AdController adController;
    readonly AdDisplayer adDisplayer;
    readonly TimingsController timingsController;

    /// <summary>
    /// Fires when the back key or an application focus or quit event arrives while a
    /// SpinnerPopupScreen is on top; each spinner merges it with its own close button, so both
    /// paths cancel and pop the same way.
    /// </summary>
    readonly Subject<Unit> backPressedWhileOnSpinner = new Subject<Unit>();
    /// <summary>
    /// Collects the controllers' disposables and the input subscriptions from EnableHomeButton and
    /// EnableBackButtonForAndroid.
    /// </summary>
    public readonly CompositeDisposable disposables = new CompositeDisposable();

    /// <summary>
    /// Dependencies are built in order: one serializer and file manager feed every store, each
    /// store is loaded right after creation, and controllers come after the stores and server
    /// objects they take. The serverState instance and the websocket are shared by several
    /// controllers.
    /// </summary>
    public NavigationService(UICanvas uiCanvas)
    {
        ui = new UINavigation(uiCanvas);
        var formatter = new BinaryFormatter();
        var serializer = new Serializer(formatter, fileManager);
        settingsStore = new SettingsStore(fileManager, fileSystem, serializer);
        // Loading here, before GameFactory, AdController and PushNotificationsController receive
        // settingsStore, means they start from the persisted settings.
        settingsStore.Load();
        purchasesStore = new PurchasesStore(fileManager, fileSystem, serializer);
        purchasesStore.Load();
        timingsStore = new TimingsStore(fileManager, fileSystem, serializer);
        timingsStore.Load();
        purchaseController = new InAppPurchaseController(purchasesStore);
        challengeProgressStore = new ChallengeProgressStore(fileManager, fileSystem, serializer, random);
        challengeProgressStore.Load();
        localGameStore = new LocalGameStore(fileManager, directoryManager, fileSystem);
        var scheduledEventsEmitter = new ScheduledEventsEmitter();
        // This single websocket is given to the connection controller and the server communication
        // controller, and its connection-opened observable goes to the authentication controller.
        var websocket = new ObservableWebSocket(AppInfo.serverURL);
        var reachability = new Reachability();
        var connectionController = new ConnectionController(websocket, scheduledEventsEmitter, applicationEvents, reachability, ConnectionConfiguration.Default);
        serverCommunicationController = new ServerCommunicationController(websocket, new DataCompressor(), deviceIdProvider, scheduledEventsEmitter, ServerCommunicationConfiguration.Default);
        serverAccessPoint = new ServerAccessPoint(serverCommunicationController, serverState);
        userStateController = new UserStateController(serverAccessPoint);
        authenticationController = new AuthenticationController(serverAccessPoint, websocket.GetConnectionOpenedObservable(), serverState, userStateController);
        gameFormatter = new GameFormatter();
        gameFactory = new GameFactory(userStateController, serverAccessPoint, serverState, settingsStore, gameFormatter);
        gameRepository = new GameRepository(userStateController, localGameStore, gameFactory);
        matchmakingController = new MatchmakingController(serverAccessPoint, userStateController, gameRepository);
        var oneSignalPushNotificationsProvider = new OneSignalPushNotificationsProvider();
        // The provider is initialized before it is handed to the push notifications controller.
        oneSignalPushNotificationsProvider.Initialize();
        pushNotificationsController = new PushNotificationsController(oneSignalPushNotificationsProvider, serverAccessPoint, userStateController, applicationEvents, settingsStore);
        timingsController = new TimingsController(timingsStore, TimingsConfiguration.normal, purchasesStore);
        var unityAdsProvider = new UnityAdsProvider();
        adController = new AdController(settingsStore, purchasesStore, unityAdsProvider);
        adDisplayer = new AdDisplayer(adController, timingsController);
        // Ties each listed controller's subscriptions to this service's disposables.
        connectionController.disposables.AddTo(disposables);
        userStateController.disposables.AddTo(disposables);
        serverCommunicationController.disposables.AddTo(disposables);
        authenticationController.disposables.AddTo(disposables);
        gameRepository.disposables.AddTo(disposables);
        matchmakingController.disposables.AddTo(disposables);
        pushNotificationsController.disposables.AddTo(disposables);
        adController.disposables.AddTo(disposables);
        // Back-key and focus handlers are installed before any screen exists; the back-key handler
        // treats an empty stack as a reason to quit.
        EnableBackButtonForAndroid();
        EnableHomeButton();
        // Connecting is the last step, after every object that takes the websocket or its
        // observables has been constructed.
        connectionController.EstablishConnection();
    }

    /// <summary>
    /// Sets the whole stack at once with Home at the root and a loading screen on top. When the
    /// loading animation completes, the loading screen is popped with a fade, revealing GDPR or
    /// Home.
    /// </summary>
    public void DisplayInitialScreen()
    {
        var homeScreen = CreateHomeScreen();
        var loadingScreen = new LoadingScreen();
        // Accepted GDPR gives the stack [Home, Loading]; otherwise it is [Home, GDPR, Loading],
        // and accepting GDPR pops back to Home.
        if (settingsStore.hasAcceptedGDPR)
        {
            ui.navigationController.SetScreens(new Screen[] { homeScreen, loadingScreen }, animate: false, animator: null);
        }
        else
        {
            var gdprScreen = CreateGDPRScreen();
            ui.navigationController.SetScreens(new Screen[] { homeScreen, gdprScreen, loadingScreen }, animate: false, animator: null);
        }

        // One-second fade used only for removing the loading screen.
        var animator = new FadeOutTransitionAnimator(duration: 1f);
        loadingScreen.Animate(() =>
        {
            ui.navigationController.PopScreen(animate: true, animator: animator);
        });
    }

    /// <summary>
    /// The GDPR screen pops itself when accept is tapped; Debug logs the stream's events with the
    /// "Accept tapped" label.
    /// </summary>
    Screen CreateGDPRScreen()
    {
        var gdprViewModel = new GDPRViewModel(settingsStore);
        var gdprScreen = new GDPRScreen(gdprViewModel);
        gdprScreen.AssembleViewIfNeeded();
        gdprViewModel.acceptGDPRTapped.Debug("Accept tapped").Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        }).AddTo(gdprScreen.view);
        return gdprScreen;
    }

    /// <summary>
    /// Creates every view model shown inside the home screen and wires their events to navigation.
    /// Subscriptions are tied to homeScreen.view, homeViewModel.disposables or
    /// profileViewModel.disposables.
    /// </summary>
    Screen CreateHomeScreen()
    {
        var createCustomGameViewModel = new CreateCustomGameViewModel(purchasesStore, gameRepository, random);
        var settingsViewModel = new SettingsViewModel(settingsStore);
        var tutorialViewModel = new TutorialViewModel();
        var profileViewModel = new ProfileViewModel(serverAccessPoint, userStateController);
        var activeMatchesViewModel = new ActiveMatchesViewModel(gameRepository);
        var webPageViewModel = new WebPageViewModel();
        var challengeViewModel = new ChallengeViewModel(challengeProgressStore);
        var homeViewModel = new HomeViewModel();
        var homeScreen = new HomeScreen(homeViewModel);
        homeScreen.AssembleViewIfNeeded();
        homeScreen.SetUpWith(createCustomGameViewModel, settingsViewModel, tutorialViewModel, profileViewModel, activeMatchesViewModel, webPageViewModel, challengeViewModel);

        // Each tap builds a new game screen for the tapped game rather than reusing one.
        activeMatchesViewModel.gameTapped
        .Select(game => CreateGameScreen(game))
        .Subscribe(gameScreen =>
        {
            ui.navigationController.PushScreen(gameScreen);
        }).AddTo(homeScreen.view);

        tutorialViewModel.tutorialInitiated
        .Select(_ => CreateTutorialScreen())
        .Subscribe(tutorialGameScreen =>
        {
            ui.navigationController.PushScreen(tutorialGameScreen);
        }).AddTo(homeViewModel.disposables);

        challengeViewModel.challengeTapped
        .Select(difficulty => CreateChallengeScreen(difficulty))
        .Subscribe(challengeGameScreen =>
        {
            ui.navigationController.PushScreen(challengeGameScreen);
        }).AddTo(homeViewModel.disposables);

        // The tuple carries the player colour as Item1 and the match settings as Item2. The game
        // is added to active matches before its screen is pushed.
        createCustomGameViewModel.createLocalGameInitiated
        .Select(playerColor_matchSettings => gameFactory.CreateNewLocalGame(playerColor_matchSettings.Item1, playerColor_matchSettings.Item2))
        .Subscribe(localGame =>
        {
            gameRepository.AddLocalGameToActiveMatches(localGame);
            var gameScreen = CreateGameScreen(localGame);
            ui.navigationController.PushScreen(gameScreen);
        }).AddTo(homeViewModel.disposables);

        // Do pushes the spinner before Subscribe starts matchmaking, so the spinner is already
        // showing while the search runs. Cancelling the spinner emits endFindingOpponent, which
        // the subscription further down turns into CancelLookingForOpponent.
        createCustomGameViewModel.createOnlineGameInitiated
        .Do(_ =>
        {
            var spinnerPopupScreen = CreateSpinnerPopupScreen("Finding opponent...", matchmakingController.endFindingOpponent);
            ui.navigationController.PushScreen(spinnerPopupScreen);
        })
        .Subscribe(matchmakingConfiguration =>
        {
            var gamePGN = gameFactory.CreateNewGamePGN(matchmakingConfiguration.coloring);
            matchmakingController.StartLookingForOpponent(matchmakingConfiguration, gamePGN);
        })
        .AddTo(homeViewModel.disposables);

        // When matchmaking produces a game state, an online game is built and registered in active
        // matches at once; 350 ms later the top screen, the spinner pushed above, is popped and
        // the game screen pushed.
        matchmakingController.onlineGameReady
        .Select(gameState => gameFactory.CreateOnlineGame(gameState, gameRepository))
        .Do(onlineGame => gameRepository.AddOnlineGameToActiveMatches(onlineGame))
        .Delay(TimeSpan.FromMilliseconds(350))
        .Subscribe(onlineGame =>
        {
            var gameScreen = CreateGameScreen(onlineGame);
            ui.navigationController.PopScreen(animate: true);
            ui.navigationController.PushScreen(gameScreen);
        })
        .AddTo(homeViewModel.disposables);

        // Every endFindingOpponent event, including the spinner's cancel, stops the opponent
        // search.
        matchmakingController.endFindingOpponent
        .Subscribe(_ => matchmakingController.CancelLookingForOpponent())
        .AddTo(homeViewModel.disposables);

        // The profile purchase button and the custom game's get-more-slots button open the same
        // kind of IAP screen.
        Observable.Merge(profileViewModel.iapTapped, createCustomGameViewModel.getMoreSlotsTapped)
        .Select(_ => CreateIAPScreen())
        .Subscribe(iapScreen =>
        {
            ui.navigationController.PushScreen(iapScreen);
        })
        .AddTo(homeViewModel.disposables);

        // Same order as matchmaking: the spinner is pushed first, then the leaderboard request is
        // sent; the spinner's cancel goes to cancelLeaderboardRequestTapped.
        profileViewModel.leaderboardButtonTapped
        .Do(_ => // Observer
        {
            var spinnerPopupScreen = CreateSpinnerPopupScreen("Fetching leaderboard...", profileViewModel.cancelLeaderboardRequestTapped);
            ui.navigationController.PushScreen(spinnerPopupScreen);
        })
        .Subscribe(_ => // Work
        {
            profileViewModel.RequestLeaderboardData();
        })
        .AddTo(profileViewModel.disposables);

        // After a 350 ms delay the spinner on top is popped and replaced with a leaderboard built
        // from the returned players list.
        profileViewModel.leaderboardDataReady
        .Delay(TimeSpan.FromMilliseconds(350))
        .Select(leaderboardData => CreateLeaderboardScreen(leaderboardData.players))
        .Subscribe(leaderboardScreen =>
        {
            ui.navigationController.PopScreen(animate: true); // Replacing spiner popup with leaderboard.
            ui.navigationController.PushScreen(leaderboardScreen);
        })
        .AddTo(profileViewModel.disposables);

        return homeScreen;
    }

    /// <summary>
    /// A close tap or a back event first emits into the caller's cancel subject, then pops the
    /// spinner, because Do runs before Subscribe. The subscription lives as long as the spinner's
    /// view, so back events reach only spinners that still have a view.
    /// </summary>
    Screen CreateSpinnerPopupScreen(string performedAction, Subject<Unit> cancelTapped)
    {
        var spinnerPopupScreen = new SpinnerPopupScreen(performedAction);
        spinnerPopupScreen.AssembleViewIfNeeded();
        Observable.Merge(spinnerPopupScreen.closeTapped, backPressedWhileOnSpinner)
        .Do(_ => cancelTapped.OnNext(Unit.Default))
        .Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        })
        .AddTo(spinnerPopupScreen.view);
        return spinnerPopupScreen;
    }

    /// <summary>
    /// The tutorial board is read with an as cast, which gives null when the board view model is
    /// not a BoardViewModel. Each popupMenu event carries whether the tutorial has ended and builds
    /// a fresh popup.
    /// </summary>
    Screen CreateTutorialScreen()
    {
        var tutorialGame = gameFactory.CreateTutorialGame();
        var tutorialBoard = tutorialGame.boardViewModel as BoardViewModel;
        var viewModel = new TutorialGameViewModel(tutorialBoard);
        var tutorialScreen = new TutorialGameScreen(viewModel);
        tutorialScreen.AssembleViewIfNeeded();
        viewModel.popupMenu
        .Select(isEndOfTutorial => CreateTutorialPopupMenuScreen(isEndOfTutorial))
        .Subscribe(popupScreen =>
        {
            ui.navigationController.PushScreen(popupScreen);
        }).AddTo(tutorialScreen.view);
        return tutorialScreen;
    }
    /// <summary>
    /// The challenge view model receives the factory method itself as a delegate. Its
    /// nextChallengeTapped subject is handed to the popup so the popup's next button routes back
    /// into the view model.
    /// </summary>
    Screen CreateChallengeScreen(Difficulty difficulty)
    {
        var viewModel = new ChallengeGameViewModel(difficulty, challengeProgressStore, adDisplayer, gameFactory.CreateChallengeGameAndPGNMoves);
        var challengeScreen = new ChallengeGameScreen(viewModel);
        challengeScreen.AssembleViewIfNeeded();
        viewModel.popupMenu
        .Select(isChallengeSolved => CreateChallengePopupMenuScreen(isChallengeSolved, viewModel.nextChallengeTapped))
        .Subscribe(popupScreen =>
        {
            ui.navigationController.PushScreen(popupScreen);
        }).AddTo(challengeScreen.view);
        return challengeScreen;
    }
    /// <summary>
    /// Unlike the other screens, the view model is attached with SetUpWith before the view is
    /// assembled.
    /// </summary>
    Screen CreateIAPScreen()
    {
        var viewModel = new IAPScreenViewModel(purchaseController, purchasesStore);
        var iapScreen = new IAPScreen();
        iapScreen.SetUpWith(viewModel);
        iapScreen.AssembleViewIfNeeded();
        iapScreen.closePopup.Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        })
        .AddTo(iapScreen.view);
        return iapScreen;
    }
    /// <summary>
    /// Reads the current user's id, so userStateController.user must be set when leaderboard data
    /// arrives.
    /// </summary>
    Screen CreateLeaderboardScreen(List<LeaderboardPlayerData> leaderboardPlayerData)
    {
        var viewModel = new LeaderboardViewModel(leaderboardPlayerData, userStateController.user.id);
        var leaderboardScreen = new LeaderboardScreen(viewModel);
        leaderboardScreen.AssembleViewIfNeeded();
        leaderboardScreen.closePopup.Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        })
        .AddTo(leaderboardScreen.view);
        return leaderboardScreen;
    }
    /// <summary>
    /// Close removes only the popup; return to main menu pops all the way to the root Home screen.
    /// </summary>
    Screen CreateTutorialPopupMenuScreen(bool isEndOfTutorial)
    {
        var tutorialPopupEndMenuScreen = new TutorialPopupMenuScreen(isEndOfTutorial: isEndOfTutorial);
        tutorialPopupEndMenuScreen.AssembleViewIfNeeded();
        tutorialPopupEndMenuScreen.closePopup.Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        }).AddTo(tutorialPopupEndMenuScreen.view);
        tutorialPopupEndMenuScreen.returnToMainMenu.Subscribe(_ =>
        {
            ui.navigationController.PopToRoot(animate: true);
        }).AddTo(tutorialPopupEndMenuScreen.view);
        return tutorialPopupEndMenuScreen;
    }
    /// <summary>
    /// The next-challenge button forwards to the view model's subject first, then pops the popup to
    /// reveal the challenge screen.
    /// </summary>
    Screen CreateChallengePopupMenuScreen(bool isChallengeSolved, Subject<Unit> nextChallengeTapped)
    {
        var challengePopupEndMenuScreen = new ChallengePopupMenuScreen(isChallengeSolved: isChallengeSolved);
        challengePopupEndMenuScreen.AssembleViewIfNeeded();
        challengePopupEndMenuScreen.closePopup.Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        }).AddTo(challengePopupEndMenuScreen.view);
        challengePopupEndMenuScreen.nextChallenge.Do(_ =>
        {
            nextChallengeTapped.OnNext(Unit.Default);
        })
        .Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        }).AddTo(challengePopupEndMenuScreen.view);
        challengePopupEndMenuScreen.returnToMainMenu.Subscribe(_ =>
        {
            ui.navigationController.PopToRoot(animate: true);
        }).AddTo(challengePopupEndMenuScreen.view);
        return challengePopupEndMenuScreen;
    }
    /// <summary>
    /// Derives the popup's button states from the game. For online games, once the user is
    /// initialized, every gameStateChanged id for this game re-reads its drawRequest.
    /// StartWith(gameId) yields a value immediately without waiting for a change.
    /// </summary>
    Screen CreatePopupMenuScreen(Subject<Unit> resetTapped, Subject<Unit> drawTapped, Subject<Unit> resignTapped, Subject<Unit> abortTapped, Game game)
    {
        var currentDrawOfferStatus =
        userStateController.userInitialized.SelectMany(_ => userStateController.user.gameStateChanged.StartWith(game.info.gameId))
        .Where(id => id == game.info.gameId)
        .Select(_ => userStateController.user.ActiveGameWithId(game.info.gameId).drawRequest)
        .Select(drawRequestedBy =>
        {
            // A null drawRequest means no offer; one equal to the user's own id is the player's
            // offer; any other id is the opponent's.
            if (drawRequestedBy == null)
            {
                return DrawOfferStatus.NoOffer;
            }
            if (drawRequestedBy == userStateController.user.id)
            {
                return DrawOfferStatus.PlayersOffer;
            }
            else
            {
                return DrawOfferStatus.OpponentsOffer;
            }
        });
        // Local games never show a draw offer.
        var drawOfferStatus = game.online ? currentDrawOfferStatus : Observable.Return(DrawOfferStatus.NoOffer);
        // Abort is enabled for online games only while opponentId is null, and always for local
        // games; resign and draw take the opposite value. For example, an online game with an
        // opponent gives abort false, resign true and draw true, while a local game gives abort
        // true, resign false and draw false.
        var isAbortEnabled = game.online ? (game.info.opponentId.Select(opponentId => opponentId == null)) : Observable.Return(true);
        var isResignEnabled = isAbortEnabled.Select(abortEnabled => !abortEnabled);
        var isDrawEnabled = isAbortEnabled.Select(abortEnabled => !abortEnabled);
        // Reset is offered only for games that are not online.
        var isResetEnabled = Observable.Return(!game.online);
        var popupMenu = new PopupMenuScreen(drawOfferStatus, isResetEnabled, isAbortEnabled, isResignEnabled, isDrawEnabled);
        popupMenu.AssembleViewIfNeeded();
        // These five events all close the popup; reset, draw and resign are also forwarded to the
        // game view model's subjects by the subscriptions below.
        Observable.Merge(popupMenu.closeTapped, popupMenu.drawTapped, popupMenu.resignTapped, popupMenu.resetGame, popupMenu.resumeTapped)
        .Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        })
        .AddTo(popupMenu.view);
        popupMenu.returnToMainMenu.Subscribe(_ =>
        {
            ui.navigationController.PopToRoot(animate: true);
        }).AddTo(popupMenu.view);
        popupMenu.resetGame.Subscribe(_ =>
        {
            resetTapped.OnNext(Unit.Default);
        }).AddTo(popupMenu.view);
        popupMenu.drawTapped.Subscribe(_ =>
        {
            drawTapped.OnNext(Unit.Default);
        }).AddTo(popupMenu.view);
        popupMenu.resignTapped.Subscribe(_ =>
        {
            resignTapped.OnNext(Unit.Default);
        }).AddTo(popupMenu.view);
        // Abort pops to the root in Do, before the abort event is forwarded to the game view
        // model.
        popupMenu.abortTapped.Do(_ =>
        {
            ui.navigationController.PopToRoot(animate: true);
        }).Subscribe(_ =>
        {
            abortTapped.OnNext(Unit.Default);
        }).AddTo(popupMenu.view);
        return popupMenu;
    }

    /// <summary>
    /// End-of-game popup: close pops it, main menu pops to root, and reset is forwarded to the game
    /// view model's resetTapped subject.
    /// </summary>
    Screen CreatePopupEndMenuScreen(Subject<Unit> resetTapped, GameResultWithReason gameResultWithReason, GameModel.PlayerColor playerColor, bool isLocalGame)
    {
        var popupMenu = new PopupEndMenuScreen(gameResultWithReason, playerColor, isLocalGame);
        popupMenu.AssembleViewIfNeeded();
        popupMenu.closePopup.Subscribe(_ =>
        {
            ui.navigationController.PopScreen(animate: true);
        })
        .AddTo(popupMenu.view);
        popupMenu.returnToMainMenu.Subscribe(_ =>
        {
            ui.navigationController.PopToRoot(animate: true);
        }).AddTo(popupMenu.view);
        popupMenu.resetGame.Subscribe(_ =>
        {
            resetTapped.OnNext(Unit.Default);
        }).AddTo(popupMenu.view);
        return popupMenu;
    }

    /// <summary>
    /// Used for local and online games alike through LocalGameViewModel. Each popupMenu event
    /// builds a new pause popup wired to the view model's subjects, and each popupEndMenu event
    /// builds an end popup from the result, the user's colour and whether the game is offline.
    /// </summary>
    Screen CreateGameScreen(Game game)
    {
        var viewModel = new LocalGameViewModel(game, gameFactory.CreateNewLocalGame, localGameStore, gameFormatter, userStateController, gameRepository, adDisplayer, timingsController);
        var localGameScreen = new LocalGameScreen(viewModel);
        localGameScreen.AssembleViewIfNeeded();
        viewModel.popupMenu
        .Select(_ => CreatePopupMenuScreen(viewModel.resetTapped, viewModel.drawTapped, viewModel.resignTapped, viewModel.abortTapped, game))
        .Subscribe(popupScreen =>
        {
            ui.navigationController.PushScreen(popupScreen);
        }).AddTo(localGameScreen.view);
        viewModel.popupEndMenu
        .Select(resultWithReason => CreatePopupEndMenuScreen(viewModel.resetTapped, resultWithReason, game.info.userColor, isLocalGame: !game.online))
        .Subscribe(popupScreen =>
        {
            ui.navigationController.PushScreen(popupScreen);
        }).AddTo(localGameScreen.view);
        return localGameScreen;
    }

    void EnableHomeButton()
    {
        // AsUnitObservable drops the focus flag, so gaining and losing focus both count, as does
        // quitting.
        Observable.Merge(Observable.OnceApplicationQuit(), Observable.EveryApplicationFocus().AsUnitObservable())
                .Subscribe(_ =>
                {
                    // A spinner on top is cancelled through the shared subject, which also fires
                    // the spinner caller's cancel subject.
                    if (ui.navigationController.TopScreen is SpinnerPopupScreen)
                    {
                        backPressedWhileOnSpinner.OnNext(Unit.Default);
                    }
                })
                .AddTo(disposables);
    }

    void EnableBackButtonForAndroid()
    {
        // Polls every frame for the Escape key, which Unity reports for the Android back button.
        Observable.EveryUpdate()
                .Where(_ => UnityEngine.Input.GetKeyDown(KeyCode.Escape))
                .Subscribe(_ =>
                {
                    // An empty stack, Home or GDPR on top quits the app; a spinner is cancelled
                    // through the shared subject so its caller's cancel runs; any other screen is
                    // simply popped.
                    if (ui.navigationController.isStackEmpty || ui.navigationController.TopScreen is HomeScreen || ui.navigationController.TopScreen is GDPRScreen)
                    {
                        Application.Quit();
                    }
                    else if (ui.navigationController.TopScreen is SpinnerPopupScreen)
                    {
                        backPressedWhileOnSpinner.OnNext(Unit.Default);
                    }
                    else
                    {
                        ui.navigationController.PopScreen(animate: true);
                    }
                })
                .AddTo(disposables);
    }
}

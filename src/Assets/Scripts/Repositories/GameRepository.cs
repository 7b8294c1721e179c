/*
 * Keeps the app's active games in two observable lists, one for local games and one for online
 * games. The constructor fills the local list at once from the saved games in the store. It
 * subscribes so that online games are built from the user's active games when the user is
 * initialized. Each later change to the user's state adds any active game whose id is not yet in
 * the online list. Removing a game disposes its subscriptions before dropping it from its list,
 * and TakenSlots reports the combined size of both lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using BravaNex.DotNET;

public class GameRepository
{
	private readonly UserStateController userStateController;
	private readonly LocalGameStore localGameStore;
	private readonly GameFactory gameFactory;
	/// <summary>
	/// Holds the subscriptions made in the constructor; disposing it stops online games from being
	/// loaded or added.
	/// </summary>
	public CompositeDisposable disposables = new CompositeDisposable();
	public readonly ReactiveCollection<Game> localGames = new ReactiveCollection<Game>();
	public readonly ReactiveCollection<Game> onlineGames = new ReactiveCollection<Game>();

	public GameRepository(UserStateController userStateController, LocalGameStore localGameStore, GameFactory gameFactory)
	{
		this.userStateController = userStateController;
		this.localGameStore = localGameStore;
		this.gameFactory = gameFactory;

		// Local games are available right after construction, while online games arrive only once
		// the user is initialized.
		LoadActiveLocalGames();
		LoadActiveOnlineGamesWhenUserIsInitialized();
		AddMissingOnlineGamesWhenUserIsUpdated();
	}

	public void DeleteOnlineGameFromActiveMatches(string gameId)
	{
		DeleteGameFromList(gameId, onlineGames);
	}

	/// <summary>
	/// The game starts ticking for the player on turn as soon as it joins the list.
	/// </summary>
	public void AddOnlineGameToActiveMatches(Game game)
	{
		onlineGames.Add(game);
		game.gameController.StartTickingForPlayerOnTurn();
	}

	public void DeleteLocalGameFromActiveMatches(string gameId)
	{
		DeleteGameFromList(gameId, localGames);
		// The saved copy is deleted even when the id is not in the list.
		localGameStore.DeleteGameWithId(gameId);
	}

	public void AddLocalGameToActiveMatches(Game game)
	{
		localGames.Add(game);
	}

	public IObservable<int> TakenSlots()
	{
		// Passing true makes each stream emit its current count at once, so CombineLatest produces
		// a value without waiting for a change.
		IObservable<int> onlineGamesCount = onlineGames.ObserveCountChanged(true);
		IObservable<int> localGamesCount = localGames.ObserveCountChanged(true);

		// Re-emits whenever either list changes size; for example, 2 online and 1 local games give
		// 3, and adding a local game gives 4.
		return onlineGamesCount.CombineLatest(localGamesCount, (int numOnline, int numLocal) => numOnline + numLocal);
	}

	private void DeleteGameFromList(string gameId, ReactiveCollection<Game> list)
	{
		Game game = list.FirstOrDefault(gameToCheck => gameToCheck.info.gameId == gameId);
		// An unknown id is a no-op.
		if (game == null)
		{
			return;
		}

		// Not every game has a multiplayer communicator, so it is disposed only when present.
		if (game.multiplayerCommunicator != null)
		{
			game.multiplayerCommunicator.disposables.Dispose();
		}
		game.boardViewModel.disposables.Dispose();
		game.gameController.disposables.Dispose();
		list.Remove(game);
	}

	private void LoadActiveLocalGames()
	{
		var savedLocalGameStates = localGameStore.LoadAllGames();
		IEnumerable<Game> localGames = savedLocalGameStates.Select(localGameState =>
			gameFactory.CreateLocalGame(localGameState)
		);

		localGames.ForEach(localGame =>
		{
			this.localGames.Add(localGame);
		});
	}

	private void LoadActiveOnlineGamesWhenUserIsInitialized()
	{
		// Each emission of userInitialized builds a game for every active game state of the
		// current user and adds them all; it does not check for ids already in the list.
		userStateController.userInitialized.Select(_ => userStateController.user.activeGames).Subscribe(activeGameStates =>
		{
			IEnumerable<Game> onlineGames = activeGameStates.Select(gameState =>
				gameFactory.CreateOnlineGame(gameState, this)
			);

			onlineGames.ForEach(onlineGame =>
			{
				AddOnlineGameToActiveMatches(onlineGame);
			});
		}).AddTo(disposables);
	}

	private void AddMissingOnlineGamesWhenUserIsUpdated()
	{
		// Switches to the user's change stream only after initialization, so state changes before
		// then are not observed.
		IObservable<Unit> userUpdated = userStateController.userInitialized.SelectMany(_ =>
			userStateController.user.userStateChanged
		);

		userUpdated.Subscribe(_ =>
		{
			AddMissingActiveOnlineGames();
		}).AddTo(disposables);
	}

	private void AddMissingActiveOnlineGames()
	{
		var savedGameStates = userStateController.user.activeGames;
		// A saved state counts as missing when no online game has a gameId equal to its uuid.
		IEnumerable<GameState> missingActiveGameStates = savedGameStates.Where(gameState =>
			!onlineGames.Any(game => game.info.gameId == gameState.uuid)
		);
		IEnumerable<Game> missingActiveOnlineGames = missingActiveGameStates.Select(gameState =>
			gameFactory.CreateOnlineGame(gameState, this)
		);

		missingActiveOnlineGames.ForEach(game =>
		{
			AddOnlineGameToActiveMatches(game);
		});
	}
}

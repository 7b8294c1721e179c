/*
 * Runs an online matchmaking search for the signed-in user. Starting a search first cancels the
 * previous one: it disposes that subscription and sends delete requests for the user's unmatched
 * games that are not among the repository's online games. It then sends a create request and
 * records the created game on the user. onlineGameReady fires once, either right away or when a
 * matching join response arrives. Both public methods return without action when there is no user.
 */
using UniRx;
using System.Linq;

public class MatchmakingController
{
	public Subject<Unit> endFindingOpponent = new Subject<Unit>();
	public Subject<GameState> onlineGameReady = new Subject<GameState>();
	public CompositeDisposable disposables = new CompositeDisposable();

	private readonly ServerAccessPoint server;
	private readonly UserStateController userController;
	private readonly GameRepository gameRepository;
	private System.IDisposable searchGameSubscription;

	public MatchmakingController(ServerAccessPoint server, UserStateController userController, GameRepository gameRepository)
	{
		this.server = server;
		this.userController = userController;
		this.gameRepository = gameRepository;
	}

	public void StartLookingForOpponent(MatchmakingConfiguration matchmakingConfiguration, string boardSetupPGN)
	{
		if (userController.user == null)
		{
			return;
		}

		CancelLookingForOpponent();
		// Correspondence games are entered at once, without waiting for an opponent.
		bool immediatelyEnter = matchmakingConfiguration.timer.clockType == ClockType.Correspondence;
		CreateNewGameSearch(matchmakingConfiguration, boardSetupPGN, immediatelyEnter);
	}

	public void CancelLookingForOpponent()
	{
		if (userController.user == null)
		{
			return;
		}

		if (searchGameSubscription != null)
		{
			searchGameSubscription.Dispose();
		}
		DeleteGamesInSearch();
	}

	private void DeleteGamesInSearch()
	{
		var activeGameIds = gameRepository.onlineGames.Select(game => game.info.gameId);
		// Example: unmatched games {a, b} with online game b leave {a}.
		var gamesInSearch = userController.user.unmatchedGames.Except(activeGameIds);

		DeleteUncreatedGames(gamesInSearch.ToArray());
	}

	private void DeleteUncreatedGames(string[] gameIds)
	{
		// The delete requests run concurrently, and each game is removed from the user only when
		// its own delete request emits.
		Observable.Merge(
			gameIds.Select(gameId =>
				server.SendDeleteGameRequest(gameId).Select(_ => gameId)
			)
		).Subscribe(gameId =>
		{
			userController.user.DeleteActiveGame(gameId);
		}).AddTo(disposables);
	}

	private void CreateNewGameSearch(MatchmakingConfiguration matchmakingConfiguration, string boardSetupPGN, bool immediatelyEnter)
	{
		// The game is added to the user as soon as it is created, before any opponent joins.
		searchGameSubscription = server.SendCreateGameRequest(matchmakingConfiguration, boardSetupPGN)
			.Select(responseData => responseData.gameState)
			.Do(gameState => userController.user.AddNewActiveGame(gameState))
			.SelectMany(gameState =>
				{
					if (gameState.matchedWithOpponent || immediatelyEnter)
					{
						return Observable.Return(gameState);
					}
					else
					{
						// Waits for a join response with the same uuid and ignores responses for
						// other games.
						return server.otherPlayerJoinedGameResponse.Select(responseData => responseData.gameState).Where(joinedGameState =>
							joinedGameState.uuid == gameState.uuid
						);
					}
				}
			).Take(1).Subscribe(gameState =>
			{
				// Take(1) ends the search after the first ready state, so the game is updated and
				// onlineGameReady fires once per search.
				userController.user.UpdateActiveGameWithState(gameState);
				onlineGameReady.OnNext(gameState);
			});
	}
}

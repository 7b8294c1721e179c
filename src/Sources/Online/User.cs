/*
 * Holds one player's id, server state and active games, and reports changes through two streams.
 * Outside code sees the streams only as IObservable, and the methods cast them back to Subject to
 * emit. UpdateActiveGameWithState replaces or appends a game by uuid, then emits that uuid.
 * UpdateWith swaps in the new state, prunes the games and emits once. Adding and deleting games
 * emit nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class User
{
	public readonly string id;
	public readonly List<GameState> activeGames;
	public readonly IObservable<Unit> userStateChanged = new Subject<Unit>();
	public readonly IObservable<string> gameStateChanged = new Subject<string>();
	private UserState state;

	public User(string id, UserState state, List<GameState> activeGames)
	{
		this.id = id;
		this.state = state;
		this.activeGames = activeGames;
	}

	public float rating => state.rating.rating;

	public IEnumerable<string> unmatchedGames => activeGames.Where(game => !game.matchedWithOpponent).Select(game => game.uuid);

	public GameState ActiveGameWithId(string gameId)
	{
		return activeGames.FirstOrDefault(game => game.uuid == gameId);
	}

	public void AddNewActiveGame(GameState gameState)
	{
		activeGames.Add(gameState);
	}

	public void DeleteActiveGame(string gameId)
	{
		activeGames.RemoveAll(game => game.uuid == gameId);
	}

	public void UpdateActiveGameWithState(GameState gameState)
	{
		var index = activeGames.FindIndex(game => game.uuid == gameState.uuid);
		if (index < 0)
		{
			activeGames.Add(gameState);
		}
		else
		{
			activeGames[index] = gameState;
		}
		(gameStateChanged as Subject<string>).OnNext(gameState.uuid);
	}

	public void UpdateWith(UserState userState)
	{
		state = userState;
		// A game stays only if its uuid appears in userState.activeGames; uuids listed there that
		// are not held here are not added.
		activeGames.RemoveAll(game => !userState.activeGames.Contains(game.uuid));
		(userStateChanged as Subject<Unit>).OnNext(Unit.Default);
	}
}

/*
 * Owns the single User, built once from server data, and keeps it in step with server replies. The
 * filter drops move responses that arrive before the user exists. userInitialized signals creation
 * once, and because it is an AsyncSubject it still delivers to subscribers that come later.
 * Subscriptions are collected in disposables.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class UserStateController
{
	public readonly CompositeDisposable disposables = new CompositeDisposable();
	private readonly IServerAccessPoint serverAccessPoint;
	private readonly AsyncSubject<Unit> userInitializedSubject = new AsyncSubject<Unit>();

	public User user { get; private set; }

	public IObservable<Unit> userInitialized => userInitializedSubject;

	public UserStateController(IServerAccessPoint serverAccessPoint)
	{
		this.serverAccessPoint = serverAccessPoint;
		serverAccessPoint.makeMoveResponse.Where(_ => user != null).Subscribe(gameState =>
		{
			user.UpdateActiveGameWithState(gameState);
		}).AddTo(disposables);
	}

	public void InitializeUser(string userId, UserState userState, List<GameState> activeGames)
	{
		if (user != null)
		{
			// On a repeat call, games are upserted first and then UpdateWith prunes them against
			// userState. So a game passed here but absent from userState.activeGames is added,
			// then removed.
			activeGames.ForEach(user.UpdateActiveGameWithState);
			user.UpdateWith(userState);
			return;
		}

		user = new User(userId, userState, activeGames);
		userInitializedSubject.OnNext(Unit.Default);
		userInitializedSubject.OnCompleted();
	}

	public void UpdateRatingAndDeleteCompletedActiveGames()
	{
		// Needs InitializeUser to have run first, since user is null until then.
		serverAccessPoint.SendUserStateRequest(user.id).Subscribe(responseData =>
		{
			user.UpdateWith(responseData.userState);
		}).AddTo(disposables);
	}

	public void DeleteGameWithId(string gameId)
	{
		user.DeleteActiveGame(gameId);
	}
}

/*
 * Sends an init request to the server each time a connection is established. From each response it
 * records the server's current time and initializes the user with the returned id, state and
 * active games. The subscription lives in disposables, so disposing it stops requests on later
 * connections.
 */
using System;
using UniRx;

public class AuthenticationController
{
	public readonly CompositeDisposable disposables = new CompositeDisposable();
	private readonly IServerAccessPoint serverAccessPoint;
	private readonly IObservable<Unit> connectionEstablished;
	private readonly ServerState serverState;
	private readonly UserStateController userStateController;

	public AuthenticationController(IServerAccessPoint serverAccessPoint, IObservable<Unit> connectionEstablished, ServerState serverState, UserStateController userStateController)
	{
		this.serverAccessPoint = serverAccessPoint;
		this.connectionEstablished = connectionEstablished;
		this.serverState = serverState;
		this.userStateController = userStateController;
		SendInitRequestWhenConnectionIsEstablished();
	}

	private void SendInitRequestWhenConnectionIsEstablished()
	{
		// SelectMany starts one init request per connection event.
		connectionEstablished.SelectMany(_ =>
			serverAccessPoint.SendInitRequest()
		).Subscribe(responseData =>
		{
			// Time is stored before the user is initialized.
			serverState.currentTime = responseData.serverTime;
			userStateController.InitializeUser(responseData.userId, responseData.userState, responseData.activeGames);
		}).AddTo(disposables);
	}
}

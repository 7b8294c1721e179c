/*
 * Keeps a WebSocket connected in step with the app lifecycle and network reachability. The
 * constructor wires up three groups of subscriptions. The first reconnects when the app becomes
 * active or the socket closes or errors while the network is reachable, and closes the socket when
 * the app goes inactive. The second sends periodic pings and the third logs status. All of them go
 * into one CompositeDisposable, and disposing it stops them all.
 */
using System;
using System.Linq;
using UniRx;
using WebSocketSharp;

public struct ConnectionConfiguration
{
	/// <summary>
	/// Seconds between pings; Default uses 20.
	/// </summary>
	public readonly double pingInterval;

	public ConnectionConfiguration(double pingInterval)
	{
		this.pingInterval = pingInterval;
	}

	public static readonly ConnectionConfiguration Default = new ConnectionConfiguration(20.0);
}

public class ConnectionController
{
	public readonly CompositeDisposable disposables = new CompositeDisposable();
	private readonly IWebSocket socket;
	private readonly IScheduledEventsEmitter scheduledEventsEmitter;
	private readonly IApplicationEvents applicationEvents;
	private readonly IReachability reachability;
	private readonly ConnectionConfiguration configuration;

	public ConnectionController(IWebSocket socket, IScheduledEventsEmitter scheduledEventsEmitter, IApplicationEvents applicationEvents, IReachability reachability, ConnectionConfiguration configuration)
	{
		this.socket = socket;
		this.scheduledEventsEmitter = scheduledEventsEmitter;
		this.applicationEvents = applicationEvents;
		this.reachability = reachability;
		this.configuration = configuration;

		StartManagingConnectionState();
		SendPingPeriodically();
		LogConnectionStatus();
	}

	public void EstablishConnection()
	{
		try 
		{
			LoggingService.provider.Log("Connection establishing");
			// The try only guards what ConnectAsync throws synchronously.
			socket.ConnectAsync();
		}
		catch (Exception exception) {
			LoggingService.provider.Log("Connection failed to establish");
			LoggingService.provider.LogException(exception);
		}
	}

	private void StartManagingConnectionState()
	{
		var connectionClosed = socket.GetConnectionClosedObservable().Select(_ => Unit.Default);
		var connectionErrored = socket.GetConnectionErroredObservable().Select(_ => Unit.Default);
		var applicationStateChanged = Observable.Merge(
			applicationEvents.applicationDidBecomeActive,
			connectionClosed,
			connectionErrored
		);
		// For each trigger, Switch drops the previous reachability stream and subscribes to a
		// fresh one. StartWith emits the current reachability at once, so a close while online
		// reconnects immediately, and a close while offline waits for a reachability change.
		var networkReachabilityChanged = applicationStateChanged.Select(_ =>
			reachability.networkReachabilityChanged.StartWith(Unit.Default).Select(__ => reachability.isNetworkReachable)
		).Switch();

		// Every reachable emission calls EstablishConnection, including repeated ones.
		networkReachabilityChanged.Where(isReachable => isReachable == true).Subscribe(_ =>
		{
			EstablishConnection();
		}).AddTo(disposables);

		// The socket is closed only if the network is reachable when the app goes inactive.
		applicationEvents.applicationDidBecomeInactive.Where(_ => reachability.isNetworkReachable).Subscribe(_ => {
			socket.CloseAsync();
		}).AddTo(disposables);
	}

	private void SendPingPeriodically()
	{
		var pingInterval = TimeSpan.FromSeconds(configuration.pingInterval);
		// SelectMany merges the ping results, so a slow ping does not delay the next tick.
		scheduledEventsEmitter.Every(pingInterval).SelectMany(_ => 
			socket.PingAsync()
		).Subscribe(success => 
			LoggingService.provider.Log("Ping success - " + success)
		).AddTo(disposables);
	}

	private void LogConnectionStatus()
	{
		socket.GetConnectionClosedObservable().Subscribe(_ =>
		{
			LoggingService.provider.Log("Connection closed");
		}).AddTo(disposables);

		socket.GetConnectionOpenedObservable().Subscribe(_ =>
		{
			LoggingService.provider.Log("Connection opened");
		}).AddTo(disposables);

		socket.GetConnectionErroredObservable().Subscribe(error =>
		{
			LoggingService.provider.Log("Connection errored");
			LoggingService.provider.LogException(error.Message);
		}).AddTo(disposables);
	}
}

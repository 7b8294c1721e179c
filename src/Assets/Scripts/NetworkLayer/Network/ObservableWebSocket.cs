/*
 * Wraps one WebSocketSharp socket so that its message, open, close and error events reach callers
 * as UniRx observables on the Unity main thread. Connect, close, send and ping run off the calling
 * thread. Each event property builds a new observable every time it is read. That observable
 * attaches a handler to the socket on subscribe and removes it on dispose. The socket is created
 * in the constructor and shared by every member.
 */
using System;
using UniRx;
using WebSocketSharp;

public class ObservableWebSocket : IWebSocket {
	public IObservable<MessageEventArgs> messageReceived {
		get {
			return Observable
				.FromEvent<EventHandler<MessageEventArgs>, MessageEventArgs>(handler => (sender, eventArguments) => {
					handler(eventArguments);
				}, handler => socket.OnMessage += handler, handler => socket.OnMessage -= handler)
				.ObserveOnMainThread();
		}
	}

	public IObservable<Unit> connectionOpened {
		get {
			return Observable
				.FromEvent<EventHandler>(handler => (sender, eventArguments) => { handler(); },
					handler => socket.OnOpen += handler, handler => socket.OnOpen -= handler)
				.Select(_ => Unit.Default)
				.ObserveOnMainThread();
		}
	}

	public IObservable<CloseEventArgs> connectionClosed {
		get {
			return Observable
				.FromEvent<EventHandler<CloseEventArgs>, CloseEventArgs>(handler => (sender, eventArguments) => {
					handler(eventArguments);
				}, handler => socket.OnClose += handler, handler => socket.OnClose -= handler)
				.ObserveOnMainThread();
		}
	}

	public IObservable<ErrorEventArgs> connectionErrored {
		get {
			return Observable
				.FromEvent<EventHandler<ErrorEventArgs>, ErrorEventArgs>(handler => (sender, eventArguments) => {
					handler(eventArguments);
				}, handler => socket.OnError += handler, handler => socket.OnError -= handler)
				.ObserveOnMainThread();
		}
	}

	public IObservable<MessageEventArgs> GetMessageReceivedObservable() {
		return messageReceived;
	}

	public IObservable<Unit> GetConnectionOpenedObservable() {
		return connectionOpened;
	}

	public IObservable<CloseEventArgs> GetConnectionClosedObservable() {
		return connectionClosed;
	}

	public IObservable<ErrorEventArgs> GetConnectionErroredObservable() {
		return connectionErrored;
	}

	public void ConnectAsync() {
		// Returns at once without reporting an outcome, so callers learn the result only through
		// the event observables.
		System.Threading.Tasks.Task.Run(() => socket.Connect());
	}

	public void CloseAsync() {
		System.Threading.Tasks.Task.Run(() => socket.Close());
	}

	public IObservable<bool> SendAsync(byte[] data) {
		return Observable.Create<bool>(observer => {
			Action<bool> success = completed => {
				observer.OnNext(completed);
				observer.OnCompleted();
			};

			System.Threading.Tasks.Task.Run(() => {
				try {
					// Emits true only if the socket is still Open after sending. A thrown
					// exception goes to OnError instead, with no value.
					socket.Send(data); success(socket.ReadyState == WebSocketState.Open);
				} catch (Exception exception) {
					observer.OnError(exception);
				}
			});

			// Disposing does not cancel the send, which keeps running after an unsubscribe.
			return Disposable.Empty;
		}).ObserveOnMainThread();
	}

	public IObservable<bool> PingAsync() {
		// Runs Ping in the background and passes on its bool result.
		return Observable.Start(() => socket.Ping()).Take(1).ObserveOnMainThread();
	}

	readonly WebSocket socket;

	public ObservableWebSocket(string url) {
		socket = new WebSocket(url);
		// Routes the library's log text to standard error and drops the file argument.
		socket.Log.Output = (data, file) => Console.Error.WriteLine(data);
	}
}

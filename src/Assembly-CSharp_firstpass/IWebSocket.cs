/*
 * Asynchronous WebSocket wrapper: connect and close return nothing, send and ping report success
 * as observable bools, and socket events arrive as streams.
 */
using System;
using UniRx;
using WebSocketSharp;

public interface IWebSocket
{
	void ConnectAsync();

	void CloseAsync();

	IObservable<bool> SendAsync(byte[] data);

	IObservable<bool> PingAsync();

	IObservable<MessageEventArgs> GetMessageReceivedObservable();

	IObservable<Unit> GetConnectionOpenedObservable();

	IObservable<CloseEventArgs> GetConnectionClosedObservable();

	IObservable<ErrorEventArgs> GetConnectionErroredObservable();
}

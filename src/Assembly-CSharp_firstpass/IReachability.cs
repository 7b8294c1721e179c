/*
 * Current network reachability, plus a stream that fires when it changes.
 */
using System;
using UniRx;

public interface IReachability
{
	bool isNetworkReachable { get; }

	IObservable<Unit> networkReachabilityChanged { get; }
}

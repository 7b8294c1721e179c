/*
 * Reports whether Unity sees any internet connection and emits Unit whenever that status flips,
 * polling once per frame.
 */
using System;
using UniRx;
using UnityEngine;

public class Reachability : IReachability {
	public bool isNetworkReachable => Application.internetReachability != NetworkReachability.NotReachable;

	public IObservable<Unit> networkReachabilityChanged => Observable.EveryUpdate().Select(_ => isNetworkReachable).DistinctUntilChanged().AsUnitObservable();
}

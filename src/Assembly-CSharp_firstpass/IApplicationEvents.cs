/*
 * Streams signalling that the application became active or inactive; Unit carries no payload.
 */
using System;
using UniRx;

public interface IApplicationEvents
{
	IObservable<Unit> applicationDidBecomeActive { get; }

	IObservable<Unit> applicationDidBecomeInactive { get; }
}

/*
 * Returns an observable of long values that repeats at a given period.
 */
using System;
using UniRx;
using TimeSpan = System.TimeSpan;

public interface IScheduledEventsEmitter
{
	IObservable<long> Every(TimeSpan period);
}

/*
 * Emits counts 0, 1, 2 and so on, one after each elapsed period, through Observable.Interval.
 */
using System;
using UniRx;

public class ScheduledEventsEmitter : IScheduledEventsEmitter
{
    public IObservable<long> Every(TimeSpan period)
    {
        return Observable.Interval(period);
    }
}

/*
 * Turns Unity's pause notifications into two unit streams: one fires when the app resumes (pause
 * false) and one fires when it pauses (pause true).
 */
using System;
using UnityEngine;
using UniRx;

public class ApplicationEvents : IApplicationEvents
{
    IObservable<bool> applicationPaused
    {
        get { return Observable.EveryApplicationPause(); }
    }

    public IObservable<Unit> applicationDidBecomeActive
    {
        get
        {
            return applicationPaused.Where(pause => !pause).Select(_ => Unit.Default);
        }
    }

    public IObservable<Unit> applicationDidBecomeInactive
    {
        get
        {
            return applicationPaused.Where(pause => pause == true).Select(_ => Unit.Default);
        }
    }

}

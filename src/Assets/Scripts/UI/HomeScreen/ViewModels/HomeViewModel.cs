/*
 * Holds the CompositeDisposable that HomeScreen disposes together with its view.
 */
using UniRx;
using UnityEngine;

public class HomeViewModel
{
    public CompositeDisposable disposables = new CompositeDisposable();
}

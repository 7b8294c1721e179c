using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// Handles initializations necessary before the game actually starts.
/// </summary>
class Initializer : MonoBehaviour
{
  NavigationService navigationService;

  void Awake()
  {
    DOTween.Init();

    Fabric.Runtime.Fabric.Initialize();

    // Sets the initial canvas.
    var canvas = BravaNex.UIKit.UICanvas.instance;
    canvas.AdjustScaleFactorToCurrentDevice();
    navigationService = new NavigationService(canvas);
    navigationService.disposables.AddTo(this);
    navigationService.DisplayInitialScreen();
  }
}

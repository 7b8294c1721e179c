/*
 * Turns a start-tutorial tap into a tutorialInitiated event for subscribers.
 */
using UniRx;

public class TutorialViewModel
{
  public CompositeDisposable disposables = new CompositeDisposable();

  public Subject<Unit> tutorialInitiated = new Subject<Unit>();

  public void StartTutorialTapped()
  {
    tutorialInitiated.OnNext(Unit.Default);
  }
}

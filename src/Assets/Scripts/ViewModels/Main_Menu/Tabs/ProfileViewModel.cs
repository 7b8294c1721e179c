/*
 * Exposes the signed-in user's id and rating as observables, and runs a cancellable leaderboard
 * request whose results are published on leaderboardDataReady. Taps on
 * cancelLeaderboardRequestTapped are routed to CancelLeaderboardDataRequest through a subscription
 * made in the constructor and held in disposables. Only one leaderboard request subscription is
 * kept at a time.
 */
using System;
using UniRx;

public class ProfileViewModel {
    private readonly ServerAccessPoint serverAccessPoint;
    private readonly UserStateController userStateController;
    private System.IDisposable leaderboardDataSubscription;
    public CompositeDisposable disposables = new CompositeDisposable();
    public Subject<Unit> iapTapped = new Subject<Unit>();
    public Subject<Unit> leaderboardButtonTapped = new Subject<Unit>();
    public Subject<Unit> cancelLeaderboardRequestTapped = new Subject<Unit>();
    public Subject<LeaderboardResponseData> leaderboardDataReady = new Subject<LeaderboardResponseData>();

    public ProfileViewModel(
        ServerAccessPoint serverAccessPoint,
        UserStateController userStateController
    ) {
        this.serverAccessPoint = serverAccessPoint;
        this.userStateController = userStateController;
        cancelLeaderboardRequestTapped.Subscribe((_) => {
            this.CancelLeaderboardDataRequest();
        }).AddTo(disposables);
    }
    public IObservable<string> userId {
        // The id is read when userInitialized emits, so each emission yields the id current at
        // that moment.
        get { return userStateController.userInitialized.Select((_) => { return userStateController.user.id; }); }
    }
    public IObservable<float> rating {
        get {
            // StartWith makes the rating emit as soon as the user is initialized, then again on
            // each userStateChanged.
            return userStateController.userInitialized.SelectMany(
                (_) => { return userStateController.user.userStateChanged.StartWith(Unit.Default); }
            ).Select(
                (_) => { return userStateController.user.rating; }
            );
        }
    }
    public void CancelLeaderboardDataRequest() {
        if (leaderboardDataSubscription != null) {
            leaderboardDataSubscription.Dispose();
        }
    }
    public void RequestLeaderboardData() {
        // Disposing the previous request first keeps an older response from being published after
        // a newer request has started.
        this.CancelLeaderboardDataRequest();
        this.leaderboardDataSubscription = serverAccessPoint.SendLeaderboardRequest().Subscribe(
            (leaderboardData) => { leaderboardDataReady.OnNext(leaderboardData); }
        );
    }
}

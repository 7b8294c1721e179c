/*
 * Turns the repository's local and online games into an ordered list of active matches for a view,
 * and rebuilds that list whenever a board changes or a game is added or removed.
 * activeMatchesChanged merges these change streams and, as a side effect, stores a freshly sorted
 * snapshot. The count, index lookup and tap methods read that snapshot, so it only stays current
 * while something subscribes to activeMatchesChanged or activeMatchExists. Each match becomes an
 * ActiveMatchData built from the game's clock, turn, opponent and result streams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameModel;
using BravaNex;
using BravaNex.UIKit;
using UniRx;

public class ActiveMatchesViewModel
{
    private readonly GameRepository gameRepository;
    private List<Game> sortedGames = new List<Game>();

    public ActiveMatchesViewModel(GameRepository gameRepository)
    {
        this.gameRepository = gameRepository;
    }


    /// <summary>
    /// StartWith emits before activeMatchesChanged is subscribed, so the first value reads the
    /// previous snapshot, which starts empty. A false can therefore come before the value from the
    /// fresh sort.
    /// </summary>
    public IObservable<bool> activeMatchExists => activeMatchesChanged.StartWith(Unit.Default).Select(_ => numberOfActiveMatches > 0);


    public IObservable<Unit> activeMatchesChanged
    {
        get
        {
            var localGameObservables = BoardStateChangesOf(gameRepository.localGames);

            var onlineGameObservables = BoardStateChangesOf(gameRepository.onlineGames);

            var onlineGamesContentChanged = gameRepository.onlineGames.ObserveCountChanged().AsUnitObservable();
            var localGamesContentChanged = gameRepository.localGames.ObserveCountChanged().AsUnitObservable();

            var merge = Observable.Merge(
                    localGameObservables,
                    onlineGameObservables,
                    onlineGamesContentChanged,
                    localGamesContentChanged)
                .StartWith(Unit.Default);

            // Do runs before downstream observers, so they see the updated snapshot when notified.
            return merge
                .Do(_ => sortedGames = this.SortGames());
        }
    }


    // board changes of every game in the collection, followed again whenever games are added or removed
    private IObservable<Unit> BoardStateChangesOf(ReactiveCollection<Game> gameCollection)
    {
        // StartWith(0) builds the merged board streams once at subscription. Switch then drops the
        // old set's subscriptions each time the count changes and follows the new set.
        return gameCollection.ObserveCountChanged().StartWith(0)
            .Select(_ => gameCollection.Select(game => game.gameController.GetBoardStateChangedObservable()).Merge())
            .Switch();
    }

    public int numberOfActiveMatches => sortedGames.Count;

    public ActiveMatchData ActiveMatchAtIndex(int index)
    {
        return CreateMatchDataFromGame(sortedGames[index]);
    }


    /// <summary>
    /// The index refers to the last sorted snapshot, not the live collections.
    /// </summary>
    public void TappedActiveMatchAtIndex(int index)
    {
        ((Subject<Game>) gameTapped).OnNext(sortedGames[index]);
    }

    private List<Game> SortGames()
    {
        var localGames = SortGameSet(gameRepository.localGames);

        var onlineGames = SortGameSet(gameRepository.onlineGames);

        // Online games are listed before local ones.
        return onlineGames.Concat(localGames).ToList();
    }

    private IEnumerable<Game> SortGameSet(ReactiveCollection<Game> gameCollection)
    {
        // Games where it is the player's turn come first, because true sorts above false when
        // descending. Within each group, games are ordered by ascending remaining time, so a game
        // with 30 s left precedes one with 5 min.
        return gameCollection.GroupBy(game => game.gameController.IsPlayersTurn())
            .OrderByDescending(group => group.Key)
            .Select(group => SortGroup(group))
            .SelectMany(group => group);
    }

    private IOrderedEnumerable<Game> SortGroup(IGrouping<bool, Game> group)
    {
        return group.OrderBy(game =>
        {
            var currentTimes = game.gameController.GetProgress().clockTimes;
            // Uses the clock of the user's own colour.
            return game.info.userColor == PlayerColor.White ? currentTimes.white : currentTimes.black;
        });
    }

    public IObservable<Game> gameTapped = new Subject<Game>();

    private ActiveMatchData CreateMatchDataFromGame(Game game)
    {
        // Share lets both projections use a single subscription to clockTime.
        var sharedTime = game.gameController.clockTime.Share();

        var playerTime = sharedTime.Select(playerTime_opponentTime => playerTime_opponentTime.Item1);
        var opponentTime = sharedTime.Select(playerTime_opponentTime => playerTime_opponentTime.Item2);

        var activePlayerChanged = game.gameController.activePlayerChanged.StartWith(Unit.Default)
            .Select(_ => game.gameController.boardState.CurrentPlayer);
        var isOpponentsTurn = activePlayerChanged.Select(playerColor => playerColor != game.info.userColor);


        // Local games show no name, and online games with no opponent yet show a placeholder.
        var opponentNameOrPlaceholder = game.info.opponentId.Select(opponentId =>
        {
            if (game.online == false)
            {
                return string.Empty;
            }
            else if (opponentId == null)
            {
                return "Waiting for opponent...";
            }
            else
            {
                return opponentId;
            }
        });


        var isGameFinished = game.gameController.gameResultUpdated.Select(resultWithReason => resultWithReason.result != GameResult.Open);

        return new ActiveMatchData(
            gameId: game.info.gameId,
            opponentName: opponentNameOrPlaceholder,
            playerTime: playerTime,
            opponentTime: opponentTime,
            isOpponentsTurn: isOpponentsTurn,
            isLocalGame: !game.online,
            isGameFinished: isGameFinished
            );
    }
}

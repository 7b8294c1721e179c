/*
 * Immutable snapshot of one active match. Most of its state is exposed as observable streams, so
 * consumers subscribe for live updates, while the id and the local-game flag are fixed values.
 */
using System;
using UnityEngine;
using UniRx;

public class ActiveMatchData 
{
    public readonly string gameId;

    public readonly IObservable<string> opponentName;
    public readonly IObservable<System.TimeSpan> opponentTime;
    public readonly IObservable<System.TimeSpan> playerTime;
    public readonly IObservable<bool> isOpponentsTurn;
    public readonly bool isLocalGame;
    public readonly IObservable<bool> isGameFinished;

    public ActiveMatchData(
        string gameId, 
        IObservable<string> opponentName,
        IObservable<System.TimeSpan> opponentTime,
        IObservable<System.TimeSpan> playerTime,
        IObservable<bool> isOpponentsTurn,
        bool isLocalGame,
        IObservable<bool> isGameFinished)
    {
        // The constructor stores each reference exactly as given, with no null checks. Subscribers
        // must therefore handle whatever streams the caller passes in.
        this.gameId = gameId;
        this.opponentName = opponentName;
        this.opponentTime = opponentTime;
        this.playerTime = playerTime;
        this.isOpponentsTurn = isOpponentsTurn;
        this.isLocalGame = isLocalGame;
        this.isGameFinished = isGameFinished;
    }
}

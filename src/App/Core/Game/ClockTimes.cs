/*
 * Computes each player's remaining clock time from the timestamps of completed moves.
 * RemainingTime turns the timestamps into per-move durations and asks the rules which player and
 * phase each move index belongs to. It charges those moves according to the clock type, then
 * charges the time since the last move to whoever moves next.
 */
using System;
using System.Collections.Generic;
using BravaNex.DotNET;
using GameModel;
using System.Linq;

public class ClockTimesPair
{
    public ClockTimesPair(Double white, Double black)
    {
        this.white = white;
        this.black = black;
    }

    public Double white { get; private set; }
    public Double black { get; private set; }

    public static ClockTimesPair From(Dictionary<PlayerColor, TimeSpan> times)
    {
        return new ClockTimesPair(times[PlayerColor.White].TotalSeconds, times[PlayerColor.Black].TotalSeconds);
    }
}

public class ClockTimesCalculator
{
    private readonly Rules rules;

    /// <summary>
    /// How many changes of the moving player must pass before moves are charged to a clock.
    /// </summary>
    private readonly int turnsBeforeClockStart = 2;

    public ClockTimesCalculator(Rules rules)
    {
        this.rules = rules;
    }

    /// <summary>
    /// All times are in seconds. Nothing is clamped, so a player who has run over gets a negative
    /// value.
    /// </summary>
    public ClockTimesPair RemainingTime(Clock clock, double timeCreated, List<Double> moveTimes, double currentTime, BoardState boardSetup)
    {
        var indexOfClockStart = IndexOfFirstMoveWithRunningClock(boardSetup);

        var timeRemaining = new Dictionary<PlayerColor, TimeSpan>(){
            {PlayerColor.White, clock.startingTime},
            {PlayerColor.Black, clock.startingTime}
        };

        // IndexOfFirstMoveWithRunningClock is always at least 2, so past this check moveTimes has
        // entries for MoveLengths and Last below.
        if (moveTimes.Count < indexOfClockStart)
        {
            return ClockTimesPair.From(timeRemaining);
        }

        var moves = MoveLengths(timeCreated, moveTimes).ToList();
        if (clock.type == ClockType.Fischer)
        {
            for (int moveIndex = indexOfClockStart; moveIndex < moves.Count; moveIndex++)
            {
                var turnInfo = TurnInfoForMove(moveIndex, boardSetup);
                // Only Action-phase moves earn the increment; a Reaction move just loses its
                // duration.
                timeRemaining[turnInfo.currentPlayer] = timeRemaining[turnInfo.currentPlayer].Subtract(moves[moveIndex]).Add(turnInfo.phase == TurnPhase.Action ? clock.timeIncrement : TimeSpan.Zero);
            }
        }
        else if (clock.type == ClockType.Correspondence)
        {
            // Correspondence charges no earlier turns, only a just-finished Reaction move, to the
            // player who made it.
            var lastCompletedTurnInfo = TurnInfoForMove(moves.Count - 1, boardSetup);
            if (lastCompletedTurnInfo.phase == TurnPhase.Reaction)
            {
                timeRemaining[lastCompletedTurnInfo.currentPlayer] = timeRemaining[lastCompletedTurnInfo.currentPlayer].Subtract(moves.Last());
            }
        }

        var turnInfoForNextMove = TurnInfoForMove(moves.Count, boardSetup);
        // Time used so far on the move in progress.
        var timeSinceLastMove = TimeSpan.FromSeconds(currentTime - moveTimes.Last());
        timeRemaining[turnInfoForNextMove.currentPlayer] = timeRemaining[turnInfoForNextMove.currentPlayer].Subtract(timeSinceLastMove);

        return ClockTimesPair.From(timeRemaining);
    }

    /// <summary>
    /// Example: if the rules switch player every move, moves 1 and 2 each change player and the
    /// result is 2.
    /// </summary>
    public int IndexOfFirstMoveWithRunningClock(BoardState boardSetup)
    {
        var numberOfTurnChanges = 0;
        var moveIndex = 0;
        while (numberOfTurnChanges < turnsBeforeClockStart)
        {
            moveIndex += 1;
            var currentTurn = TurnInfoForMove(moveIndex, boardSetup);
            var previousTurn = TurnInfoForMove(moveIndex - 1, boardSetup);
            if (currentTurn.currentPlayer != previousTurn.currentPlayer)
            {
                numberOfTurnChanges += 1;
            }
        }
        return moveIndex;
    }

    /// <summary>
    /// Gaps between consecutive timestamps, the first measured from timeCreated; created 100 with
    /// times 130, 145, 190 gives 30, 15, 45.
    /// </summary>
    private List<TimeSpan> MoveLengths(Double timeCreated, List<Double> times)
    {
        var moves = Enumerable
            .Range(1, times.Count - 1)
            .Select(index => TimeSpan.FromSeconds(times[index] - times[index - 1]))
            .ToList();
        moves.Insert(0, TimeSpan.FromSeconds(times[0] - timeCreated));
        return moves;
    }

    /// <summary>
    /// Indices count from the setup's current player and phase.
    /// </summary>
    TurnInfo TurnInfoForMove(int moveIndex, BoardState boardSetup)
    {
        return rules.TurnInfoForMove(moveIndex, boardSetup.CurrentPlayer, boardSetup.turnPhase);
    }
}

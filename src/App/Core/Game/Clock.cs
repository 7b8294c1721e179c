/*
 * Chess clock that keeps each colour's stored remaining time and works out the side to move's live
 * time from the wall clock. Only the current player's stored time is charged, and only when the
 * clock is running. NextPlayer, Pause and SetTimes write elapsed time back into the dictionary or
 * reset the timestamp, so the stored values stay in step. Correspondence clocks reset a player's
 * time to the starting value after each move, and never allow more than that value.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using System;
using GameModel;

public class Clock
{
    readonly Dictionary<PlayerColor, TimeSpan> timeRemaining;

    public readonly ClockType type;
    private TimeSpan lastCheckedTime;
    public readonly TimeSpan startingTime;
    public readonly TimeSpan timeIncrement;

    public Clock(ClockType type, PlayerColor startingPlayer, TimeSpan totalTime, TimeSpan timeIncrement)
    {
        this.type = type;
        this.startingTime = totalTime;
        this.timeIncrement = timeIncrement;
        this.timeRemaining = new Dictionary<PlayerColor, TimeSpan>() { { PlayerColor.White, startingTime }, { PlayerColor.Black, startingTime } };
        this.currentPlayer = startingPlayer;
        this.isRunning = false;
    }

    public PlayerColor currentPlayer { get; private set; }
    public bool isRunning { get; private set; }

    /// <summary>
    /// The stored value alone is stale for the side to move, so live elapsed time is subtracted
    /// here without changing state.
    /// </summary>
    public TimeSpan WhiteTimeRemaining
    {
        get
        {
            return currentPlayer == PlayerColor.White ?
            timeRemaining[PlayerColor.White] - ElapsedTime() :
            timeRemaining[PlayerColor.White];
        }
    }

    public TimeSpan BlackTimeRemaining
    {
        get
        {
            return currentPlayer == PlayerColor.Black ?
            timeRemaining[PlayerColor.Black] - ElapsedTime() :
            timeRemaining[PlayerColor.Black];
        }
    }

    public void SetTimes(TimeSpan whiteTime, TimeSpan blackTime)
    {
        timeRemaining[PlayerColor.White] = ClampTime(whiteTime);
        timeRemaining[PlayerColor.Black] = ClampTime(blackTime);
        UpdateLastCheckedTime();
    }

    /// <summary>
    /// Resetting the timestamp first means time spent paused is not charged when the clock resumes.
    /// </summary>
    public void Start()
    {
        UpdateLastCheckedTime();
        isRunning = true;
    }

    public void Pause()
    {
        // Pause does not reset lastCheckedTime; elapsed time stays zero until Start sets a fresh
        // timestamp.
        timeRemaining[currentPlayer] -= ElapsedTime();
        isRunning = false;
    }

    /// <summary>
    /// Fischer-style example: white has 5:00, spends 10s, increment 2s, so white is left with 4:52.
    /// On a stopped clock elapsed time is zero, so only the increment applies.
    /// </summary>
    public void NextPlayer(bool shouldIncrement)
    {
        if (type == ClockType.Correspondence)
        {
            timeRemaining[currentPlayer] = startingTime;
        }
        else
        {
            timeRemaining[currentPlayer] -= ElapsedTime();
            if (shouldIncrement)
            {
                timeRemaining[currentPlayer] += timeIncrement;
            }
        }
        // The timestamp is reset before switching sides so the next player starts from zero
        // elapsed time.
        UpdateLastCheckedTime();
        currentPlayer = currentPlayer.Opposite();
    }

    TimeSpan ElapsedTime()
    {
        // Elapsed time counts only while running, measured from the last Start, SetTimes or
        // NextPlayer.
        return isRunning ? CurrentTime() - lastCheckedTime : TimeSpan.Zero;
    }

    TimeSpan CurrentTime()
    {
        return new TimeSpan(DateTime.UtcNow.Ticks);
    }

    void UpdateLastCheckedTime()
    {
        lastCheckedTime = CurrentTime();
    }

    /// <summary>
    /// For correspondence games, values above the starting time are capped. For example, with a
    /// 3-day start, 4 days becomes 3 days.
    /// </summary>
    TimeSpan ClampTime(TimeSpan time)
    {
        if (type != ClockType.Correspondence)
        {
            return time;
        }

        return time > startingTime ? startingTime : time;
    }
}

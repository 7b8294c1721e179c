/*
 * Holds a game's starting board, move list, result with reason, and clock times, and turns the
 * board, moves and result into a PGN game. The move text gets one entry per move, then a closing
 * game-end entry.
 */
using System.Collections.Generic;
using System.Linq;
using GameModel;

public struct GameProgress
{
    public readonly BoardState boardSetup;
    public readonly List<IMove> moves;
    public readonly GameResultWithReason resultWithReason;
    public readonly ClockTimesPair clockTimes;

    public GameProgress(BoardState boardSetup, List<IMove> moves, GameResultWithReason resultWithReason, ClockTimesPair clockTimes)
    {
        this.boardSetup = boardSetup;
        this.moves = moves;
        this.resultWithReason = resultWithReason;
        this.clockTimes = clockTimes;
    }

    /// <summary>
    /// Entries keep the list's move order, and the result entry is added after them so it closes
    /// the move text. The reason and clock times are not copied into the PGN game.
    /// </summary>
    public PGNGame BuildPGN()
    {
        var game = new PGNGame();
        game.boardSetup = boardSetup;
        game.result = resultWithReason.result;
        var entries = moves.Select(move => new SingleMoveEntry(move.CreatePGNMove()));
        game.moveTextList = new MoveTextEntryList();
        game.moveTextList.AddRange(entries);
        game.moveTextList.Add(new GameEndEntry(resultWithReason.result));
        return game;
    }
}

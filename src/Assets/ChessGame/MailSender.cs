/*
 * Exports a slice of the current game as PGN text into a new mail through a mailto link. Moves
 * before the start index are folded into the setup position, moves from the end index on are
 * dropped, and the two setters keep start no greater than end.
 */
using System;
using GameModel;
using UnityEngine;

public class MailSender
{
    private int startsWith;
    private int endsWith;
    GameFormatter formatter;

    public MailSender()
    {
        startsWith = 0;
        endsWith = 0;
        formatter = new GameFormatter();
    }

    public int StartsWith
    {
        set
        {
            startsWith = value;
            if (endsWith < value)
            {
                endsWith = value;
            }
        }
    }

    public int EndsWith
    {
        set
        {
            endsWith = value;
            if (startsWith > value)
            {
                startsWith = value;
            }
        }
    }

    string CreateMailText(GameProgress progress, GameResult gameResult)
    {
        PGNGame game = new PGNGame();
        game.result = GameResult.Open;
        BoardState setupBoardState = progress.boardSetup;
        BoardState boardState = new BoardState(setupBoardState);
        game.moveTextList = new MoveTextEntryList();

        progress.moves.ForEach((IMove move) =>
        {
            game.moveTextList.Add(new SingleMoveEntry(move.CreatePGNMove()));
        });
        // Keeps only the entries before endsWith. With 10 moves, start 3 and end 7, entries 0–6
        // stay; the next steps move 0–2 into playedPgnMoves and leave 3–6 for export.
        game.moveTextList.RemoveRange(endsWith, game.moveTextList.Count - endsWith);
        
        var entriesBeforeStart = game.moveTextList.GetRange(0, startsWith);
        game.moveTextList.RemoveRange(0, startsWith);

        MoveTextEntryList playedPgnMoves = new MoveTextEntryList();
        entriesBeforeStart.ForEach((MoveTextEntry element) => { playedPgnMoves.Add(element); });

        var clock = new Clock(ClockType.Fischer, PlayerColor.White, TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(5));
        var clockTimesCalculator = new ClockTimesCalculator(new Rules());

        // The controller is built from a copy of the setup board plus the moves before the start,
        // and its board state becomes the PGN setup position; the fixed Fischer clock is only
        // passed to its constructor.
        var controllerRecreation =
            new GameController(new AutoIncrementIdProvider(), new Rules(), clockTimesCalculator, boardState,
                playedPgnMoves, new GameResultWithReason(game.result, null), PlayerColor.White, clock);
        game.boardSetup = controllerRecreation.boardState;
        game.moveTextList.Add(new GameEndEntry(gameResult));

        return formatter.FormatGame(game);
    }

    public void ExportCurrentGame(GameProgress progress, GameResult gameResult)
    {
        var exportText = CreateMailText(progress, gameResult);
        Debug.Log(exportText);
        // EscapeURL turns spaces into '+', which a mailto body would show literally, so they are
        // rewritten as %20; the body opens with an encoded line break.
        var escaped = WWW.EscapeURL(exportText).Replace("+", "%20");
        string mailtoUrl = "mailto:?subject=PGNMoves&body=%0D%0A" + escaped;
        Application.OpenURL(mailtoUrl);
    }
}

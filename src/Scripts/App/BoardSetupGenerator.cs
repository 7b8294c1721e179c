/*
 * Produces a starting board state by parsing the default setup string and then replacing its
 * coloring. The coloring comes from BoardColoringGenerator, chosen by the requested setting.
 */
using BravaNex.DotNET;
using GameModel;

public class BoardSetupGenerator
{
    readonly FENParser parser;
    BoardColoringGenerator coloringGenerator;

    public BoardSetupGenerator(FENParser parser, BoardColoringGenerator coloringGenerator)
    {
        this.parser = parser;
        this.coloringGenerator = coloringGenerator;
    }

    public BoardState GenerateDefaultSetup()
    {
        var boardState = parser.GetBoardSetup(FormatterStrings.defaultSetup);
        // Each call parses a new state, so colorings are never shared between boards.
        boardState.coloring = coloringGenerator.GenerateTournamentRandom(new GridSize(boardState.Ranks, boardState.Files));
        return boardState;

    }

    public BoardState GenerateSetupForSettings(ColoringSetting coloringSetting)
    {
        var boardState = parser.GetBoardSetup(FormatterStrings.defaultSetup);
        var gridSize = new GridSize(boardState.Ranks, boardState.Files);
        // Any setting other than Pattern, including Random, gets the balanced tournament coloring.
        switch (coloringSetting)
        {
            case ColoringSetting.Random:
                boardState.coloring = coloringGenerator.GenerateTournamentRandom(gridSize);
                break;
            case ColoringSetting.Pattern:
                boardState.coloring = coloringGenerator.GenerateRandomPattern(gridSize);
                break;
            default:
                boardState.coloring = coloringGenerator.GenerateTournamentRandom(gridSize);
                break;
        }
        return boardState;
    }
}

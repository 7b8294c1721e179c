/*
 * Builds board colorings in four ways: independently random squares, balanced random halves, a
 * two-color checkerboard, or a named entry from a fixed table. Generated colors go to
 * BoardColoring as a list in bottom-left order, while table strings go to the parser instead.
 * Every random choice draws from the one Random passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;
using GameModel;

public partial class BoardColoringGenerator
{
    readonly Random random;
    readonly BoardColoringParser boardColoringParser;
    /// <summary>
    /// Keys are the names accepted by GeneratePattern; each value is handed unchanged to the
    /// parser.
    /// </summary>
    private readonly Dictionary<string, string> patterns = new Dictionary<string, string>()
    {
        { "Diagonals", "GYRPOBPO/BGYRBPOR/PBGYPORY/OPBGORYG/GYROGBPO/YROPYGBP/ROPBRYGB/OPBOPRYG" },
        { "Red river", "OOGGGYYB/YOOGPPPP/YYYGPOBB/RRRRROBB/BBORRRRR/BBOPGYYY/PPPPGOOY/BYYGGGOO" },
        { "Right angles", "BYRRGPPO/BYYRGGPO/OPGGRRYB/OPPBOYYB/BYYBOPPO/BYRRGGPO/OPGGRYYB/OPPGRRYB" },
        { "Loading", "ROBRGYPG/GOBRGYPR/YOBRGYPB/POBRGYPO/POBRGYPO/YOBRGYPB/GOBRGYPR/ROBRGYPG" },
        { "Target", "RGGGGGGR/RBBGGBBR/RBYYYYBR/YBYRRYBY/YBYRRYBY/RBYYYYBR/RBBGGBBR/RGGGGGGR" },
        { "Helix", "BRYBRYBR/YGPOGPOG/RORYBRYP/BPBGPOBO/YGYRBGRG/ROPGOPYP/BYRBYRBO/PGOPGOPG" },
        { "Bricks", "YRRRPPPO/OOGGGBBB/YYYRRRPP/POOOGGGB/BBYYYRRR/PPPOOOGG/GBBBYYYR/RRPPPOOO" },
        { "Beds", "BBBBPPPP/GGGBPGGG/YYYROYYY/RRRROOOO/PPPPBBBB/GGGPBGGG/YYYORYYY/OOOORRRR" },
        { "Ts", "GGGBPRRR/RGBBPPRG/RRPBPBGG/RPPPBBBG/PRRRGGGB/PPRGRGBB/PBGGRRPB/BBBGRPPP" },
        { "Chasing dots", "ORRGGBBO/ORRGYBBO/OYRGGBBO/PYPYYPPP/PPPYYPYP/OBBGGRYO/OBBYGRRO/OBBGGRRO" },
        { "Pacman", "PPPPBPPP/PBRBBBBP/PBPBPPBP/BBPBBPGP/POPBBPBB/PBPPBPBP/PBBBBYBP/PPPBPPPP" },
        { "Butterflyish", "RPBGGBPR/YYBGGBYY/YOBOOBOY/RRRPPRRR/PPPRRPPP/GBOBBOBG/GGOYYOGG/PROYYORP" },
        { "Kaleidoscope", "PPROBPRR/PBBYGOOR/RBGGYYOP/OYGPRYGB/BGYRPGYO/POYYGGBR/ROOGYBBP/RRPBORPP" },
        { "Oasis", "YGGYYYYY/GBBGGYYY/GBBBBGYY/YGGBBGYY/YYGBBGGY/YYGBBBBG/YYYGGBBG/YYYYYGGY" },
        { "Land and sea", "GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB/GGGGBBBB" },
        { "Zips", "YBYRYPYO/BYRYPYOY/YBYRYPYO/BYRYPYOY/YBYRYPYO/BYRYPYOY/YBYRYPYO/BYRYPYOY" },
        { "Retro", "PPPPGGGG/PBBBYYYG/PBPPGGYG/PBPBYGYG/GYGYBPBP/GYGGPPBP/GYYYBBBP/GGGGPPPP" },
        { "Crosses", "GGYGGRGG/GGYGGRGG/YYYYRRRR/GGYGGRGG/GGRGGYGG/RRRRYYYY/GGRGGYGG/GGRGGYGG" },
        { "Barcode", "BYBOBRBP/BYBOBRBP/BYBOBRBP/BYBOBRBP/PBRBOBYB/PBRBOBYB/PBRBOBYB/PBRBOBYB" },
        { "Demon Eye", "RPORROPR/RYOGGOYR/OOBYYBOO/RYYPPYYR/RYYPPYYR/OOBYYBOO/RYOGGOYR/RPORROPR" },
        { "Turtles", "GGGPBGGG/RRRPBOOO/GGGPBGGG/YYYPBYYY/YYYORYYY/GGGORGGG/BBBORPPP/GGGORGGG" },
        { "Watermelon", "GGGGGGGG/GYYYYYYG/GYOOOOYG/GYORROYG/GYORROYG/GYOOOOYG/GYYYYYYG/GGGGGGGG" },
    };

    public BoardColoringGenerator(Random random, BoardColoringParser boardColoringParser)
    {
        this.random = random;
        this.boardColoringParser = boardColoringParser;
    }

    /// <summary>
    /// Each square is chosen on its own, so color counts can be uneven.
    /// </summary>
    public BoardColoring GenerateRandom(GridSize size)
    {
        var colors = PossibleColors();
        var totalSquares = size.columns * size.rows;
        var squareColors = Enumerable
            .Range(0, totalSquares)
            .Select(_ => random.Next(0, colors.Count()))
            .Select(index => colors.ElementAt(index))
            .ToList();

        var coloring = new BoardColoring(size.columns, size.rows);
        coloring.SetColoringFromBottomLeft(squareColors);
        return coloring;
    }

    /// <summary>
    /// Each half spreads the colors evenly and the two halves are generated independently, so every
    /// color appears about equally often overall.
    /// </summary>
    public BoardColoring GenerateTournamentRandom(GridSize size)
    {
        var firstHalf = HalfOfSquareColorsForBoard(size);
        var secondHalf = HalfOfSquareColorsForBoard(size);

        // With an odd total, two halves of floor(n / 2) leave one square short; it gets a random
        // color at the end of the first half.
        var isOddNumberOfSquares = size.columns * size.rows % 2 == 1;
        if (isOddNumberOfSquares)
        {
            var colors = PossibleColors();
            var randomColor = colors.ElementAt(random.Next(colors.Count()));
            firstHalf.Add(randomColor);
        }

        var coloring = new BoardColoring(size.columns, size.rows);
        // The first half fills the first positions of the bottom-left ordering.
        coloring.SetColoringFromBottomLeft(firstHalf.Concat(secondHalf).ToList());
        return coloring;
    }

    public BoardColoring GenerateCheckerboardPattern(GridSize size)
    {
        var totalSquares = size.columns * size.rows;
        // index % columns is the column and index / columns the row; squares whose parities match
        // are Blue. With 8 columns, index 0 and index 9 are Blue, index 1 is White.
        var squareColors = Enumerable
            .Range(0, totalSquares)
            .Select(index => index % size.columns % 2 == index / size.columns % 2 ? SquareColor.Blue : SquareColor.White)
            .ToList();

        var coloring = new BoardColoring(size.columns, size.rows);
        coloring.SetColoringFromBottomLeft(squareColors);
        return coloring;
    }

    public BoardColoring GenerateRandomPattern(GridSize size)
    {
        // The table is only used for 8 by 8 boards; other sizes fall back to the checkerboard.
        if (size.columns != 8 || size.rows != 8)
        {
            return GenerateCheckerboardPattern(size);
        }

        // Picks one entry uniformly by position in the dictionary's enumeration.
        var pattern = patterns.ElementAt(random.Next(patterns.Count)).Value;

        return boardColoringParser.ParseBoardColoring(pattern);
    }

    public BoardColoring GeneratePattern(string patternName)
    {
        // An unknown name throws KeyNotFoundException from the dictionary.
        return boardColoringParser.ParseBoardColoring(patterns[patternName]);
    }

    List<SquareColor> HalfOfSquareColorsForBoard(GridSize size)
    {
        var colors = PossibleColors().ToList();
        var howManySquareColorsShouldBeGenerated = size.columns * size.rows / 2;

        // Shuffling first decides which colors get the extra copies when the count doesn't divide
        // evenly. For example, 32 squares and 6 colors give the first two shuffled colors 6
        // squares each and the rest 5.
        colors.Shuffle(random);
        var squareColors = Enumerable
            .Range(0, howManySquareColorsShouldBeGenerated)
            .Select(index => colors[index % colors.Count])
            .ToList();

        // Cycling leaves colors in a repeating order, so a second shuffle scatters their
        // positions.
        squareColors.Shuffle(random);
        return squareColors;
    }
}

using System.Collections.Generic;
using GameModel;

public partial class BoardColoringGenerator
{
    // the six colours of the game's boards
    IEnumerable<SquareColor> PossibleColors()
    {
        return new[] { SquareColor.Yellow, SquareColor.Blue, SquareColor.Green, SquareColor.Orange, SquareColor.Purple, SquareColor.Red };
    }
}

/*
 * Snapshot of move building: partial move data, highlight square sets, and the current phase.
 */
using System.Collections.Generic;
using GameModel;

public struct MoveGenerationState
{
    public MoveData moveData;
    public HashSet<Square> illegalReachableSquares;
    public HashSet<Square> availableSquares;
    public MoveGenerationPhase phase;
}

/*
 * Move that acts on a controller or placement, and yields its notation and target square.
 */
using GameModel;

public interface IMove
{
    void Perform(GameController gameController);
    PiecePlacement Perform(PiecePlacement piecePlacement, Direction direction);
    void Update(GameController gameController);
    PGNMove CreatePGNMove();
    Square TargetSquare();
}

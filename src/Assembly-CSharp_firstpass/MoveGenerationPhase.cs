/// <summary>
/// Stages of move building: nothing chosen, awaiting a target, awaiting a promotion piece,
/// complete.
/// </summary>
public enum MoveGenerationPhase
{
	Empty,
	NeedsTarget,
	NeedsPromotionPiece,
	Complete
}

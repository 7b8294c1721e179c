/*
 * A move as read or to be written, with each part optional and null when absent. ToString formats
 * it through MoveFormatter.
 */
namespace GameModel
{
	public enum MoveType
	{
		Simple,
		Capture,
		CaptureEnPassant,
		CastleKingSide,
		CastleQueenSide,
		Empty
	}

	public class PGNMove
	{
		public MoveType Type { get; set; }
		public PieceType? Piece { get; set; }
		public File? OriginFile { get; set; }
		public int? OriginRank { get; set; }
		public PieceType? TargetPiece { get; set; }
		public File? TargetFile { get; set; }
		public int? TargetRank { get; set; }
		public PieceType? PromotedPiece { get; set; }
		public bool IsCheck { get; set; }
		public bool IsDoubleCheck { get; set; }
		public bool IsCheckMate { get; set; }
		public MoveAnnotation? Annotation { get; set; }

		public override string ToString() { return new MoveFormatter().Format(this); }
	}
}

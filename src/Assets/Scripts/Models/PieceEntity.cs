/*
 * Pairs a game piece with an integer id; equality and hashing use only the id, so entities holding
 * different pieces still compare equal.
 */
using GameModel;

public class PieceEntity : System.IEquatable<PieceEntity>
{
	public readonly int id;
	public Piece piece;

	public PieceEntity(int id, Piece piece)
	{
		this.id = id;
		this.piece = piece;
	}

	public override int GetHashCode() { return id.GetHashCode(); }

	public override bool Equals(object obj) { return Equals(obj as PieceEntity); }

	public bool Equals(PieceEntity other) { return other != null && id == other.id; }

	/// <summary>
	/// The copy keeps the same id, so it equals the original.
	/// </summary>
	public PieceEntity Copy() { return new PieceEntity(id, Piece.From(piece.PieceType, piece.Color)); }
}

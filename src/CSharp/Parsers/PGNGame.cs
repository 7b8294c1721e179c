/*
 * Holds a game as read or to be written: event, result, board setup, and a move list of
 * SingleMoveEntry and GameEndEntry items. Each item's ToString gives the text GameFormatter
 * writes.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameModel
{
	public class PGNGame
	{
		public string eventName;
		public BoardState boardSetup;
		/// <summary>
		/// A game without a Result tag writes "*".
		/// </summary>
		public GameResult result = GameResult.Open;
		public MoveTextEntryList moveTextList = new MoveTextEntryList();

		public List<MoveTextEntry> singleMoveTextEntries
		{
			// Builds a new list on every read.
			get { return moveTextList.Where(entry => entry is SingleMoveEntry).ToList(); }
		}
	}

	public abstract class MoveTextEntry
	{
	}

	public class SingleMoveEntry : MoveTextEntry
	{
		public readonly PGNMove move;

		public SingleMoveEntry(PGNMove move) { this.move = move; }

		public override string ToString() { return move.ToString(); }
	}

	public class GameEndEntry : MoveTextEntry
	{
		public readonly GameResult result;

		public GameEndEntry(GameResult result) { this.result = result; }

		public override string ToString() { return FormatterStrings.gameResults[result]; }
	}

	public class MoveTextEntryList : List<MoveTextEntry>
	{
	}

	public enum TagType
	{
		Event,
		Date,
		Result,
		FEN,
		Color,
		Other
	}

	public class Tag
	{
		public readonly TagType type;
		public readonly string name;
		public readonly object value;

		Tag(TagType type, string name, object value)
		{
			this.type = type;
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// Create uses the enum name as the tag name; CreateOther keeps the given name with type
		/// Other.
		/// </summary>
		public static Tag Create(TagType type, object value) { return new Tag(type, type.ToString(), value); }

		public static Tag CreateOther(string name, object value) { return new Tag(TagType.Other, name, value); }
	}
}

/*
 * Reads a game in order: tags until TagParser returns null, then moves until MoveParser returns
 * null, then an optional result. Tag values are cast by tag type, so a FEN tag must carry a
 * BoardState and a Color tag a BoardColoring. A repeated tag replaces the earlier one, and Date
 * and Other tags are dropped.
 */
using BravaNex.DotNET;

namespace GameModel
{
	// <game> :: <tag>* <move>* <game-result>?
	public class GameParser
	{
		readonly BoardColoringGenerator coloringGenerator;
		readonly TagParser tagParser;
		readonly MoveParser moveParser;
		readonly GameResultParser gameResultParser;
		readonly FENParser fenParser;

		public GameParser(BoardColoringGenerator coloringGenerator)
		{
			this.coloringGenerator = coloringGenerator;
			tagParser = new TagParser();
			moveParser = new MoveParser();
			gameResultParser = new GameResultParser();
			fenParser = new FENParser();
		}

		public PGNGame ParseGame(string pgn)
		{
			var controller = new StringParserController(pgn);
			var game = new PGNGame();
			BoardColoring coloring = null;
			Tag tag;
			while ((tag = tagParser.ParseTag(controller)) != null)
			{
				switch (tag.type)
				{
					case TagType.Event:
						game.eventName = (string)tag.value;
						break;
					case TagType.Result:
						game.result = (GameResult)tag.value;
						break;
					case TagType.FEN:
						game.boardSetup = (BoardState)tag.value;
						break;
					case TagType.Color:
						coloring = (BoardColoring)tag.value;
						break;
				}
			}
			// without a FEN tag the game starts from the usual setup, without a Color tag on a random colouring
			game.boardSetup = game.boardSetup ?? fenParser.GetBoardSetup(FormatterStrings.defaultSetup);
			// The colouring is attached after all tags are read, so a Color tag works before or
			// after the FEN tag. The generator receives ranks first, then files.
			game.boardSetup.coloring = coloring ?? coloringGenerator.GenerateTournamentRandom(new GridSize(game.boardSetup.Ranks, game.boardSetup.Files));

			PGNMove move;
			while ((move = moveParser.ParseMove(controller)) != null)
				game.moveTextList.Add(new SingleMoveEntry(move));
			var result = gameResultParser.ParseGameResult(controller);
			// A trailing result becomes a GameEndEntry; game.result comes only from the Result
			// tag.
			if (result.HasValue)
				game.moveTextList.Add(new GameEndEntry(result.Value));
			return game;
		}
	}
}

/*
 * Holds a fixed catalogue of board puzzles, each pairing a title and a prompt with a PGN-style
 * game text, a difficulty, the side the player takes and a flag for controlling both sides. The
 * private constructor is only called from the static allChallenges initializer, so the whole set
 * is built once when the type is first used and no other code can add entries. Callers identify a
 * challenge by its position in that array: ChallengeCount gives the range, ChallengeAtIndex reads
 * one entry and IndexesOfChallengesWithDifficulty returns the positions that match a difficulty.
 * Nothing changes after initialization, but reordering or inserting entries changes which
 * challenge an index a caller holds points to.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using BravaNex.DotNET;

/// <summary>
/// Immutable record of one challenge; all fields are public readonly and set once in the
/// constructor.
/// </summary>
public class BundleChallenge {
	public readonly string title;
	public readonly string description;
	/// <summary>
	/// PGN-style text: bracketed header lines, a blank line, then space-separated tokens ending
	/// with the "*" terminator, which matches the Result header of "*". Every entry has a Color
	/// header of eight slash-separated groups of eight letters. Every entry except "#0001" also has
	/// a FEN header. Some tokens in the move text are the word "skipped" rather than moves. The
	/// "\n\n" form and the separate "\n" plus "\n" form used by different entries produce the same
	/// text.
	/// </summary>
	public readonly string pgn;
	/// <summary>
	/// In every entry shown, titles starting "#0" use VeryEasy, "#1" use Easy, "#2" use Medium and
	/// "#3" use Advanced; IndexesOfChallengesWithDifficulty filters on this field, not on the
	/// title.
	/// </summary>
	public readonly Difficulty difficulty;
	/// <summary>
	/// The side the player plays; the catalogue uses both White and Black, so code reading a
	/// challenge cannot assume White.
	/// </summary>
	public readonly GameModel.PlayerColor playerColor;
	/// <summary>
	/// Every entry passes false by name, so this is false for the whole catalogue and the
	/// constructor's default never comes into play.
	/// </summary>
	public readonly bool isPlayerControllingBothSides;

	/// <summary>
	/// Private, so instances exist only in allChallenges; readonly fields mean an instance cannot
	/// change after this runs.
	/// </summary>
	private BundleChallenge(string title, string description, string pgn, Difficulty difficulty, GameModel.PlayerColor playerColor, bool isPlayerControllingBothSides = false)
	{
		this.title = title;
		this.description = description;
		this.pgn = pgn;
		this.difficulty = difficulty;
		this.playerColor = playerColor;
		this.isPlayerControllingBothSides = isPlayerControllingBothSides;
	}

    /// <summary>
    /// Array position is the challenge's identity, and it does not follow title order: index 11 is
    /// "#2001", index 15 is "#3001", index 23 is "#0002". With the entries shown there are 34, at
    /// indexes 0 to 33. The readonly modifier fixes only the array reference; the array itself is
    /// reachable through this public field.
    /// </summary>
    public static readonly BundleChallenge[] allChallenges = new BundleChallenge[] {
		new BundleChallenge(
			"#0001",
			"Make a move to a colour they can't move to",
			"[Result \"*\"]\n"
			+ "[Color \"PYYGRPYG/PYRPOGPG/YRROBBOG/OBBROBYG/GOBBPYOB/OGBGROOR/GYYRRRYB/YPGORPPP\"]\n"
			+ "\n"
			+ " e4 skipped *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1001",
			"Win (when you have no colour to copy, you only get your 2nd move)",
			"[Result \"*\"]\n"
				+ "[Color \"YOGRROBG/PYBRRYGB/BOPPOPYY/OGPGBPRG/PYRPBPOP/RBOORGGP/ROYBOYGR/BGGRPYBY\"]\n"
				+ "[FEN \"8/8/8/8/8/4k3/8/3K4 - wA - - 0 1\"]\n\n"
				+ " Kc2 Kf2 skipped skipped Kd3 Ke2 skipped skipped KxKe2 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1002",
			"Use your two moves to capture their King",
			"[Result \"*\"]\n"
				+ "[Color \"GRYOYGBB/PORPYRBB/GOOGGBPP/PRYGYRBO/GRPORGBO/GRYPBPOY/BRBGBYRY/OYPYPOGO\"]\n"
				+ "[FEN \"4rb1r/p1pp1k1p/2n1pq1B/1p3p2/1P1P2P1/P1P2Q2/5P1P/RN2K1NR h6 wA KQ - 0 1\"]\n\n"
				+ " gxf5 exf5 RxKe1 *",
			Difficulty.Easy,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1003",
			"Force a piece into danger.",
			"[Result \"*\"]\n"
				+ "[Color \"ORORBOBO/GYRPBOGB/GPBBOYYP/RGGYPRPY/GYPRORPR/YBPORBYG/RGGBPOBP/BYOGBYOG\"]\n"
				+ "[FEN \"r1bqkb1r/p1pp1ppp/1pn1pn2/8/4PP2/PP6/2PPQKPP/RNB2BNR e2 wA k - 0 1\"]\n\n"
				+ " d3 Nxe4 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1004",
			"Save your King",
			"[Result \"*\"]\n"
				+ "[Color \"BPYPYOPY/GBOYGYOG/BRPPGOYB/RGRRRBOG/PPBOOGGO/YGPPGYOR/BOYGBOPY/RYRYBBRR\"]\n"
				+ "[FEN \"r1b2rk1/pppp1qpp/8/4p3/3nP3/N1P3PP/PP6/R2QKBNR e5 bA KQ - 0 1\"]\n\n"
				+ " QxBf1 KxQf1 Nf3 NxNf3 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1005",
			"Trap their King by forcing it into Check",
			"[Result \"*\"]\n"
				+ "[Color \"RRBYGOOP/ORPPBBPB/YYYGOYBG/OGPRRGPG/OPPOGPBB/RGGBYRYB/GOBBPPYR/ORPOYGYR\"]\n"
				+ "[FEN \"8/8/3n1k1p/p1b4P/P6P/1P6/1K6/8 f6 bA - - 0 1\"]\n\n"
				+ " Bd4 Ka1 *",
			Difficulty.Easy,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1006",
			"Double capture into Check",
			"[Result \"*\"]\n"
				+ "[Color \"OGYGPPBR/BGORRYYY/PPYBORBP/GOBORRGB/POPGOYPR/OBGBRPOR/YPRRGBYO/BBBOGGYY\"]\n"
				+ "[FEN \"3k3r/5p1p/2pb4/p3rPp1/3Pn1P1/1qPK3P/7Q/R1B4R d6 bA - - 0 1\"]\n\n"
				+ " Rb5 KxNe4 QxBd6 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1007",
			"Trap their King",
			"[Result \"*\"]\n"
				+ "[Color \"BRYRPBBY/GOBPGYYB/GGRBPROP/OPROOGPY/ORBYYYPO/RGPBBPGO/POORYRGG/BRGBRYPO\"]\n"
				+ "[FEN \"8/6br/5pp1/k3p3/4P1pP/8/P1R1N3/R5K1 c2 wA - - 0 1\"]\n\n"
				+ " Rb1 Kb4 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1008",
			"Capture their Queen ",
			"[Result \"*\"]\n"
				+ "[Color \"BYORYORO/GBPYBRRO/PGGPPYGB/RBGOYRGP/PPOPYBOB/GPYYBORB/RORBBRPY/YRGGOYGG\"]\n"
				+ "[FEN \"r2q1kn1/1ppb2p1/2n1p2r/p4pbp/2PP3P/P1N1P1P1/RB3P2/2Q1KB1R c3 wA K - 0 1\"]\n\n"
				+ " hxBg5 Qxg5 Re8 e4 QxQg5 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1009",
			"Capture",
			"[Result \"*\"]\n"
				+ "[Color \"YOGGGBBR/PPBPYRYB/BGOOPYOO/RBGRPYRR/GOOBYPOB/ORBBPGGP/PRGRYYYR/ORPBGPBY\"]\n"
				+ "[FEN \"8/3R2p1/1k4P1/p1p1p3/8/3P4/2n2K2/8 f2 bR - - 0 1\"]\n\n"
				+ " e4 Kc6 Rd6 dxe4 skipped KxRd6 *",
			Difficulty.Easy,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1010",
			"Trap their King",
			"[Result \"*\"]\n"
				+ "[Color \"BOOOBPGY/BBPRPOGY/RYBBYGRY/PGPRRPOG/PGOBOPRR/GPOBYOBB/YBGORYPG/YRRRYGPB\"]\n"
				+ "[FEN \"3r3r/p1k1p2p/5p1b/1B1p4/1n1Pb3/2B4P/P6N/R3K1R1 b4 bA - - 0 1\"]\n\n"
				+ " Be3 Kf2 *",
			Difficulty.Easy,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2001",
			"Save your King",
			"[Result \"*\"]\n"
				+ "[Color \"ORORBOBO/GYRPBOGB/GPBBOYYP/RGGYPRPY/GYPRORPR/YBPORBYG/RGGBPOBP/BYOGBYOG\"]\n"
				+ "[FEN \"2r5/5Qpk/3p3p/8/1P1nP2P/r1P2R1K/6R1/8 f3 wA - - 0 1\"]\n\n"
				+ " Qxg7 KxQg7 NxRf3 Rd2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2002",
			"Capture their King",
			"[Result \"*\"]\n"
				+ "[Color \"YOGGGBBR/PPBPYRYB/BGOOPYOO/RBGRPYRR/GOOBYPOB/OYBBPGGP/PRGRYYYR/ORPBGPBY\"]\n"
				+ "[FEN \"8/6p1/4k1P1/p1p1P3/3n4/3K4/8/8 e6 bA - - 0 1\"]\n\n"
				+ " a4 Kc2 skipped skipped NxKc2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2003",
			"Threaten",
			"[Result \"*\"]\n"
				+ "[Color \"ORYPYPOO/YPGPPOYB/RBBGRGPO/YGBYGRBR/YYPYGGGO/RBBRPROO/OGPGRBYO/RPBBPORY\"]\n"
				+ "[FEN \"2k5/1b1p3r/p4q1b/2B1p3/2PnP1P1/1P1P2QB/5P2/2K4R g3 wA - - 0 1\"]\n\n"
				+ " g5 Bxg5 Ne2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2004",
			"Capture",
			"[Result \"*\"]\n"
				+ "[Color \"ORBRGBBY/GRYGGRBO/BOYYPOPB/PGPRPOPY/BBOBPOPP/YGGYRROB/RBRGGGOY/YRBOPPYY\"]\n"
				+ "[FEN \"rnbqkbnr/ppp2ppp/3p4/4p3/4P3/3P4/PPP2PPP/RNBQKBNR d3 wA KQkq be6 0 1\"]\n\n"
				+ " Nf3 d5 f6 c4 exd5 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3001",
			"Trap",
			"[Result \"*\"]\n"
				+ "[Color \"OYROBRBY/PRGRGGOP/OOOGGRRB/BYPPPBYP/BYGBGGOG/YBBOBOYO/PRPROYRY/RPRPGBPP\"]\n"
				+ "[FEN \"8/4q1k1/1R5p/pP5P/P4K2/8/8/2B5 f4 wA - - 0 1\"]\n\n"
				+ " Rb8 Qb4 Kf7 Ke4 Rh8 Qa3 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2005",
			"Save your Knight ",
			"[Result \"*\"]\n"
				+ "[Color \"GGRPBYRO/BGYOPRBB/RYRGYPPG/OYBYOOPP/GGRPBPPR/YYPBROOO/BOBYGRGY/BYOROGPP\"]\n"
				+ "[FEN \"rnbqkbnr/1p2ppp1/p7/2pP3p/2P2P1P/8/PP1P2P1/RNBQKBNR h4 bR KQkq bh6 wf3 0 1\"]\n\n"
				+ " Nc6 Bg4 Nc3 Be2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3002",
			"Win",
			"[Result \"*\"]\n"
				+ "[Color \"PGROPGPO/RYBYOGBP/RPBGBBYY/ROGOYBRP/BYOOGGRB/BBGPRROY/GYPOYPPB/GRYYPORO\"]\n"
				+ "[FEN \"8/1b3k2/p5p1/4P1p1/3P4/2K5/8/8 - wA - - 0 1\"]\n\n"
				+ " Kc4 Bd5 Ke6 Kb3 skipped skipped BxKb3 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2006",
			"Capture and protect",
			"[Result \"*\"]\n"
				+ "[Color \"PYGGGBBB/YOBPYRYP/GGRBOPYP/OOPRROYR/YORRPGRG/RGGOYRYY/OBPBGPBY/OBOBPYGP\"]\n"
				+ "[FEN \"1r4n1/4k1Q1/b1n5/ppP1pppP/8/P4P2/R3BK2/6NR b8 bA - - 0 1\"]\n\n"
				+ " Ke6 Bxb5 a4 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3003",
			"Trap their Queen",
			"[Result \"*\"]\n"
				+ "[Color \"OOYRRGPP/PRPOROBG/YBYPBBYO/OGGPBGYR/PGYPBRYO/RPYGGYPO/BPOORBOG/RGYRGBBY\"]\n"
				+ "[FEN \"2b1k1nr/r1p2p1p/p1nq2p1/1pp1p3/B3P3/2P1BPQ1/PP4PP/RN3KNR e3 wA k bb6 0 1\"]\n\n"
				+ " Bb3 Nd4 c4 Bxc4 cxNd4 Qd5 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2007",
			"Capture their Queen",
			"[Result \"*\"]\n"
				+ "[Color \"BPBRRPOB/PPOBGPRB/ROPYYGGG/YORRYYGO/OPOYYPOG/RBRGGBYG/BYRGPORP/OYRRYBBP\"]\n"
				+ "[FEN \"r1b1kb1r/p1pn1ppp/1p3nq1/4p3/1P1P2P1/2P1QP2/P4K1P/RNB2BNR g6 wR kq - 0 1\"]\n\n"
				+ " Bd3 Kf1 skipped QxBd3 QxQd3 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2008",
			"Revealed capture",
			"[Result \"*\"]\n"
				+ "[Color \"PYBYORBR/RGPGBBGR/OOPRGPYO/GBBGOYPY/PBRBYPRB/PGYGGGYP/RBBRRYPG/OOOYOYOP\"]\n"
				+ "[FEN \"1r2k2r/p2pn2p/b1p1p1pb/qp2Np2/3P3P/2N1P1P1/PPB2P2/R1B1K2R a6 bA KQk - 0 1\"]\n\n"
				+ " b4 Nb5 a4 g5 BxNb5 axBb5 RxQa5 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2009",
			"Trap and threaten",
			"[Result \"*\"]\n"
				+ "[Color \"RYPOBYPY/GGRBRGRP/BYPPPYBR/OGBOGOYO/RYBGPPYO/OGRGOBBO/YBRPOYPO/RPBRGGYY\"]\n"
				+ "[FEN \"1nbqkb1r/5p1p/1p1p1np1/r1p1p3/2P1P1P1/3P1P2/P2BN2P/RN1QKB1R d6 bA KQk - 0 1\"]\n\n"
				+ " h5 gxh5 Bg5 Ng4 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#0002",
			"Trap their King by forcing it to move next to your King",
			"[Result \"*\"]\n"
			+ "[Color \"GGGBPRRR/RGBBPPRG/RRPBPBGG/RPPPBBBG/PRRRGGGB/PPRGRGBB/PBGGRRPB/BBBGRPPP\"]\n"
			+ "[FEN \"8/5p2/1b6/1k6/3K4/2B2P2/8/8 b6 bA - - 0 1\"]\n"
			+ "\n"
			+ " Kc6 Kd5 *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#1011",
			"Trap their King",
			"[Result \"*\"]\n"
				+ "[Color \"ROBRGYPG/GOBRGYPR/YOBRGYPB/POBRGYPO/POBRGYPO/YOBRGYPB/GOBRGYPR/ROBRGYPG\"]\n"
				+ "[FEN \"8/1k6/7p/1p5P/pP2N3/4B3/6K1/1R6 b1 wA - - 0 1\"]\n\n"
				+ " Kh1 Ka7 *",
			Difficulty.Easy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#0003",
			"Make a double capture.",
			"[Result \"*\"]\n"
			+ "[Color \"ROBRGYPG/GOBRGYPR/YOBRGYPB/POBRGYPO/POBRGYPO/YOBRGYPB/GOBRGYPR/ROBRGYPG\"]\n"
			+ "[FEN \"1kr5/6pp/1p6/p3pp1P/6P1/bP1r1P1R/3B1K2/3R2N1 a3 bA - - 0 1\"]\n"
			+ "\n"
			+ " fxg4 fxg4 RxRd3 *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3004",
			"Protect and capture",
			"[Result \"*\"]\n"
				+ "[Color \"RYYPYRBG/BRPGBBPB/YPGOOYGO/GROPBORR/BYPBBGGO/YORRYPGG/ORYPGBGO/POPPRYBR\"]\n"
				+ "[FEN \"3rk1r1/2N4p/p2pp2b/1p6/PP5P/5n2/q5PR/5BK1 f3 bA - - 0 1\"]\n\n"
				+ " Kd7 g3 RxQa2 Nxh4 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2010",
			"Protect and trap",
			"[Result \"*\"]\n"
				+ "[Color \"BRYBRYBR/YGPOGPOG/RORYBRYP/BPBGPOBO/YGYRBGRG/ROPGOPYP/BYRBYRBO/PGOPGOPG\"]\n"
				+ "[FEN \"8/8/1q4k1/2p5/2N1pP2/2P1P3/2RK4/8 g6 bA - - 0 1\"]\n\n"
				+ " Qb1 Ke1 Re2 Qb2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#2011",
			"Win",
			"[Result \"*\"]\n"
				+ "[Color \"ROBRGYPG/GOBRGYPR/YOBRGYPB/POBRGYPO/POBRGYPO/YOBRGYPB/GOBRGYPR/ROBRGYPG\"]\n"
				+ "[FEN \"r1bqk2r/p2p1ppp/1p1bpn2/2p5/2PnP2P/2NP1P2/PP1B2P1/R2QKBNR b6 bA KQkq wh3 0 1\"]\n\n"
				+ " Bg3 a4 Ke2 NxKe2 *",
			Difficulty.Medium,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3005",
			"Threats and captures",
			"[Result \"*\"]\n"
				+ "[Color \"BYRRGPPO/BYYRGGPO/OPGGRRYB/OPPBOYYB/BYYBOPPO/BYRRGGPO/OPGGRYYB/OPPGRRYB\"]\n"
				+ "[FEN \"1rbqkbnr/p3p2p/2p3p1/2P2p2/PP1n3P/6P1/2QP1PB1/RNB1K1NR c6 wR KQk - 0 1\"]\n\n"
				+ " Bxc6 b5 Bg7 Kf7 Nf3 Qc4 Bb7 Kf8 Bb2 NxNd4 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#3006",
			"Capture all of their pieces ",
			"[Result \"*\"]\n"
				+ "[Color \"GGGBPRRR/RGBBPPRG/RRPBPBGG/RPPPBBBG/PRRRGGGB/PPRGRGBB/PBGGRRPB/BBBGRPPP\"]\n"
				+ "[FEN \"2r5/5k2/8/6P1/5PP1/8/6K1/8 f4 bR - - 0 1\"]\n\n"
				+ " Kg6 Rc4 Kf2 f5 Kxf5 Rxg4 Kf3 skipped skipped Kxg5 Kg3 skipped skipped RxKg3 *",
			Difficulty.Advanced,
			GameModel.PlayerColor.Black,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#0004",
			"Trap and capture their Bishop",
			"[Result \"*\"]\n"
			+ "[Color \"PPPPBPPP/PBRBBBBP/PBPBPPBP/BBPBBPGP/POPBBPBB/PBPPBPBP/PBBBBYBP/PPPBPPPP\"]\n"
			+ "[FEN \"rnbqkbnr/pppp1p1p/4p1p1/8/8/P3P3/1PPP1PPP/RNBQKBNR e3 wA KQkq - 0 1\"]\n"
			+ "\n"
			+ " b4 Bxb4 g5 skipped axBb4 *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#0005",
			"Save your King",
			"[Result \"*\"]\n"
			+ "[Color \"GGGPBGGG/RRRPBOOO/GGGPBGGG/YYYPBYYY/YYYORYYY/GGGORGGG/BBBORPPP/GGGORGGG\"]\n"
			+ "[FEN \"rn4nr/2p1k1b1/1pq5/pP5p/4p1p1/N1PPB3/P4PPP/1R2K2R a5 bA K ba6 0 1\"]\n"
			+ "\n"
			+ " Qxc3 O-O *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
		new BundleChallenge(
			"#0006",
			"Force their King to move into check",
			"[Result \"*\"]\n"
			+ "[Color \"BYBOBRBP/BYBOBRBP/BYBOBRBP/BYBOBRBP/PBRBOBYB/PBRBOBYB/PBRBOBYB/PBRBOBYB\"]\n"
			+ "[FEN \"rn1qkbnr/1pp1p3/3p1p1p/p4bp1/2BP4/NP2P2P/P1P3P1/R1BQK1NR b3 wA KQkq - 0 1\"]\n"
			+ "\n"
			+ " c3 Kf7 *",
			Difficulty.VeryEasy,
			GameModel.PlayerColor.White,
			isPlayerControllingBothSides: false
		),
	};

	/// <summary>
	/// Plain array lookup with no check of its own: an index below 0 or at ChallengeCount() or
	/// above makes the array access throw IndexOutOfRangeException. For example,
	/// ChallengeAtIndex(0) gives "#0001" and ChallengeAtIndex(34) throws.
	/// </summary>
	public static BundleChallenge ChallengeAtIndex(int index)
	{
		return allChallenges[index];
	}

	/// <summary>
	/// Array length, 34 for the entries shown; valid arguments to ChallengeAtIndex run from 0 to
	/// this value minus one.
	/// </summary>
	public static int ChallengeCount()
	{
		return allChallenges.Length;
	}

	/// <summary>
	/// Scans the whole catalogue on every call and returns positions, not challenges, so results
	/// feed straight into ChallengeAtIndex. Example: VeryEasy gives {0, 23, 25, 31, 32, 33}, and
	/// Advanced gives {15, 17, 19, 26, 29, 30}. A difficulty no entry uses gives an empty set.
	/// </summary>
	public static HashSet<int> IndexesOfChallengesWithDifficulty(Difficulty difficulty)
	{
		// Enumerable.Range yields every position from 0 to the array's count minus one, and
		// Count() on an array equals Length. Where keeps the positions whose entry has the
		// requested difficulty. Because the result is a HashSet, enumerating it does not promise
		// ascending order, so sort the set before relying on index order.
		return Enumerable.Range(0, allChallenges.Count()).Where(index => allChallenges[index].difficulty == difficulty).ToSet();
	}
}

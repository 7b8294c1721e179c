using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using UniRx;
using Xunit;

// Online play through the game server stand-in, started here: this process's game is played through Player, a second
// device (the game as its own process on its own data folder) through its console.
public class OnlineTests : IDisposable
{
	// a side of an online game: runs console commands (each given a moment) and gives the screen then
	delegate string Side(params string[] commands);

	/// <summary>
	/// Player's frames are stepped without real time passing, so the 150 ms sleep before each
	/// command gives the server and the other process time to answer. With no commands, a short
	/// wait still runs so a fresh screen is read.
	/// </summary>
	static readonly Side here = commands => { foreach (var c in commands.DefaultIfEmpty("wait 0.05")) { Thread.Sleep(150); Player.Do(c); } return Program.Show(); };

	class Device : IDisposable
	{
		readonly Process game;
		readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public Device(string server)
		{
			// The other device runs this same assembly as its own process, driven through its
			// standard input and output.
			var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["COLOURCHESS_DATA"] = Path.Combine(Path.GetTempPath(), "colourchess-device-" + Guid.NewGuid());
			start.Environment["COLOURCHESS_SERVER_URL"] = server;
			game = Process.Start(start);
			// Null data means the output has ended. It is turned into a "commands:" line so Do
			// stops at once instead of waiting out its 30 seconds.
			game.OutputDataReceived += (_, e) => lines.Add(e.Data ?? "commands: (ended)");
			game.BeginOutputReadLine();
			// Standard error is read too, so its pipe never fills and stalls the game.
			game.BeginErrorReadLine();
			// A new data folder is a first start, which asks for consent before anything else can
			// be tapped.
			Tap(Do, Until(Do, "I agree"), "I agree");
		}

		// the commands, half a second after each, then show; the line that an unknown command prints ends what show printed
		public string Do(params string[] commands)
		{
			// A "wait" command already sets its own pause; every other command gets half a second
			// after it.
			foreach (var command in commands) game.StandardInput.WriteLine(command.StartsWith("wait") ? command : command + "\nwait 0.5");
			game.StandardInput.WriteLine("show\nend");
			var screen = "";
			// Each screen waits at most 30 seconds per line, and the timeout carries whatever was
			// read so far.
			for (string line; lines.TryTake(out line, 30000) ? !line.StartsWith("commands:") : throw new TimeoutException(screen); ) screen += line + "\n";
			return screen;
		}

		public void Dispose() => game.Kill();
	}

	readonly GameServer server = new GameServer();
	readonly int port;
	Device there;

	public OnlineTests()
	{
		// Port 0 lets the system pick a free port. The listener is stopped so the server can bind
		// that port.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server.Start(port);
		// This process's game reads the variable, so it uses the same server as the device.
		Environment.SetEnvironmentVariable("COLOURCHESS_SERVER_URL", url);
	}

	string url => $"ws://127.0.0.1:{port}/server";

	public void Dispose()
	{
		// Only Match creates the device, so tests without an opponent have none.
		there?.Dispose();
		server.Stop();
	}

	// taps the element for the text once the screen shows it taking taps (not in a transition)
	static string Tap(Side side, string screen, string text)
	{
		// Player.Number throws while the text isn't shown. Each failure is retried on a fresh
		// screen, and once 30 seconds have passed the exception goes out.
		for (var end = DateTime.Now.AddSeconds(30); ; screen = side("wait 0.3"))
			try { return side("tap " + Player.Number(text, screen)); }
			catch (Exception) when (DateTime.Now < end) { }
	}

	// the screen once it shows the text (or no longer shows it: gone), in the part of it that view gives (all by default)
	static string Until(Side side, string text, bool gone = false, Func<string, string> view = null)
	{
		view ??= screen => screen;
		var screen = side();
		// The loop ends early as soon as the view matches; otherwise the assert below reports the
		// last screen.
		for (var end = DateTime.Now.AddSeconds(30); view(screen).Contains(text) == gone && DateTime.Now < end; ) screen = side("wait 0.3");
		Assert.True(view(screen).Contains(text) != gone, $"{(gone ? "still" : "no")} \"{text}\" in:\n{screen}");
		return screen;
	}

	// this game, started anew on its data folder (a new device when none, where it gives consent)
	static string Start(string data = null)
	{
		var folder = Player.Start(data);
		// Only a new device asks for consent; a restart on an existing folder goes straight home.
		if (data == null) Tap(here, Until(here, "I agree"), "I agree");
		Until(here, "Create game");
		return folder;
	}

	// the side asks for an online game with the settings of the Create game tab as they first are
	static string Ask(Side side)
	{
		var screen = side();
		// Tapping "Create game" while its tab is open would close it. The tab is opened only when
		// the accept button isn't already showing.
		return Tap(side, screen.Contains("AcceptButton") ? screen : Tap(side, screen, "Create game"), "AcceptButton");
	}

	// the second device asks for a game, then this one: both open the game screen with the other's name; gives whether
	// this one plays white (the other black)
	bool Match()
	{
		there = new Device(url);
		// The device asks first and is left searching, so this side's request finds it.
		Assert.Contains("Finding opponent...", Ask(there.Do));
		Ask(here);
		string name(Side side) => Regex.Match(Until(side, "Opponent name \"player"), "Opponent name \"(player\\d+)").Groups[1].Value;
		Assert.NotEqual(name(here), name(there.Do));
		// The board is turned for black, so an unturned corner square means this side plays white.
		return GameObject.Find("Square (0,0)").transform.localEulerAngles.z == 0;
	}

	// the squares of a screen with what each holds, and the pieces on them
	static IEnumerable<(string name, string body)> Squares(string screen) =>
		Regex.Matches(screen, @"\] (Square \(\d,\d\))((\n  .*)*)").Select(m => (m.Groups[1].Value, m.Groups[2].Value));

	/// <summary>
	/// An occupied square becomes its name followed by whether its piece is black, e.g. "Square
	/// (0,1)False".
	/// </summary>
	static string Pieces(string screen) => string.Join(" ", Squares(screen).Where(s => s.body.Contains("_Fill>")).Select(s => s.name + s.body.Contains("_Fill> #000000")));

	// the side plays its turn: it taps its pieces (pawns and knights first; not the one it just moved, which may not move
	// again) until one shows a square that it may go to (not greyed for its colour) and goes there, until its pieces can't
	// be selected; then the other side's board shows the same
	static void Turn(Side side, bool white, Side other)
	{
		var end = DateTime.Now.AddSeconds(60);
		for (string moved = null, screen; ; Assert.True(DateTime.Now < end, "no move"))
		{
			screen = side("wait 0.5");
			// A black fill is a black piece. The piece just moved is left out because it may not
			// move again.
			var pieces = Squares(screen).Where(s => s.name != moved && s.body.Contains("_Fill>") && s.body.Contains("_Fill> #000000") != white);
			// False sorts before true, so pawns and knights come first. The list is copied because
			// screen changes as pieces are tapped.
			foreach (var piece in pieces.OrderBy(s => !Regex.IsMatch(s.body, "Pawn|Knight")).Select(s => s.name).ToList())
			{
				screen = Tap(side, screen, piece);
				// A tap that selects nothing means this side can't move any more pieces this turn.
				if (!screen.Contains("SelectedPieceIndicator")) break;
				// Multiline makes "$" match the end of each line. The indicator counts only when
				// its fill line ends right there or after a single colour.
				var to = Squares(screen).FirstOrDefault(s => Regex.IsMatch(s.body, "AllowedMoveIndicator_Fill>( #\\w+)?$", RegexOptions.Multiline)).name;
				if (to == null) continue;
				// The moved piece now stands on "to", and that square is skipped on the next pass.
				Tap(side, screen, moved = to);
				break;
			}
			// Several pieces may move in one turn; the turn ends only once something has moved and
			// nothing is selected.
			if (moved != null && !screen.Contains("SelectedPieceIndicator")) break;
		}
		// Squares are compared by name and colour only, so both boards must hold the same pieces
		// on the same squares.
		Until(other, Pieces(side()), view: Pieces);
	}

	static string Menu(Side side, string button) => Tap(side, Tap(side, Until(side, "] View <MenuButton>"), "MenuButton"), button);

	/// <summary>
	/// Clock texts such as "4:05" become seconds (245). They are sorted so both screens' lists pair
	/// up whichever side shows which clock where.
	/// </summary>
	static int[] Clocks(string screen) => Regex.Matches(screen, "\"(\\d+):(\\d\\d)\"").Select(m => int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value)).OrderBy(t => t).ToArray();

	[Fact]
	public void StartSendsInitAndThePushTokenAndTheProfileTabShowsTheUserAndRating()
	{
		var log = new StringWriter();
		// The server logs from its own threads, so the writer is synchronized.
		Console.SetError(TextWriter.Synchronized(log));
		Start();
		Assert.Matches("player1 1000 .* -> 0", log.ToString());
		Assert.Matches("player1 1001 .* -> 0", log.ToString());
		Tap(here, here(), "Profile");
		Assert.Contains("\"1500\"", Until(here, "\"player1\""));
	}

	[Fact]
	public void TheLeaderboardButtonOpensTheLeaderboardWithTheUserWhichEscapeCloses()
	{
		Start();
		Tap(here, here(), "Profile");
		Tap(here, here(), "LeaderboardButton");
		Assert.Contains("Rating \"1500\"", Until(here, "PlayerName \"player1\""));
		Assert.Contains("LeaderboardButton", here("wait 1", "key escape"));
	}

	[Fact]
	public void CancelAndEscapeCloseTheLeaderboardSpinnerAndARequestMadeWhileTheServerIsDownIsResentWhenItIsBack()
	{
		Start();
		Tap(here, here(), "Profile");
		// The server goes down before the tap, so the request is made while no server answers.
		server.Stop();
		Assert.Contains("Fetching leaderboard...", Tap(here, here(), "LeaderboardButton"));
		Tap(here, here(), "CancelButtonView");
		Tap(here, here(), "LeaderboardButton");
		Assert.Contains("LeaderboardButton", here("key escape"));
		// This request is left pending and must be sent again once the server restarts on the same
		// port.
		Tap(here, here(), "LeaderboardButton");
		server.Start(port);
		Until(here, "PlayerName \"player1\"");
		Assert.Contains("LeaderboardButton", here("wait 1", "key escape"));
	}

	// the game's network classes on a socket of their own: a timeout claimed in a game that isn't there is refused, a send before the socket is open errs
	[Fact]
	public void ARequestAnsweredWithAnErrorStatusGivesItsFallback()
	{
		Start();
		var socket = new ObservableWebSocket(url);
		var access = new ServerAccessPoint(new ServerCommunicationController(socket, new BravaNex.DotNET.DataCompressor(), new DeviceIdProvider(), new ScheduledEventsEmitter(), ServerCommunicationConfiguration.Default), new ServerState());
		bool? timedOut = null;
		Exception sendError = null;
		// This send is made before ConnectAsync, so it must fail.
		socket.SendAsync(new byte[] { 1 }).Subscribe(_ => { }, error => sendError = error);
		// The timeout request is sent only after the socket reports it is open.
		socket.GetConnectionOpenedObservable().SelectMany(_ => access.SendTimeoutRequest("no such game", "player1")).Subscribe(answer => timedOut = answer);
		socket.ConnectAsync();
		// After 10 seconds timedOut may still be null, and the assert then fails.
		for (var end = DateTime.Now.AddSeconds(10); timedOut == null && DateTime.Now < end; ) here("wait 0.2");
		Assert.False(timedOut);
		Assert.IsType<InvalidOperationException>(sendError);
	}

	[Fact]
	public void AnOpponentIsFoundAfterACancelledSearchAndAResignationEndsBothGames()
	{
		Start();
		Assert.Contains("Finding opponent...", Ask(here));
		// A search can be cancelled; the matching below must still find the device.
		Assert.DoesNotContain("Finding opponent...", Tap(here, here(), "CancelButtonView"));
		var (white, black) = Match() ? (here, (Side)there.Do) : (there.Do, here);
		Menu(black, "Resign");
		Assert.Contains("resignation", Until(black, "YOU LOSE"));
		Assert.Contains("resignation", Until(white, "YOU WIN"));
		Tap(here, here(), "Main menu");
		Until(here, "Active matches", gone: true);
	}

	[Fact]
	public void MovesAndDrawOffersReachTheOtherGameWithClocksInStep()
	{
		Start();
		var isWhite = Match();
		var (white, black) = isWhite ? (here, (Side)there.Do) : (there.Do, here);
		Turn(white, true, black);
		Menu(white, "Offer draw");
		Until(black, "Draw offer");
		// Black moving answers the draw offer, which then goes from black's screen.
		Turn(black, false, white);
		Until(black, "Draw offer", gone: true);
		Assert.DoesNotContain("(disabled)", Tap(white, white(), "MenuButton"));
		white("key escape");
		Turn(white, true, black);
		// Each pair of clocks, one from each screen, may differ by at most 3 seconds.
		Assert.All(Clocks(white()).Zip(Clocks(black())), t => Assert.InRange(t.First - t.Second, -3, 3));
		Menu(black, "Offer draw");
		Until(white, "Draw offer");
		Menu(white, "Accept draw");
		Assert.Contains("agreed", Until(white, "DRAW"));
		Assert.Contains("agreed", Until(black, "DRAW"));
		Tap(here, here(), "Main menu");
		Until(here, "Active matches", gone: true);
	}

	[Fact]
	public void OnlineGamesAreListedInActiveMatchesAfterARestartAndOpenFromThereWhereAClockAtZeroEndsTheGame()
	{
		var data = Start();
		var isWhite = Match();
		var (white, black) = isWhite ? (here, (Side)there.Do) : (there.Do, here);
		Turn(white, true, black);
		Turn(black, false, white);
		Menu(here, "Main menu");
		Tap(here, Until(here, "Active matches"), "Active matches");
		Assert.Contains("TextOpponentName \"player", here());
		// Two turns were played, so white is to move. With the server 1000 seconds ahead, white's
		// clock is at zero, and white is the side that loses.
		server.secondsAhead = 1000;
		// Restarting on the same folder keeps the listed game, with no consent asked.
		Start(data);
		Tap(here, Tap(here, Until(here, "Active matches"), "Active matches"), "ActiveMatchCell");
		Assert.Contains(isWhite ? "YOU LOSE" : "YOU WIN", Until(here, "time out"));
		Tap(here, here(), "Main menu");
		Until(here, "Active matches", gone: true);
	}

	[Fact]
	public void AnUnmatchedCorrespondenceGameCanBeAborted()
	{
		var data = Start();
		var screen = Tap(here, here(), "Create game");
		// There is no second device here, so the game asked for after this drag stays unmatched.
		here($"drag {Player.Number("24h", screen)} -300 0");
		Tap(here, here(), "AcceptButton");
		Menu(here, "Abort");
		Until(here, "Active matches", gone: true);
		Start(data);
		Tap(here, here(), "Profile");
		Assert.DoesNotContain("Active matches", Until(here, "\"player1\""));
	}
}

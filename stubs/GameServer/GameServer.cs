// Stand-in for the game's server: a WebSocket server on ws://127.0.0.1:PORT/server that keeps users and games in memory
// and speaks the protocol of src/ (ServerCommunicationController, ServerAccessPoint): each message is gzip of UTF-8 JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ionic.Zlib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServerStandIn
{
	public class GameServer
	{
		class Refused : Exception { public Refused(string status) : base(status) {} }

		class Connection : WebSocketBehavior
		{
			public GameServer server;
			protected override void OnMessage(MessageEventArgs e) { lock (server) server.Receive(ID, e.RawData); }
			protected override void OnClose(CloseEventArgs e) { lock (server) server.userOfSession.Remove(ID); }
		}

		readonly Dictionary<string, string> userOfDevice = new Dictionary<string, string>(), userOfSession = new Dictionary<string, string>(), pushTokens = new Dictionary<string, string>();
		readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>(), games = new Dictionary<string, JObject>();
		readonly Dictionary<string, byte[]> answers = new Dictionary<string, byte[]>();
		readonly Random random = new Random();
		WebSocketServer socket;

		public static void Main(string[] args)
		{
			int port = int.Parse(args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("COLOURCHESS_SERVER_PORT") ?? "8000");
			new GameServer().Start(port);
			Console.WriteLine("Game server stand-in listening on ws://127.0.0.1:" + port + "/server");
			Thread.Sleep(Timeout.Infinite);
		}

		public GameServer Start(int port)
		{
			socket = new WebSocketServer(IPAddress.Loopback, port);
			socket.AddWebSocketService<Connection>("/server", connection => connection.server = this);
			socket.Start();
			return this;
		}

		public void Stop() => socket.Stop();

		public double secondsAhead; // how far the server's clock runs ahead (a test lets time pass)
		double Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 + secondsAhead;

		static byte[] Message(string status, string type, string requestId, object data) =>
			GZipStream.CompressBuffer(Encoding.UTF8.GetBytes(new JObject { ["status"] = status, ["response_type"] = type, ["request_id"] = requestId,
				["data"] = data == null ? JValue.CreateNull() : JToken.FromObject(data) }.ToString(Formatting.None)));

		void SendTo(string sessionId, byte[] bytes)
		{
			try { socket.WebSocketServices["/server"].Sessions.SendTo(bytes, sessionId); } catch (Exception e) { Console.Error.WriteLine(e.Message); }
		}

		void Push(string userId, string type, object data)
		{
			foreach (var session in userOfSession.Where(s => userId != null && s.Value == userId).Select(s => s.Key).ToList())
				SendTo(session, Message("0", type, "", data));
		}

		void Receive(string sessionId, byte[] bytes)
		{
			JObject message;
			try { message = JObject.Parse(Encoding.UTF8.GetString(GZipStream.UncompressBuffer(bytes))); }
			catch (Exception) { SendTo(sessionId, Message("104", "", "", null)); return; }
			string device = (string)message["header"]?["udid"], userId = null;
			if (device != null && !userOfDevice.TryGetValue(device, out userId))
			{
				userOfDevice[device] = userId = "player" + (users.Count + 1);
				users[userId] = JObject.FromObject(new { user_id = userId, install_version = (string)message["header"]["version"], version = (string)message["header"]["version"],
					active_games = new string[0], won_games = new string[0], draw_games = new string[0], lost_games = new string[0],
					rating = new { rating = 1500.0, deviation = 350.0, volatility = 0.06 } });
			}
			if (userId != null) userOfSession[sessionId] = userId;
			foreach (var request in (message["requests"] as JArray ?? new JArray()).OfType<JObject>())
			{
				string id = (string)request["request_id"] ?? "", type = (string)request["request_type"];
				if (!answers.TryGetValue(id, out var answer))
				{
					string status = "0";
					object data = null;
					try { data = userId == null ? throw new Refused("1") : Answer(userId, type, request["data"] as JObject ?? new JObject()); }
					catch (Refused refused) { status = refused.Message; }
					catch (Exception) { status = "2"; }
					Console.Error.WriteLine(userId + " " + type + " " + id + " -> " + status);
					answers[id] = answer = Message(status, "", id, data);
				}
				SendTo(sessionId, answer);
			}
		}

		JArray List(string userId, string name) => (JArray)users[userId][name];

		static string Opponent(JObject game, string userId) => (string)game["host"] == userId ? (string)game["player"] : (string)game["host"];

		JObject Game(JToken uuid, string userId, bool open = true, bool matched = true)
		{
			if (!games.TryGetValue((string)uuid ?? "", out var game) || ((string)game["host"] != userId && (string)game["player"] != userId)
				|| (open && game["winner"].Type != JTokenType.Null) || (matched && game["player"].Type == JTokenType.Null))
				throw new Refused("1");
			return game;
		}

		void End(JObject game, string winner, object endGameType)
		{
			game["winner"] = winner;
			game["end_game_type"] = JToken.FromObject(endGameType);
			game["draw_request"] = null;
			foreach (var side in new[] { (string)game["host"], (string)game["player"] })
				List(side, winner == "draw" ? "draw_games" : winner == side ? "won_games" : "lost_games").Add(game["uuid"]);
		}

		object Answer(string userId, string type, JObject data)
		{
			JObject user = users[userId], game;
			switch (type)
			{
				case "1000": // init
					return new { server_time = Now, user_state = user, user_id = userId, active_games = List(userId, "active_games").Select(id => games[(string)id]) };
				case "1001": // pushToken
					pushTokens[userId] = (string)data["token"];
					return null;
				case "1008": // createOrJoinGame
					game = games.Values.FirstOrDefault(g => g["player"].Type == JTokenType.Null && (string)g["host"] != userId && g["winner"].Type == JTokenType.Null
						&& (string)g["configuration"]["timer"] == (string)data["timer"] && JToken.DeepEquals(g["configuration"]["coloring"], data["coloring"])
						&& (bool)g["configuration"]["host_rated"] == (bool)data["rated"]
						&& (data["color"] == null || data["color"].Type == JTokenType.Null || !JToken.DeepEquals(data["color"], g["configuration"]["host_color"])));
					if (game != null)
					{
						game["player"] = userId;
						game["configuration"]["player_rating"] = user["rating"]["rating"];
						game["configuration"]["player_rated"] = data["rated"];
						if (game["next"].Type == JTokenType.Null)
						{
							var setupSide = Regex.Match((string)game["board_state"] ?? "", "\\[FEN \"\\S+ \\S+ ([wb])").Groups[1].Value == "b" ? 0 : 1;
							game["next"] = ((JArray)game["times"]).Count > 0 || (int)game["configuration"]["host_color"] != setupSide ? userId : (string)game["host"];
						}
						List(userId, "active_games").Add(game["uuid"]);
						Push((string)game["host"], "1011", new { game_state = game });
						return new { game_state = game };
					}
					var uuid = Guid.NewGuid().ToString();
					games[uuid] = game = JObject.FromObject(new { uuid, host = userId, player = (string)null, board_state = (string)data["board_setup"],
						configuration = new { timer = data["timer"], coloring = data["coloring"], host_rating = user["rating"]["rating"],
							host_color = data["color"] == null || data["color"].Type == JTokenType.Null ? random.Next(2) : (int)data["color"],
							host_rated = data["rated"], player_rating = 0.0, player_rated = false },
						time_created = Now, next = (string)null, times = new double[0], winner = (string)null, draw_request = (string)null, end_game_type = (string)null });
					List(userId, "active_games").Add(uuid);
					return new { game_state = game };
				case "1009": // deleteGame
					game = Game(data["game_uuid"], userId, matched: false);
					if (game["player"].Type != JTokenType.Null) throw new Refused("1");
					games.Remove((string)game["uuid"]);
					List(userId, "active_games").Where(id => (string)id == (string)game["uuid"]).ToList().ForEach(id => id.Remove());
					return null;
				case "1010": // makeMove
					var state = (JObject)data["game_state"];
					game = Game(state?["uuid"], userId, matched: false);
					if (game["next"].Type != JTokenType.Null && (string)game["next"] != userId) throw new Refused("1");
					foreach (var key in new[] { "board_state", "next", "winner", "end_game_type" }) game[key] = state[key]?.DeepClone();
					var time = Now;
					((JArray)game["times"]).Add(time);
					if (game["winner"].Type != JTokenType.Null) End(game, (string)game["winner"], game["end_game_type"]);
					Push(Opponent(game, userId), "1010", new { game_state = game });
					return new { timestamp = time };
				case "1011": // draw
					game = Game(data["game_uuid"], userId);
					var opponent = Opponent(game, userId);
					bool draw = (bool)data["draw"];
					if (draw && (string)game["draw_request"] == opponent) End(game, "draw", "DrawRequest");
					else game["draw_request"] = draw ? userId : null;
					Push(opponent, "1012", new { draw, game_uuid = game["uuid"] });
					return null;
				case "1012": // resign
					game = Game(data["game_uuid"], userId);
					End(game, Opponent(game, userId), "Resign");
					Push(Opponent(game, userId), "1013", new { game_uuid = game["uuid"] });
					return null;
				case "1013": // getLeaderboard
					return new { players = users.Values.OrderByDescending(u => (double)u["rating"]["rating"])
						.Select((u, rank) => new { rank, user_id = u["user_id"], rating = u["rating"]["rating"] }) };
				case "1014": // timeout
					game = Game(data["game_uuid"], userId, open: false);
					string loser = (string)data["user_id"], winner = loser == (string)game["host"] || loser == (string)game["player"] ? Opponent(game, loser) : null;
					if (game["winner"].Type == JTokenType.Null && (string)game["next"] == loser && winner != null) End(game, winner, "TimeOut");
					else if ((string)game["winner"] != winner || (string)game["end_game_type"] != "TimeOut" || winner == null) throw new Refused("1");
					return null;
				case "1015": // getUserState
					return users.TryGetValue((string)data["user_id"] ?? "", out var other) ? new { user_state = other } : throw new Refused("1");
				case "1017": // completeActiveMatch
					game = Game(data["game_uuid"], userId, open: false);
					if (game["winner"].Type == JTokenType.Null) throw new Refused("1");
					List(userId, "active_games").Where(id => (string)id == (string)game["uuid"]).ToList().ForEach(id => id.Remove());
					return null;
				default:
					throw new Refused("102");
			}
		}
	}
}

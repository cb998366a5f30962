/*
 * Stand-in for the game's score server ("GameCenter"), which WBGameCenter calls over HTTP.
 * A small HTTP server on loopback that keeps players and scores in a file (in memory when given
 * none) and answers, for any path ending in the script's name (so a base URL like
 * http://127.0.0.1:8090/GameCenter works):
 *
 *   register2.php?identityID=&userName=&faceID=&playerID=
 *       the player already registered with that faceID, else the player with that playerID, now
 *       linked to faceID and named userName (when given), else a new player (name userName, or
 *       "Guest<id>" when empty):               <message status="YES"><user id=".." name=".."/></message>
 *   submit2.php?identityID=&disciplineID=&playerID=&score=&save=YES|NO
 *       records the score with its date; with save=YES it also drops the player's earlier scores in
 *       that discipline, so this one becomes their highest:           <message status="YES"/>
 *   getScore2.php?identityID=&disciplineID=&playerID=&period=today|week|month|alltime
 *       each player's best score of the period (today: this calendar day; week, month: the last 7,
 *       30 days), highest first (earlier first on a tie), the first 20, and the asking player's own
 *       entry (rank "-" and score 0 when they have none in the period):
 *       <message status="YES"><scoreUser name score rank facebookId pid/><score name score rank facebookId pid/>...</message>
 *   changeUsername.php?identityID=&userName=&faceID=&playerID=
 *       renames the player:                     <message status="YES"><user id=".." name=".."/></message>
 *
 * A missing or bad parameter, or an unknown player, gets <message status="NO"/>.
 * Run: dotnet run --project stubs/GameCenter [PORT] (else GAMECENTER_PORT, else 8090), keeping its
 * data in GAMECENTER_DATA_FILE (default gamecenter-data.json), so that a restart keeps players and
 * scores; tests can reference this project and call GameCenterServer.Start(port, file) / Stop().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;

public static class GameCenterServer
{
	class Data
	{
		public List<Player> Players = new List<Player>();
		public List<Entry> Entries = new List<Entry>();
	}

	class Player
	{
		public string Id;
		public string Name;
		public string FaceId;
	}

	class Entry
	{
		public string PlayerId;
		public int Discipline;
		public long Score;
		public DateTime Date;
	}

	const int TopCount = 20;

	static readonly object gate = new object();
	static HttpListener listener;
	static List<Player> players = new List<Player>();
	static List<Entry> entries = new List<Entry>();
	static int lastId;
	static string dataFile;
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

	// The address it listens on, e.g. "http://127.0.0.1:8090/" (null when stopped).
	public static string Url { get; private set; }

	// Starts a server on 127.0.0.1:port (0: a free port) with the players and scores of the file
	// (empty without one) and gives the port.
	public static int Start(int port, string file = null)
	{
		lock (gate)
		{
			if (listener != null)
				throw new InvalidOperationException("The game center is already running at " + Url);
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			dataFile = file;
			Data data = file != null && System.IO.File.Exists(file) ? JsonSerializer.Deserialize<Data>(System.IO.File.ReadAllText(file), json) : new Data();
			players = data.Players;
			entries = data.Entries;
			lastId = players.Count;
			Url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			HttpListener running = listener;
			Thread thread = new Thread(() => Serve(running));
			thread.IsBackground = true;
			thread.Start();
			return port;
		}
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener == null)
				return;
			listener.Close();
			listener = null;
			Url = null;
		}
	}

	static void Serve(HttpListener running)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = running.GetContext();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				return;
			}
			try
			{
				int status;
				string body;
				lock (gate)
					body = Answer(context.Request.RawUrl, out status);
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is System.IO.IOException)
			{
				// The client went away; serve the next one.
			}
		}
	}

	static string Answer(string rawUrl, out int status)
	{
		status = 200;
		string path = rawUrl;
		Dictionary<string, string> args = new Dictionary<string, string>();
		int q = rawUrl.IndexOf('?');
		if (q >= 0)
		{
			path = rawUrl.Substring(0, q);
			foreach (string pair in rawUrl.Substring(q + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
		}
		path = "/" + path.ToLowerInvariant().TrimStart('/');
		bool game = Arg(args, "identityID") != "";
		XElement answer = null;
		if (path.EndsWith("/register2.php"))
			answer = game ? Register(Arg(args, "userName"), Arg(args, "faceID"), Arg(args, "playerID")) : null;
		else if (path.EndsWith("/submit2.php"))
			answer = game ? Submit(Arg(args, "playerID"), Arg(args, "disciplineID"), Arg(args, "score"), Arg(args, "save")) : null;
		else if (path.EndsWith("/getscore2.php"))
			answer = game ? GetScores(Arg(args, "playerID"), Arg(args, "disciplineID"), Arg(args, "period")) : null;
		else if (path.EndsWith("/changeusername.php"))
			answer = game ? ChangeUsername(Arg(args, "playerID"), Arg(args, "userName")) : null;
		else
			status = 404;
		if (answer == null)
			answer = Message("NO");
		else if (dataFile != null && !path.EndsWith("/getscore2.php"))
			System.IO.File.WriteAllText(dataFile, JsonSerializer.Serialize(new Data { Players = players, Entries = entries }, json));
		return answer.ToString(SaveOptions.DisableFormatting);
	}

	static string Arg(Dictionary<string, string> args, string name)
	{
		string value;
		return args.TryGetValue(name, out value) ? value.Trim() : "";
	}

	static XElement Message(string status)
	{
		return new XElement("message", new XAttribute("status", status));
	}

	static XElement UserMessage(Player p)
	{
		return new XElement("message", new XAttribute("status", "YES"),
			new XElement("user", new XAttribute("id", p.Id), new XAttribute("name", p.Name)));
	}

	static XElement Register(string userName, string faceId, string playerId)
	{
		Player p = faceId == "" ? null : players.FirstOrDefault(x => x.FaceId == faceId);
		if (p == null && (p = players.FirstOrDefault(x => x.Id == playerId)) != null)
		{
			p.FaceId = faceId;
			if (userName != "")
				p.Name = userName;
		}
		if (p == null)
		{
			lastId++;
			p = new Player { Id = lastId.ToString(), Name = userName != "" ? userName : "Guest" + lastId, FaceId = faceId };
			players.Add(p);
		}
		return UserMessage(p);
	}

	static XElement ChangeUsername(string playerId, string userName)
	{
		Player p = players.FirstOrDefault(x => x.Id == playerId);
		if (p == null || userName == "")
			return null;
		p.Name = userName;
		return UserMessage(p);
	}

	static XElement Submit(string playerId, string disciplineText, string scoreText, string save)
	{
		int discipline;
		long score;
		if (!players.Any(x => x.Id == playerId) || !int.TryParse(disciplineText, out discipline) || !long.TryParse(scoreText, out score))
			return null;
		if (save.Equals("YES", StringComparison.OrdinalIgnoreCase))
			entries.RemoveAll(e => e.PlayerId == playerId && e.Discipline == discipline);
		entries.Add(new Entry { PlayerId = playerId, Discipline = discipline, Score = score, Date = DateTime.Now });
		return Message("YES");
	}

	static XElement GetScores(string playerId, string disciplineText, string period)
	{
		int discipline;
		Player asking = players.FirstOrDefault(x => x.Id == playerId);
		if (asking == null || !int.TryParse(disciplineText, out discipline))
			return null;
		DateTime now = DateTime.Now;
		DateTime since;
		switch (period.ToLowerInvariant())
		{
			case "today": since = now.Date; break;
			case "week": since = now.AddDays(-7); break;
			case "month": since = now.AddDays(-30); break;
			case "alltime": since = DateTime.MinValue; break;
			default: return null;
		}
		// Each player's best entry of the period, highest first, the earlier first on a tie.
		List<Entry> best = entries
			.Where(e => e.Discipline == discipline && e.Date >= since)
			.GroupBy(e => e.PlayerId)
			.Select(g => g.OrderByDescending(e => e.Score).ThenBy(e => e.Date).First())
			.OrderByDescending(e => e.Score).ThenBy(e => e.Date)
			.ToList();
		XElement answer = Message("YES");
		int own = best.FindIndex(e => e.PlayerId == asking.Id);
		answer.Add(ScoreElement("scoreUser", asking, own >= 0 ? best[own].Score : 0, own >= 0 ? (own + 1).ToString() : "-"));
		for (int i = 0; i < best.Count && i < TopCount; i++)
			answer.Add(ScoreElement("score", players.First(x => x.Id == best[i].PlayerId), best[i].Score, (i + 1).ToString()));
		return answer;
	}

	static XElement ScoreElement(string tag, Player p, long score, string rank)
	{
		return new XElement(tag,
			new XAttribute("name", p.Name),
			new XAttribute("score", score),
			new XAttribute("rank", rank),
			new XAttribute("facebookId", p.FaceId),
			new XAttribute("pid", p.Id));
	}
}

static class Program
{
	public static void Main(string[] args)
	{
		int port = 8090;
		string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMECENTER_PORT");
		if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
		{
			Console.Error.WriteLine("GameCenter: the port must be a number, not \"" + setting + "\"");
			Environment.Exit(2);
		}
		port = GameCenterServer.Start(port, Environment.GetEnvironmentVariable("GAMECENTER_DATA_FILE") ?? "gamecenter-data.json");
		Console.WriteLine("GameCenter listening on " + GameCenterServer.Url + " (base URL " + GameCenterServer.Url + "GameCenter)");
		Thread.Sleep(Timeout.Infinite);
	}
}

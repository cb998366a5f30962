/*
 * Stand-in for the Facebook sign-in SDK (static class FB, FBResult, HttpMethod): no network;
 * signing in signs in the local user named by a setting, and the graph calls are answered from
 * that user, their friends and the scores posted through it. Callbacks run before the call returns.
 * As the SDK keeps its token, the sign-in is kept in the PlayerPrefs file across launches until Logout.
 *
 * Setting: the environment variable FB_USER, read at each Login and at Init, holds key=value parts split by ';':
 *   id=100000000000001;name=Local Player;friends=2001:Ann:500,2002:Bob:300;permissions=publish_actions,user_friends
 *   id           the user's id (needed)
 *   name         the user's name (default: "Player " + id)
 *   friends      friends who play the game, split by ',', each id:name[:score]
 *   permissions  what the user grants the app, split by ','; without this part the user grants
 *                whatever Login asks for. public_profile is always granted.
 * Without FB_USER (or without its id) Login fails: the result has Error set and IsLoggedIn stays false.
 *
 * Scores posted with API("/me/scores", HttpMethod.POST, ..., {"score": "N"}) are kept in memory,
 * or, when FB_SCORES_FILE names a file, in that file as JSON { "userId": score, ... }.
 *
 * Graph paths answered (a query string after '?' is ignored):
 *   GET  /me                -> {"id":"..","name":".."}
 *   GET  /me/permissions    -> {"data":[{"permission":"..","status":"granted"},..]}
 *   GET  /app/scores        -> the user's and (with user_friends) the friends' scores:
 *                              {"data":[{"user":{"id":"..","name":".."},"score":N},..]}, highest first
 *   POST /me/scores         -> records the user's score (needs publish_actions); answers {"success":true}
 * AppRequest answers {"request":"ID","to":["id",..]}: the ids asked, or every friend when none are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

public enum HttpMethod
{
	GET,
	POST
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	class Friend
	{
		public string Id;
		public string Name;
	}

	static string userName;
	static List<Friend> friends = new List<Friend>();
	static List<string> granted = new List<string>();
	static Dictionary<string, long> settingScores = new Dictionary<string, long>();
	static Dictionary<string, long> postedScores = new Dictionary<string, long>();
	static int requestCount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";

	// Where the SDK keeps its sign-in on the device: "id|scope" in the PlayerPrefs file, until Logout.
	const string KeptSignIn = "FB stand-in sign-in";

	// Restores the kept sign-in while FB_USER still names that user.
	public static void Init(Action onInit)
	{
		IsInitialized = true;
		string[] kept = UnityEngine.PlayerPrefs.GetString(KeptSignIn).Split('|');
		if (kept.Length == 2 && SignIn(kept[1]) == null && UserId != kept[0])
			Forget();
		if (onInit != null)
			onInit();
	}

	// permissions: the scope asked for, split by ','.
	public static void Login(string permissions, Action<FBResult> callback)
	{
		string error = null;
		if (!IsInitialized)
			error = "FB.Init has not been called.";
		else
			error = SignIn(permissions ?? "");
		if (error == null)
			UnityEngine.PlayerPrefs.SetString(KeptSignIn, UserId + "|" + (permissions ?? ""));
		if (callback != null)
			callback(new FBResult(null, error));
	}

	public static void Logout()
	{
		UnityEngine.PlayerPrefs.SetString(KeptSignIn, "");
		Forget();
	}

	static void Forget()
	{
		IsLoggedIn = false;
		UserId = "";
		userName = null;
		friends.Clear();
		granted.Clear();
		settingScores.Clear();
	}

	public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
	{
		FBResult result;
		try
		{
			result = new FBResult(Graph(query ?? "", method, formData ?? new Dictionary<string, string>()));
		}
		catch (Exception e)
		{
			result = new FBResult(JsonSerializer.Serialize(new { error = new { message = e.Message } }), e.Message);
		}
		if (callback != null)
			callback(result);
	}

	public static void AppRequest(string message, string[] to, Action<FBResult> callback)
	{
		FBResult result;
		if (!IsLoggedIn)
			result = new FBResult(null, "The user is not logged in.");
		else
		{
			string[] ids = to != null && to.Length > 0 ? to : friends.Select(f => f.Id).ToArray();
			requestCount++;
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "request", (1000 + requestCount).ToString() }, { "to", ids } }));
		}
		if (callback != null)
			callback(result);
	}

	// Reads FB_USER and signs its user in; gives the error text when it cannot.
	static string SignIn(string scope)
	{
		string setting = Environment.GetEnvironmentVariable("FB_USER");
		if (string.IsNullOrWhiteSpace(setting))
			return "No Facebook user is set (FB_USER): the login was not completed.";
		Dictionary<string, string> parts = new Dictionary<string, string>();
		foreach (string part in setting.Split(';'))
		{
			int eq = part.IndexOf('=');
			if (eq > 0)
				parts[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
		}
		string id;
		if (!parts.TryGetValue("id", out id) || id == "")
			return "FB_USER has no id: the login was not completed.";

		Forget();
		UserId = id;
		userName = parts.ContainsKey("name") && parts["name"] != "" ? parts["name"] : "Player " + id;
		string friendList;
		if (parts.TryGetValue("friends", out friendList))
		{
			foreach (string f in List(friendList))
			{
				string[] bits = f.Split(':');
				friends.Add(new Friend { Id = bits[0].Trim(), Name = bits.Length > 1 ? bits[1].Trim() : bits[0].Trim() });
				long score;
				if (bits.Length > 2 && long.TryParse(bits[2].Trim(), out score))
					settingScores[bits[0].Trim()] = score;
			}
		}
		string allowed;
		granted.Add("public_profile");
		granted.AddRange(List(parts.TryGetValue("permissions", out allowed) ? allowed : scope).Where(p => !granted.Contains(p)));
		IsLoggedIn = true;
		return null;
	}

	static IEnumerable<string> List(string text)
	{
		return text.Split(',').Select(s => s.Trim()).Where(s => s != "").Distinct();
	}

	class GraphError : Exception
	{
		public GraphError(string message) : base(message) { }
	}

	static string Graph(string query, HttpMethod method, Dictionary<string, string> form)
	{
		if (!IsLoggedIn)
			throw new GraphError("An active access token must be used: the user is not logged in.");
		string path = query.Split('?')[0].Trim('/');

		if (path == "me/scores" && method == HttpMethod.POST)
		{
			if (!granted.Contains("publish_actions"))
				throw new GraphError("(#200) Requires extended permission: publish_actions");
			long score;
			if (!form.ContainsKey("score") || !long.TryParse(form["score"], out score))
				throw new GraphError("(#100) The parameter score is required and must be a whole number.");
			Dictionary<string, long> posted = ReadPosted();
			posted[UserId] = score;
			WritePosted(posted);
			return JsonSerializer.Serialize(new { success = true });
		}
		if (method != HttpMethod.GET)
			throw new GraphError("Unsupported " + method + " request to " + path + ".");

		if (path == "me")
			return JsonSerializer.Serialize(new { id = UserId, name = userName });
		if (path == "me/permissions")
			return JsonSerializer.Serialize(new { data = granted.Select(p => new { permission = p, status = "granted" }) });
		if (path == "app/scores")
		{
			List<KeyValuePair<string, string>> players = new List<KeyValuePair<string, string>>();
			players.Add(new KeyValuePair<string, string>(UserId, userName));
			if (granted.Contains("user_friends"))
				players.AddRange(friends.Select(f => new KeyValuePair<string, string>(f.Id, f.Name)));
			Dictionary<string, long> scores = new Dictionary<string, long>(settingScores);
			foreach (KeyValuePair<string, long> s in ReadPosted())
				scores[s.Key] = s.Value;
			var data = players
				.Where(p => scores.ContainsKey(p.Key))
				.Select(p => new { user = new { id = p.Key, name = p.Value }, score = scores[p.Key] })
				.OrderByDescending(s => s.score)
				.ToList();
			return JsonSerializer.Serialize(new { data = data });
		}
		throw new GraphError("Unknown path components: " + path);
	}

	// The scores posted through FB: from FB_SCORES_FILE when it is set, else from memory.
	static Dictionary<string, long> ReadPosted()
	{
		string file = Environment.GetEnvironmentVariable("FB_SCORES_FILE");
		if (string.IsNullOrEmpty(file))
			return new Dictionary<string, long>(postedScores);
		if (!File.Exists(file))
			return new Dictionary<string, long>();
		return JsonSerializer.Deserialize<Dictionary<string, long>>(File.ReadAllText(file));
	}

	static void WritePosted(Dictionary<string, long> posted)
	{
		string file = Environment.GetEnvironmentVariable("FB_SCORES_FILE");
		if (string.IsNullOrEmpty(file))
			postedScores = posted;
		else
			File.WriteAllText(file, JsonSerializer.Serialize(posted));
	}
}

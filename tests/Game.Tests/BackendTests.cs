// Sign-in, cloud save, leaderboards and invite (BackendManager, WBGameCenter) against the Parse,
// FB and game-center stand-ins: the jobs as a player plays them, then the rules they rest on,
// run in-process on the engine stand-in's frames.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BackendTests : IDisposable {
	const string User = "id=100000000000001;name=Me;friends=2001:Ann:500,2002:Bob:300;permissions=publish_actions,user_friends";
	StringWriter log = new StringWriter();
	GameRun run = new GameRun();

	public void Dispose() {
		GameCenterServer.Stop();
		EngineHost.Reset();
		UnityEngine.Debug.output = Console.Out;
		foreach (string name in new[] { "PLAYERPREFS_FILE", "PARSE_DATA_FILE", "GAMECENTER_URL", "FB_USER", "FB_SCORES_FILE" })
			Environment.SetEnvironmentVariable(name, null);
	}

	// ---------- rules, in-process ----------

	// A fresh world holding what the Splash scene keeps (backend, game manager, game center), started.
	BackendManager World(int port) {
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", run.PrefsFile);
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", run.ParseFile);
		Environment.SetEnvironmentVariable("GAMECENTER_URL", "http://127.0.0.1:" + port + "/GameCenter");
		Environment.SetEnvironmentVariable("FB_USER", User);
		Environment.SetEnvironmentVariable("FB_SCORES_FILE", run.ParseFile + ".fb");
		UnityEngine.Debug.output = log;
		FB.Logout();
		BackendManager backend = null;
		EngineHost.Build(() => {
			backend = new GameObject("BackgroundManager").AddComponent<BackendManager>();
			RunnerGameManager manager = new GameObject("RunnerGameManager").AddComponent<RunnerGameManager>();
			manager.missionsConfigFile = Resources.Load<TextAsset>("missions");
			manager.pricesConfig = Resources.Load<TextAsset>("prices");
			new GameObject("WBGameCenter").AddComponent<WBGameCenter>();
		});
		Frames(1);
		return backend;
	}

	static void Frames(int n) {
		for (int i = 0; i < n; i++) EngineHost.Frame();
	}

	static string[] Attempts(string log, string what) {
		return Regex.Matches(log, what + ", attempt: (\\d)").Select(m => m.Groups[1].Value).ToArray();
	}

	static string Board(BackendManager b) {
		return string.Join("|", b.scores.Select(s => s.rank + ". " + s.name + " " + s.score)) + " / " + b.userScore.rank + ". " + b.userScore.name + " " + b.userScore.score;
	}

	[Fact]
	public void GameCenterRegistersAGuestOnceRenamesThePlayerAndLogsOut() {
		World(GameCenterServer.Start(0));
		WBGameCenter.RegisterGuest();
		Frames(3);
		WBGameCenter.RegisterGuest();
		Frames(3);
		Assert.Single(Regex.Matches(log.ToString(), "Player Successfully Registered!  UserID: 1Username: Guest1"));
		Assert.Equal(1, RunnerGameManager.VALRALORLoggedIn);
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.ChangeUsername("Runner", "", "1"));
		Frames(3);
		Assert.Equal("Runner", WBGameCenter.GetUsername());
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(3);
		Assert.Equal("Runner", WBGameCenter.scoresFromServer[0].name);
		WBGameCenter.LogOut();
		Assert.Equal("none none 0", WBGameCenter.GetUsername() + " " + RunnerGameManager.VALRALORUserId + " " + RunnerGameManager.VALRALORLoggedIn);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ANoAnswerIsRetriedFourTimesOnOneCountThatOnlyAYesResets() {
		World(GameCenterServer.Start(0));
		WBGameCenter.RegisterGuest();
		Frames(3);
		RunnerGameManager.VALRALORUserId = "99";
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.PostScore(10, 1, true));
		Frames(10);
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(10);
		Assert.Equal(new[] { "1", "2", "3", "4" }, Attempts(log.ToString(), "Failed to post score"));
		Assert.Empty(Attempts(log.ToString(), "Failed to return score"));
		Assert.Null(WBGameCenter.scoresFromServer);
		WBGameCenter.LogOut();
		WBGameCenter.RegisterGuest();
		Frames(3);
		RunnerGameManager.VALRALORUserId = "99";
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(10);
		Assert.Equal(new[] { "1", "2", "3", "4" }, Attempts(log.ToString(), "Failed to return score"));
		Assert.False(WBGameCenter.scoreCheck);
	}

	[Fact]
	public async System.Threading.Tasks.Task BoardsRankHighestFirstAndGiveThePlayersOwnEntry() {
		int port = GameCenterServer.Start(0);
		using (HttpClient http = new HttpClient()) {
			foreach (string call in new[] { "register2.php?userName=Ann&faceID=2001", "register2.php?userName=Bob&faceID=2002",
				"submit2.php?disciplineID=1&playerID=1&score=500&save=YES", "submit2.php?disciplineID=1&playerID=2&score=300&save=YES" })
				await http.GetStringAsync("http://127.0.0.1:" + port + "/GameCenter/" + call + "&identityID=t");
		}
		BackendManager backend = World(port);
		backend.CallLogin();
		Frames(5);
		backend.GetLeaderboard("alltime");
		Frames(5);
		Assert.Equal("1. Ann 500|2. Bob 300 / -. Me 0", Board(backend));
		backend.GetFriendsLeaderboard();
		Assert.Equal("1. Ann 500|2. Bob 300 / -. Me 0", Board(backend));
		RunnerGameManager.points = 400;
		backend.PostScoreFB();
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.PostScore(400, 1, true));
		Frames(3);
		backend.GetLeaderboard("month");
		Frames(5);
		Assert.Equal("1. Ann 500|2. Me 400|3. Bob 300 / 2. Me 400", Board(backend));
		backend.GetFriendsLeaderboard();
		Assert.Equal("1. Ann 500|2. Me 400|3. Bob 300 / 2. Me 400", Board(backend));
		Assert.False(BackendManager.doingWork);
	}

	[Fact]
	public void AnUnknownRecordIsNotSavedAndSignInMakesTheMissingOne() {
		BackendManager backend = World(GameCenterServer.Start(0));
		backend.ParseUpdateUser("100000000000001", "none");
		Assert.Contains("PlayerData not saved: No PlayerData object has the id none.", log.ToString());
		Assert.False(File.Exists(run.ParseFile));
		Assert.False(BackendManager.doingWork);
		backend.CallLogin();
		Frames(5);
		Assert.Contains("PlayerData made: " + RunnerGameManager.parseId, log.ToString());
		Assert.Contains("\"facebookId\": \"100000000000001\"", File.ReadAllText(run.ParseFile));
	}
}

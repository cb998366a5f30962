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

/// <summary>
/// Tests come in two kinds: some run the whole game in a child process through GameRun.Play and
/// read its printed output and save, and others build a small world with EngineHost in this process
/// and step frames by hand. Dispose runs after each test and undoes the process-wide state the
/// second kind leaves: the game-center server, the engine's objects, where Debug writes, and the
/// five environment variables World sets.
/// </summary>
public class BackendTests : IDisposable {
	/// <summary>
	/// The FB user given to the game. Its two friends use the same ids (2001, 2002) and scores
	/// (500, 300) that Seed registers on the game center, so the friend boards and the game-center
	/// boards list the same people.
	/// </summary>
	const string User = "id=100000000000001;name=Me;friends=2001:Ann:500,2002:Bob:300;permissions=publish_actions,user_friends";
	/// <summary>
	/// Receives Debug output once World points it here; Attempts and the in-process assertions
	/// search this text.
	/// </summary>
	StringWriter log = new StringWriter();
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own temporary prefs and
	/// parse files.
	/// </summary>
	GameRun run = new GameRun();

	public void Dispose() {
		GameCenterServer.Stop();
		EngineHost.Reset();
		UnityEngine.Debug.output = Console.Out;
		foreach (string name in new[] { "PLAYERPREFS_FILE", "PARSE_DATA_FILE", "GAMECENTER_URL", "FB_USER", "FB_SCORES_FILE" })
			Environment.SetEnvironmentVariable(name, null);
	}

	// ---------- jobs, as a player ----------

	GameRun Game(int port, string user = User) {
		// Settings only reach the child process, which is started anew by each Play call. The same
		// run object is returned, so later Play calls keep these settings and files.
		run.Settings["GAMECENTER_URL"] = "http://127.0.0.1:" + port + "/GameCenter";
		// The FB scores file sits beside this test's parse file, so no two tests share it.
		run.Settings["FB_SCORES_FILE"] = run.ParseFile + ".fb";
		// With null no FB_USER is passed, and Play also removes any inherited one, so sign-in has
		// no user.
		if (user != null) run.Settings["FB_USER"] = user;
		return run;
	}

	// The save's segments: 6 facebookId, 7 parseId, 8 coins, 10 playerState, 14 invited, 15 and 16 game-center login and id, 18 name.
	string[] Saved() {
		// Fields are split on '-', so list fields keep their commas; a save built by
		// LevelTests.Saved(4), for example, gives "1" at index 0 and "4" at indexes 1 and 2.
		return run.Progress().Split('-');
	}

	// Ann (faceID 2001) with 500 and Bob (2002) with 300 on the game center.
	static async System.Threading.Tasks.Task Seed(int port) {
		// Ann and Bob must be the server's first two registrations, because the submit calls name
		// them as playerID 1 and 2; Seed therefore needs a fresh server.
		using (HttpClient http = new HttpClient()) {
			foreach (string call in new[] { "register2.php?userName=Ann&faceID=2001", "register2.php?userName=Bob&faceID=2002",
				"submit2.php?disciplineID=1&playerID=1&score=500&save=YES", "submit2.php?disciplineID=1&playerID=2&score=300&save=YES" })
				await http.GetStringAsync("http://127.0.0.1:" + port + "/GameCenter/" + call + "&identityID=t");
		}
	}

	[Fact]
	public void SignInFromSettingsAndFromTheLeaderboardDialogAndSignOut() {
		// The guest's first leaderboard tap opens a dialog, which is cancelled. Sign-in then goes
		// through Settings, the second LoginButton tap signs out, and the last sign-in goes
		// through the dialog's own login button.
		string output = Game(GameCenterServer.Start(0)).Play("wait 7\ntap LeaderboardButton\ntap DialogCancelButton\nshow\nshow MainMenuSeneController\n"
			+ "tap SettingsButton\ntap LoginButton\nwait 3\ntap SettingsButton\nshow LoginButtonText\nshow RunnerGameManager\n"
			+ "tap LoginButton\nwait 1\ntap SettingsButton\nshow LoginButtonText\nshow RunnerGameManager\n"
			+ "tap CloseSettingsButton\ntap LeaderboardButton\ntap DialogLoginButton\nwait 3\n");
		// No later show lists the cancel button, so the dialog closed, and the menu takes input
		// again.
		Assert.DoesNotContain("button: DialogCancelButton", output);
		Assert.Matches("MainMenuSeneController at .*\n  MainMenuSceneController: .*enableInteraction=True", output);
		Assert.Contains("LoginButtonText at (0.0, 0.0, 0.0) active\n  Text: text=\"Log out\"", output);
		// After sign-in the manager holds the FB id, a ten-character record id, the FB name,
		// playerState 1 and game-center user 1.
		Assert.Matches("facebookId=\"100000000000001\", parseId=\"\\w{10}\", .*fbname=\"Me\", playerState=1, .*WBGCLoggedIn=1, WBGCUserId=\"1\"", output);
		Assert.Contains("Player Successfully Registered!  UserID: 1Username: Me", output);
		Assert.Contains("LoginButtonText at (0.0, 0.0, 0.0) active\n  Text: text=\"Log in\"", output);
		// Signing out returns each of these fields to "none" or 0.
		Assert.Matches("facebookId=\"none\", parseId=\"none\", .*fbname=\"none\", playerState=0, .*WBGCLoggedIn=0, WBGCUserId=\"none\"", output);
		// The record made at the first sign-in is the one found at the second, so signing in again
		// makes no new record.
		string id = Regex.Match(output, "PlayerData made: (\\w+)").Groups[1].Value;
		Assert.Contains("PlayerData found: " + id, output);
		string[] save = Saved();
		// Segments 6, 7, 10, 16 and 18 of the save after the last sign-in: FB id, record id,
		// playerState, game-center id and name.
		Assert.Equal("100000000000001 " + id + " 1 1 Me", string.Join(" ", save[6], save[7], save[10], save[16], save[18]));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithoutAUserSignInFailsAndThePlayerStaysAGuest() {
		string output = Game(GameCenterServer.Start(0), null).Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 1\nshow\n");
		Assert.Contains("Login failed: No Facebook user is set", output);
		// The failed sign-in shows the error message, and the save keeps "none" ids and
		// playerState 0.
		Assert.Contains("ErrorMessage: Something went wrong", output);
		Assert.Equal("none none 0", string.Join(" ", Saved()[6], Saved()[7], Saved()[10]));
	}

	[Fact]
	public void ProgressWonWhileSignedInComesBackWithTheRecordOnAFreshSave() {
		GameRun game = Game(GameCenterServer.Start(0));
		// EarnButton then WatchVideoButton earns coins while signed in, and the record written to
		// the parse file holds 450.
		string output = game.Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 3\ntap EarnButton\ntap WatchVideoButton\nwait 2\n");
		Assert.Contains("PlayerData saved: ", output);
		Assert.Contains("\"coins\": 450", File.ReadAllText(game.ParseFile));
		// A new prefs file with the parse file kept makes the game start as on a new device, so
		// the only copy of the 450 coins is the record.
		game.PrefsFile = Path.GetTempFileName();
		output = game.Play("wait 7\nshow CoinsText\ntap SettingsButton\ntap LoginButton\nwait 3\nshow CoinsText\n");
		// Before sign-in the fresh save shows 200 coins. After sign-in the record's 450 replaces
		// them, and segment 8 of the new save holds 450.
		Assert.Contains("CoinsText at (0.0, 0.0, 0.0) active\n  Text: text=\"200\"", output);
		Assert.Contains("CoinsText at (0.0, 0.0, 0.0) active\n  Text: text=\"450\"", output);
		Assert.Equal("450", Saved()[8]);
	}

	[Fact]
	public void TheSignInIsKeptAcrossLaunchesSoALevelWonAfterARestartIsUploaded() {
		// Replaces this test's run with one whose save has mission 4 selected, so the second Play
		// can win that level with the same inputs as the level test that wins it.
		run = LevelTests.Saved(4);
		GameRun game = Game(GameCenterServer.Start(0));
		// This process signs in and quits; each Play is a separate launch.
		Assert.Contains("PlayerData made: ", game.Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 3\nquit\n"));
		string output = game.Play("load Level\nwait 5\ntap\nwait 12\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1\n"
			+ "tap NextButton\nwait 4\ntap SettingsButton\nshow LoginButtonText\n");
		// The second launch makes no new sign-in, yet Settings offers "Log out", so the sign-in
		// came back from the save. The won level also reached the record: mission 5 unlocked and
		// 248 points.
		Assert.DoesNotContain("Logged in as", output);
		Assert.Contains("LoginButtonText at (0.0, 0.0, 0.0) active\n  Text: text=\"Log out\"", output);
		string record = File.ReadAllText(game.ParseFile);
		Assert.Contains("\"missionUnlocked\": 5,", record);
		Assert.Contains("\"points\": 248,", record);
		// Tapping LoginButton while signed in signs out, and the next launch no longer offers "Log
		// out".
		game.Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 1\nquit\n");
		Assert.DoesNotContain("Log out", game.Play("wait 7\ntap SettingsButton\nshow LoginButtonText\n"));
	}

	[Fact]
	public async System.Threading.Tasks.Task LeaderboardsShowFriendsThenTheGameCenterPeriodsWithThePlayersOwnRank() {
		// The game-center server keeps its data in this file. Seeding one server, stopping it and
		// starting another on the same file means the boards read what was stored.
		string kept = run.ParseFile + ".gc";
		await Seed(GameCenterServer.Start(0, kept));
		GameCenterServer.Stop();
		// The restarted server may listen on another port, so Game is given this one.
		int port = GameCenterServer.Start(0, kept);
		string output = Game(port).Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 3\ntap LeaderboardButton\nwait 2\nshow\n"
			+ "tap AlltimeButton\nwait 2\nshow\ntap MonthlyButton\nwait 2\nshow\n");
		// Splitting on the scene header and dropping the text before the first show leaves one
		// part per show: the friends board, then all-time, then monthly.
		string[] boards = output.Split("scene: MainMenu").Skip(1).ToArray();
		// The friends board lists the signed-in player third with 0 and gives him rank 3 as his
		// own entry.
		Assert.Contains("PositionText0: 1. Ann 500\nPositionText1: 2. Bob 300\nPositionText2: 3. Me 0\n", boards[0]);
		Assert.Contains("UserRank: 3\nUserName: Me\nUserScore: 0", boards[0]);
		// While the friends board is shown, its own tab button is not listed but the all-time one
		// is.
		Assert.Contains("button: AlltimeButton", boards[0]);
		Assert.DoesNotContain("button: FriendsButton", boards[0]);
		// Both game-center periods give the same order as the friends board.
		foreach (string board in boards.Skip(1)) {
			Assert.Contains("PositionText0: 1. Ann 500\nPositionText1: 2. Bob 300\nPositionText2: 3. Me 0\n", board);
			Assert.Contains("UserRank: 3\nUserName: Me\nUserScore: 0", board);
		}
		// Each period is requested by name, and the whole run posts a score exactly twice.
		Assert.Contains("period=alltime", output);
		Assert.Contains("period=month", output);
		Assert.Equal(2, Regex.Matches(output, "Score successfully posted!").Count);
	}

	[Fact]
	public void WithTheGameCenterDownTheBoardClosesAfter15SecondsWithTheErrorMessage() {
		// Starting the server and stopping it at once leaves a port where nothing answers.
		int port = GameCenterServer.Start(0);
		GameCenterServer.Stop();
		string output = Game(port).Play("wait 7\ntap SettingsButton\ntap LoginButton\nwait 6\ntap LeaderboardButton\nwait 2\n"
			+ "tap AlltimeButton\nwait 15\nshow\nwait 2\nshow\n");
		// shown[0] is the friends board, which still fills with no server. shown[1] comes 15
		// seconds after the all-time tap and has no rows, only the error message.
		string[] shown = output.Split("scene: MainMenu").Skip(1).ToArray();
		Assert.Contains("PositionText0", shown[0]);
		Assert.DoesNotContain("ErrorMessage", shown[0]);
		Assert.DoesNotContain("PositionText", shown[1]);
		Assert.Contains("ErrorMessage: Something went wrong", shown[1]);
	}

	[Fact]
	public void InviteSignsAGuestInThenSendsTheInvitationAndKeepsTheIds() {
		// The first InviteFriendsButton tap, made as a guest, signs in; the second sends the
		// invitation.
		string output = Game(GameCenterServer.Start(0)).Play("wait 7\ntap EarnButton\ntap InviteFriendsButton\nwait 3\ntap InviteFriendsButton\nwait 1\nshow CoinsText\n");
		Assert.Contains("Logged in as Me (100000000000001)", output);
		// Both friend ids are appended after the two "none" entries the invited list starts with,
		// segment 14 of the save ends with them, and the coins stay at 200.
		Assert.Contains("Invited: none,none,2001,2002", output);
		Assert.EndsWith("2001,2002", Saved()[14]);
		Assert.Matches("PlayerData saved: \\w+\\n", output);
		Assert.Contains("CoinsText at (0.0, 0.0, 0.0) active\n  Text: text=\"200\"", output);
	}

	// ---------- rules, in-process ----------

	// A fresh world holding what the Splash scene keeps (backend, game manager, game center), started.
	BackendManager World(int port) {
		// Reset drops any world left by an earlier test before the settings are written.
		EngineHost.Reset();
		// These are set in this process before Build, so the in-process components can read them;
		// Dispose clears them again.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", run.PrefsFile);
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", run.ParseFile);
		Environment.SetEnvironmentVariable("GAMECENTER_URL", "http://127.0.0.1:" + port + "/GameCenter");
		Environment.SetEnvironmentVariable("FB_USER", User);
		Environment.SetEnvironmentVariable("FB_SCORES_FILE", run.ParseFile + ".fb");
		UnityEngine.Debug.output = log;
		// Starts each world signed out of FB.
		FB.Logout();
		BackendManager backend = null;
		// Builds the objects the Splash scene keeps, with the manager's missions and prices
		// configs loaded from Resources.
		EngineHost.Build(() => {
			backend = new GameObject("BackgroundManager").AddComponent<BackendManager>();
			RunnerGameManager manager = new GameObject("RunnerGameManager").AddComponent<RunnerGameManager>();
			manager.missionsConfigFile = Resources.Load<TextAsset>("missions");
			manager.pricesConfig = Resources.Load<TextAsset>("prices");
			new GameObject("WBGameCenter").AddComponent<WBGameCenter>();
		});
		// One frame lets the new components start before the caller uses the returned backend.
		Frames(1);
		return backend;
	}

	/// <summary>
	/// Coroutines such as the game-center requests only move on when a frame runs, so tests step a
	/// counted number of frames, for example 3 for a register and 10 for four retries.
	/// </summary>
	static void Frames(int n) {
		for (int i = 0; i < n; i++) EngineHost.Frame();
	}

	/// <summary>
	/// Reads the attempt number logged after the given message; \d takes a single digit, which is
	/// enough for the attempts 1 to 4 checked here.
	/// </summary>
	static string[] Attempts(string log, string what) {
		return Regex.Matches(log, what + ", attempt: (\\d)").Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>
	/// Lists rank, name and score for each board entry, then the player's own entry after " / ".
	/// For example, "1. Ann 500|2. Bob 300 / -. Me 0" has Me off the board with rank "-".
	/// </summary>
	static string Board(BackendManager b) {
		return string.Join("|", b.scores.Select(s => s.rank + ". " + s.name + " " + s.score)) + " / " + b.userScore.rank + ". " + b.userScore.name + " " + b.userScore.score;
	}

	[Fact]
	public void GameCenterRegistersAGuestOnceRenamesThePlayerAndLogsOut() {
		World(GameCenterServer.Start(0));
		// The second RegisterGuest, made while already registered, adds nothing: exactly one
		// registration is logged, and the player counts as logged in.
		WBGameCenter.RegisterGuest();
		Frames(3);
		WBGameCenter.RegisterGuest();
		Frames(3);
		Assert.Single(Regex.Matches(log.ToString(), "Player Successfully Registered!  UserID: 1Username: Guest1"));
		Assert.Equal(1, RunnerGameManager.WBGCLoggedIn);
		// a sign-in with Facebook links the guest's account instead of making another
		WBGameCenter.RegisterFacebok("100000000000001", "Me");
		Frames(3);
		// The account keeps UserID 1 and takes the name Me.
		Assert.Contains("Player Successfully Registered!  UserID: 1Username: Me", log.ToString());
		// The rename runs as a coroutine on the game-center object, and the new name shows both in
		// GetUsername and at the top of the all-time board.
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.ChangeUsername("Runner", "", "1"));
		Frames(3);
		Assert.Equal("Runner", WBGameCenter.GetUsername());
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(3);
		Assert.Equal("Runner", WBGameCenter.scoresFromServer[0].name);
		// LogOut acts at once, with no frames: name, user id and logged-in flag go back to none,
		// none and 0.
		WBGameCenter.LogOut();
		Assert.Equal("none none 0", WBGameCenter.GetUsername() + " " + RunnerGameManager.WBGCUserId + " " + RunnerGameManager.WBGCLoggedIn);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ANoAnswerIsRetriedFourTimesOnOneCountThatOnlyAYesResets() {
		World(GameCenterServer.Start(0));
		WBGameCenter.RegisterGuest();
		Frames(3);
		// Only id 1 is registered here, so the post and the fetch that follow get a no.
		RunnerGameManager.WBGCUserId = "99";
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.PostScore(10, 1, true));
		Frames(10);
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(10);
		// Four post failures use up the shared count, so the fetch that follows makes no attempt
		// and leaves scoresFromServer null.
		Assert.Equal(new[] { "1", "2", "3", "4" }, Attempts(log.ToString(), "Failed to post score"));
		Assert.Empty(Attempts(log.ToString(), "Failed to return score"));
		Assert.Null(WBGameCenter.scoresFromServer);
		// A new guest registration is answered yes and resets the count, so the next failing fetch
		// again gets four attempts; the list is exactly 1 to 4 because no fetch failure was logged
		// before.
		WBGameCenter.LogOut();
		WBGameCenter.RegisterGuest();
		Frames(3);
		RunnerGameManager.WBGCUserId = "99";
		WBGameCenter.GetScoreForTimePeriod("alltime", 1);
		Frames(10);
		Assert.Equal(new[] { "1", "2", "3", "4" }, Attempts(log.ToString(), "Failed to return score"));
		Assert.False(WBGameCenter.scoreCheck);
	}

	[Fact]
	public async System.Threading.Tasks.Task BoardsRankHighestFirstAndGiveThePlayersOwnEntry() {
		int port = GameCenterServer.Start(0);
		await Seed(port);
		BackendManager backend = World(port);
		// CallLogin signs in as Me, who joins the server after Ann and Bob; with no score yet he
		// is off the board, with rank "-".
		backend.CallLogin();
		Frames(5);
		backend.GetLeaderboard("alltime");
		Frames(5);
		Assert.Equal("1. Ann 500|2. Bob 300 / -. Me 0", Board(backend));
		// The friends board is built with no frames in between and gives the same result.
		backend.GetFriendsLeaderboard();
		Assert.Equal("1. Ann 500|2. Bob 300 / -. Me 0", Board(backend));
		// 400 points go to the FB scores file and to the game center. The monthly board then puts
		// Me between Ann's 500 and Bob's 300, with his own rank 2.
		RunnerGameManager.points = 400;
		backend.PostScoreFB();
		WBGameCenter.gameCenterSingleton.StartCoroutine(WBGameCenter.PostScore(400, 1, true));
		Frames(3);
		backend.GetLeaderboard("month");
		Frames(5);
		Assert.Equal("1. Ann 500|2. Me 400|3. Bob 300 / 2. Me 400", Board(backend));
		backend.GetFriendsLeaderboard();
		Assert.Equal("1. Ann 500|2. Me 400|3. Bob 300 / 2. Me 400", Board(backend));
		// Once all requests are done, doingWork is back to false.
		Assert.False(BackendManager.doingWork);
	}

	[Fact]
	public void AnUnknownRecordIsNotSaved() {
		BackendManager backend = World(GameCenterServer.Start(0));
		// With the record id "none" the update only logs that it was not saved: no parse file is
		// written, and doingWork is false again.
		backend.ParseUpdateUser("100000000000001", "none");
		Assert.Contains("PlayerData not saved: ", log.ToString());
		Assert.DoesNotContain("PlayerData saved", log.ToString());
		Assert.False(File.Exists(run.ParseFile));
		Assert.False(BackendManager.doingWork);
	}
}

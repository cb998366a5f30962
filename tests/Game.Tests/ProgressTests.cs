/*
 * Checks that player progress survives saving, restarting and loading again. One test drives a
 * whole GameRun through scripted commands over three launches that share one prefs store. Another
 * sets every RunnerGameManager static field, saves, resets the fields with SetInitialize and loads
 * them back. The last two check best-score accounting in SetLevelPoints and that XXTea text
 * round-trips under SecureIO.key.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ProgressTests {
	[Fact]
	public void ANewSaveIsWrittenThenRestoredAfterARestartAndKeptByTheFirstManager() {
		// One GameRun is reused so that all three Play calls read and write the same prefs, and
		// each call is checked as its own launch.
		var run = new GameRun();
		string first = run.Play("wait 1\nshow RunnerGameManager\n");
		Assert.Contains("coins=200,", first);
		Assert.Contains("continues=3,", first);
		Assert.Contains("continuePrice=100,", first);
		Assert.Equal("1", run.Pref("Tutorial"));
		// A first launch writes the default save, with missions unlocked and selected at 0 and the
		// 200 coins reported above.
		string save = run.Progress();
		Assert.StartsWith("1-0-0-3,0,0,0,0,0,3,0,0,0,0,0,0,0,0,0,3,0,0,0,0,0-0,6,16-0,0,0,0-none-none-200-0-0-3-0,", save);

		// the save as it would stand after play: coins spent, a level won, the tutorial done
		run.Save(save.Replace("-none-none-200-0-0-3-", "-none-none-777-0-0-3-").Replace("1-0-0-", "1-4-2-"), 0);
		// Loading Splash again brings up a second RunnerGameManager, but only one may remain, and
		// it must hold the edited save of 777 coins and missions 4 and 2.
		string second = run.Play("wait 8\npause\nload Splash\nwait 1\nshow RunnerGameManager\nshow LoadingScreenHolder\n");
		Assert.Contains("missionUnlocked=4, missionSelected=2,", second);
		Assert.Contains("coins=777,", second);
		Assert.Contains("isTutorial=False,", second);
		Assert.Contains("On app pause exec", second);
		// A single match shows that the duplicate manager was removed.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(second, "RunnerGameManager at"));
		// the splash's second loading screen is dropped and leaves the kept one's animator in place
		Assert.Contains("anim=LoadingScreenHolder,", second);

		// A further launch still sees 777 coins, so the edited save was not overwritten with
		// defaults.
		string third = run.Play("wait 1\nshow RunnerGameManager\n");
		Assert.Contains("coins=777,", third);
	}

	[Fact]
	public void SaveAndLoadAgreeSegmentBySegment() {
		// A unique temp file for PlayerPrefs keeps this test's saves apart from every other run.
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		// Reset before and after the test so that the static manager state does not carry into
		// other tests.
		EngineHost.Reset();
		EngineHost.Build(() => {
			RunnerGameManager manager = new GameObject("RunnerGameManager").AddComponent<RunnerGameManager>();
			manager.missionsConfigFile = Resources.Load<TextAsset>("missions");
			manager.pricesConfig = Resources.Load<TextAsset>("prices");
		});
		RunnerGameManager.missionUnlocked = 12; RunnerGameManager.missionSelected = 7;
		RunnerGameManager.shopConfiguration[5] = 1; RunnerGameManager.modelConfiguration[1] = 9;
		RunnerGameManager.upgradesConfiguration[3] = 4; RunnerGameManager.facebookId = "100";
		RunnerGameManager.parseId = "p1"; RunnerGameManager.coins = 55; RunnerGameManager.points = 900;
		RunnerGameManager.playerState = 1; RunnerGameManager.continues = 8; RunnerGameManager.levelPoints[99] = 321;
		RunnerGameManager.location = "here"; RunnerGameManager.invitedFriends.Add("f1");
		RunnerGameManager.WBGCLoggedIn = 1; RunnerGameManager.WBGCUserId = "u9";
		RunnerGameManager.instaledFriendsRewareded.Add("f2"); RunnerGameManager.fbname = "Ann";
		RunnerGameManager.isTutorial = false;
		RunnerGameManager.SaveProgress();
		string saved = PlayerPrefs.GetString("PlayerData");
		// SetInitialize clears the statics, so the assertion below can only pass if LoadProgress
		// restores them from the saved string.
		RunnerGameManager.SetInitialize();
		PlayerPrefs.SetString("PlayerData", saved);
		PlayerPrefs.SetInt("Tutorial", 0);
		RunnerGameManager.LoadProgress();
		// WBGCFbId and WBGCUserName were never set, yet they are expected to equal facebookId and
		// fbname after loading.
		Assert.Equal(new object[] { 12, 7, 1, 9, 4, "100", "p1", 55, 900, 1, 8, 321, "here", "f1", 1, "u9", "f2", "Ann", "100", "Ann", false },
			new object[] { RunnerGameManager.missionUnlocked, RunnerGameManager.missionSelected, RunnerGameManager.shopConfiguration[5],
				RunnerGameManager.modelConfiguration[1], RunnerGameManager.upgradesConfiguration[3], RunnerGameManager.facebookId,
				RunnerGameManager.parseId, RunnerGameManager.coins, RunnerGameManager.points, RunnerGameManager.playerState,
				RunnerGameManager.continues, RunnerGameManager.levelPoints[99], RunnerGameManager.location, RunnerGameManager.invitedFriends[RunnerGameManager.invitedFriends.Count - 1],
				RunnerGameManager.WBGCLoggedIn, RunnerGameManager.WBGCUserId, RunnerGameManager.instaledFriendsRewareded[RunnerGameManager.instaledFriendsRewareded.Count - 1],
				RunnerGameManager.fbname, RunnerGameManager.WBGCFbId, RunnerGameManager.WBGCUserName, RunnerGameManager.isTutorial });
		EngineHost.Reset();
	}

	[Fact]
	public void SetLevelPointsAddsOnlyAnImprovement() {
		// A fresh array means scores left by other tests do not count.
		RunnerGameManager.levelPoints = new int[100];
		RunnerGameManager.levelPoints[3] = 120;
		RunnerGameManager.points = 1000;
		RunnerGameManager.SetLevelPoints(3, 100);
		Assert.Equal(120, RunnerGameManager.levelPoints[3]);
		Assert.Equal(1000, RunnerGameManager.points);
		// 150 beats the stored 120, so the record rises and points grow only by the difference of
		// 30, from 1000 to 1030.
		RunnerGameManager.SetLevelPoints(3, 150);
		Assert.Equal(150, RunnerGameManager.levelPoints[3]);
		Assert.Equal(1030, RunnerGameManager.points);
	}

	[Fact]
	public void XXTeaRoundTrips() {
		// The Å checks that non-ASCII characters survive encryption and decryption.
		string text = "1-0-0-3,0,0-none-200-Ånn";
		string cipher = XXTea.Encrypt(text, SecureIO.key);
		Assert.NotEqual(text, cipher);
		Assert.Equal(text, XXTea.Decrypt(cipher, SecureIO.key));
		// a text of one block (four bytes or fewer) round-trips too
		Assert.Equal("1-0", XXTea.Decrypt(XXTea.Encrypt("1-0", SecureIO.key), SecureIO.key));
	}
}

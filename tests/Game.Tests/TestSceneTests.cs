// The Test scene (`load Test`): the try-out scripts and the panel helpers, played through the
// command loop as a player would, then the branches they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Parse;
using Xunit;

/// <summary>
/// Plays the Test scene's try-out scripts through GameRun as a player would, by loading the scene
/// and then tapping, dragging, waiting and showing objects, and checks the printed output. Panel
/// builds the text that `show` prints for an animated panel, and RegisteredPlayer fills a local
/// game center and a save so that the score scripts have data. The game center tests start
/// GameCenterServer on a free port and stop it in a finally block, so a failed assertion does not
/// leave it running. The backend test points the Parse store at a run's data file through an
/// environment variable only while it writes a record.
/// </summary>
public class TestSceneTests {
	/// <summary>
	/// Most tests prefix their script with this, so the scene has had one second to run its
	/// start-up scripts before any tap.
	/// </summary>
	const string Load = "load Test\nwait 1\n";

	// What `show NAME` prints for a panel: its CanvasGroup and the IsOpen bool of its Animator.
	static string Panel(string name, bool interactable, string parameters) {
		// Both CanvasGroup flags take the same bool, and bool prints as True or False; for example
		// Panel("Menu2", false, "") expects "interactable=False, blocksRaycasts=False" and
		// "parameters=[]", which is a panel whose IsOpen was never set.
		return name + " at (0.0, 0.0, 0.0) active\n  CanvasGroup: interactable=" + interactable + ", blocksRaycasts=" + interactable
			+ "\n  Animator: speed=1, clips=[], transitions=[[IsOpen, Open] [!IsOpen, Closed]], parameters=[" + parameters + "]";
	}

	// A game center where Ann (500) and the player (300) have scores, and a save in which the player
	// is registered there.
	static GameRun RegisteredPlayer(int port) {
		// The server is reached on loopback at the port that Start returned.
		string url = "http://127.0.0.1:" + port + "/GameCenter";
		using (var http = new HttpClient()) {
			// The two registrations are followed by the two submits, and each Wait blocks, so the
			// calls keep this order; the submits use playerID 1 for Ann and 2 for Me, matching the
			// order of registration.
			foreach (string call in new[] { "register2.php?userName=Ann&faceID=2001", "register2.php?userName=Me&faceID=100000000000001",
				"submit2.php?disciplineID=1&playerID=1&score=500&save=YES", "submit2.php?disciplineID=1&playerID=2&score=300&save=YES" })
				http.GetStringAsync(url + "/" + call + "&identityID=test").Wait();
		}
		var run = new GameRun();
		// The run's game center setting points the game at this local server.
		run.Settings["GAMECENTER_URL"] = url;
		run.Play("");
		// The progress string read after an empty Play has one segment rewritten to hold the
		// values 1 and 2, and is then saved with 1.
		run.Save(run.Progress().Replace("-none,none-0-none-", "-none,none-1-2-"), 1);
		return run;
	}

	[Fact]
	public void BackendTestScriptFindsNoPlayerData() {
		// A fresh run has no Parse record, so the lookup takes the not-found branch.
		string output = new GameRun().Play(Load);
		Assert.Contains("Creating Parse object/Checking its existence within DB\n", output);
		// The expected lines must match the game's output exactly, including their spelling and
		// trailing newlines.
		Assert.Contains("Error code: ObjectNotFound\n", output);
		Assert.Contains("WE have determined there is no mtching objects\n", output);
	}

	[Fact]
	public async Task BackendTestScriptLogsAFoundRecordOrAFailure() {
		var found = new GameRun();
		// The variable is set only while SaveAsync writes the record into this run's file, and it
		// is cleared before Play.
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", found.ParseFile);
		var player = new ParseObject("PlayerData");
		player["facebookId"] = "100000000000001";
		await player.SaveAsync();
		Environment.SetEnvironmentVariable("PARSE_DATA_FILE", null);
		string output = found.Play(Load);
		Assert.Contains("task completed \n", output);
		Assert.DoesNotContain("Error code", output);

		var broken = new GameRun();
		// An unreadable data file gives OtherCause and prints neither the not-found line nor the
		// completion line.
		File.WriteAllText(broken.ParseFile, "not json");
		output = broken.Play(Load);
		Assert.Contains("Error code: OtherCause\n", output);
		Assert.DoesNotContain("no mtching objects", output);
		Assert.DoesNotContain("task completed", output);
	}

	[Fact]
	public void TottalyTestScriptLogsTheFirstTwoAllTimeScores() {
		int port = GameCenterServer.Start(0);
		try {
			string output = RegisteredPlayer(port).Play(Load + "tap TottalyTest\nwait 1\n");
			// Me's entry is printed before Ann's, each as name, id, facebook id, rank and score,
			// e.g. Me, 2, 100000000000001, 2, 300.
			Assert.Contains("Scores successfully returned!\nMe\n2\n100000000000001\n2\n300\nAnn\n1\n2001\n1\n500\n", output);
		}
		finally {
			GameCenterServer.Stop();
		}
	}

	[Fact]
	public void MenuManagerMeOpensItsMenuAndShowMenuSwitches() {
		string output = new GameRun().Play(Load + "show Menu1\nshow Menu2\ntap ShowMenu2Button\nshow Menu1\nshow Menu2\ntap ShowMenu3Button\nshow Menu3\n");
		Assert.Contains(Panel("Menu1", true, "[IsOpen, True]"), output);
		Assert.Contains(Panel("Menu2", false, ""), output);
		// After ShowMenu2Button, Menu1 is closed with IsOpen set to False and is no longer
		// interactable.
		Assert.Contains(Panel("Menu1", false, "[IsOpen, False]"), output);
		Assert.Contains(Panel("Menu2", true, "[IsOpen, True]"), output);
		// a menu never active before opens too
		Assert.Contains(Panel("Menu3", true, "[IsOpen, True]"), output);
	}

	[Fact]
	public void MenuManagerOpensAndClosesPanelsAndPlaysAnimations() {
		string output = new GameRun().Play(Load + "show Panel1\ntap OpenPanel1Button\ntap OpenPanel2Button\nshow Panel1\nshow Panel2\n"
			+ "tap OpenPanel2Button\nshow Panel2\ntap OpenPanel1Button\ntap StopPanel2Button\ntap OpenPanel2Button\nshow Panel1\n"
			+ "tap PlayAnimationButton\nshow MenuManager\ntap OpeningAnimationButton\nshow AnimatedMenu\ntap ClosingAnimationButton\nshow AnimatedMenu\n");
		Assert.Contains("Panel1 at (0.0, 0.0, 0.0) inactive", output);
		// Tapping OpenPanel2Button while Panel1 is open logs Panel2's animator and then Panel1's,
		// and Panel1 is closed but stays interactable.
		Assert.Contains("Animator Panel2\nAnimator Panel1\n" + Panel("Panel1", true, "[IsOpen, False]"), output);
		Assert.Contains(Panel("Panel2", true, "[IsOpen, True]"), output);
		// A second tap on OpenPanel2Button while Panel2 is open closes it.
		Assert.Contains(Panel("Panel2", true, "[IsOpen, False]"), output);
		// PlayStopAnimation forgot Panel1 though it stayed open, so opening Panel2 leaves it open
		Assert.Contains("Animator Panel2\n" + Panel("Panel1", true, "[IsOpen, True]"), output);
		// PlayAnimationButton leaves MenuManager with a Slide clip whose Slide parameter is False.
		Assert.Contains("menuAnimator=MenuManager, enabled=True\n  Animator: speed=1, clips=[Slide], transitions=[], parameters=[[Slide, False]], layerWeights=[], states=[[0, Slide]]", output);
		// OpeningAnimationButton sets MenuOpen to True and ClosingAnimationButton sets it back to
		// False.
		Assert.Contains("AnimatedMenu at (0.0, 0.0, 0.0) active\n  Animator: speed=1, clips=[], transitions=[], parameters=[[MenuOpen, True]]", output);
		Assert.Contains("AnimatedMenu at (0.0, 0.0, 0.0) active\n  Animator: speed=1, clips=[], transitions=[], parameters=[[MenuOpen, False]]", output);
	}

	[Fact]
	public void MenuManagerShowsMenusAndObjects() {
		string output = new GameRun().Play(Load + "show Hidden0\nshow StoryMenu\ntap EnableObjectButton\nshow Hidden0\ntap DisableObjectButton\nshow Hidden0\n"
			+ "tap NextMenuButton\nshow StartMenu\nshow SecondMenu\ntap MapBottomButton\nshow SecondMenu\nshow MapBottomMenu\n"
			+ "tap StoryButton\nshow MapBottomMenu\nshow StoryMenu\n");
		// Hidden0 is shown inactive before EnableObjectButton and again after DisableObjectButton,
		// and active between them.
		Assert.Equal(2, Regex.Matches(output, "Hidden0 at \\(0.0, 0.0, 0.0\\) inactive").Count);
		Assert.Contains("Hidden0 at (0.0, 0.0, 0.0) active", output);
		Assert.Contains("StoryMenu at (0.0, 0.0, 0.0) inactive", output);
		// ButtonScript shows SecondMenu and closes the menu it sits in
		Assert.Contains(Panel("StartMenu", false, "[IsOpen, False]"), output);
		Assert.Contains(Panel("SecondMenu", true, "[IsOpen, True]"), output);
		// MapBottomButton deactivates SecondMenu.
		Assert.Contains("SecondMenu at (0.0, 0.0, 0.0) inactive", output);
		Assert.Contains(Panel("MapBottomMenu", true, "[IsOpen, True]"), output);
		Assert.Contains(Panel("MapBottomMenu", false, "[IsOpen, False]"), output);
		// After StoryButton, StoryMenu is active, but its animator has no parameters and it is not
		// interactable.
		Assert.Contains(Panel("StoryMenu", false, ""), output);
	}

	[Fact]
	public void MenuManagerLoadsScenesByName() {
		// A button with no scene name logs an error and stays in Test; the background load of
		// scene 3 reloads Test, so its backend script runs a second time, and LoadSceneButton then
		// loads MainMenu.
		string output = new GameRun().Play(Load + "tap LoadNoSceneButton\nshow\ntap LoadSceneAsyncButton\nwait 1\ntap LoadSceneButton\nwait 1\nshow\n");
		Assert.Contains("Can't load scene: Level name to set\nscene: Test\n", output);
		Assert.Contains("Loading scene 3 (Test) in the background\n", output);
		Assert.Equal(2, Regex.Matches(output, "Creating Parse object").Count);
		Assert.Contains("Loading scene 1 (MainMenu)\n", output);
		Assert.Contains("scene: MainMenu\n", output);
	}

	[Fact]
	public void LevelSelectSwipe3MovesWhileDraggedAndGlidesAfterRelease() {
		string output = new GameRun().Play(Load + "drag 0 -20\nshow LevelSelect\nwait 1\nshow LevelSelect\ndrag 0 20\nshow LevelSelect\nwait 1\nshow LevelSelect\n");
		// it follows the finger, 20 pixels halved; then the glide carries the last frame's 2 pixels
		// on, downward and upward alike
		Assert.Contains("LevelSelect at (0.0, 0.0, -10.1) active", output);
		Assert.Contains("LevelSelect at (0.0, 0.0, -12.1) active", output);
		Assert.Contains("LevelSelect at (0.0, 0.0, -2.0) active", output);
		// After the upward drag and its glide, LevelSelect is back at the origin.
		Assert.Contains("LevelSelect at (0.0, 0.0, 0.0) active", output);
	}

	[Fact]
	public void TryOutDisplaysShowScreenSizeFrameRateLandingAndMergedMesh() {
		// The two ScreenSize checks are 0.1 seconds apart, at 3.95 and 4.05 seconds, and the text
		// is filled only between them.
		string output = new GameRun().Play("load Test\nwait 3.95\nshow ScreenSize\nwait 0.1\nshow ScreenSize\nshow FPS\nshow Faller\nshow CombinedMesh\nshow MeshPart2\n");
		Assert.Contains("ScreenSize at (0.0, 0.0, 0.0) active\n  Text: text=\"\"", output);
		Assert.Contains("ScreenSize at (0.0, 0.0, 0.0) active\n  Text: text=\"720 x 1280\"", output);
		// A 60 FPS reading is drawn in green.
		Assert.Contains("Text: text=\"60.00 FPS\", color=RGBA(0.000, 1.000, 0.000, 1.000)", output);
		// only the body that lands on the object tagged Ground is logged
		Assert.Single(Regex.Matches(output, "jeeeeeeeeej"));
		// Faller comes to rest with its y at 1.
		Assert.Contains("Faller at (10.0, 1.0, 0.0) active", output);
		// The merged mesh holds 6 vertices, and the source parts are deactivated after merging.
		Assert.Contains("CombinedMesh at (0.0, 0.0, 30.0) active\n  MeshFilter: mesh=, vertexCount=6", output);
		Assert.Contains("MeshPart2 at (1.0, 0.0, 30.0) inactive", output);
	}

	[Fact]
	public void ScoreContainerSavesScoresThatLoadReadsBackFromResources() {
		int port = GameCenterServer.Start(0);
		// The score file lies in Resources beside the test assembly and is deleted in finally.
		string file = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "Resources", "scores.xml");
		try {
			string output = RegisteredPlayer(port).Play(Load + "tap TottalyTest\nwait 1\ntap SaveScoresButton\ntap LoadScoresButton\n");
			Assert.Contains("<score name=\"Ann\" score=\"500\" rank=\"1\" facebookId=\"2001\" pid=\"1\" />", File.ReadAllText(file));
			// Loaded scores keep the fetched order, Me before Ann.
			Assert.Contains("Loaded score: 2 Me 300\nLoaded score: 1 Ann 500\n", output);
		}
		finally {
			GameCenterServer.Stop();
			File.Delete(file);
		}
	}

	[Fact]
	public void ZenvirixCmsButtonCallsAreAnsweredAndLogged() {
		string output = new GameRun().Play(Load + "tap GetValueByButton\ntap GetValueButton\ntap SetOptionIDButton\ntap SetFieldIDButton\ntap GetValueByButton\n"
			+ "tap GetTimeButton\ntap IsBannerAvailableButton\ntap ShowBannerButton\ntap HideBannerButton\n"
			+ "tap IsStickeeAdsAvailableButton\ntap ShowStickeeAdsButton\ntap IsADreadyButton\nwait 0.1\n");
		// by button before the ids are set, the call fails on the missing option id
		Assert.Contains("Error Contacting Android!\n", output);
		// GetValueButton and the second GetValueByButton, tapped after both ids are set, each
		// print this line, so it appears twice.
		Assert.Equal(2, Regex.Matches(output, "Procitana vrednost sa servera je: 1 , za optionID: 10 , za fieldID: 83\n").Count);
		// Only the shape of the server time is checked, so any time matches.
		Assert.Matches("Trenutno vreme na serveru je: \\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\n", output);
		foreach (string ready in new[] { "BANNER READY\n", "Stickee WITH ID: 2 IS READY\n", "AD WITH ID: 3 IS READY\n" })
			Assert.Contains(ready, output);
	}
}

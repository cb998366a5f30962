/*
 * Drives the game's levels as a player does. Each test writes a save with Saved, runs the game in
 * its own process through GameRun.Play with RANDOM_SEED fixed, and asserts on what the `show`
 * commands print, so exact positions, counts and times can be checked. Shown cuts that output into
 * one dump per object, in the order shown. Two tests instead run in this process: one sets
 * LevelManager's counters directly to check each mission goal, and the other builds a SoundManager
 * with EngineHost and switches all sounds.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests {
	/// <summary>A player whose save has the given mission selected (and unlocked), clothes, upgrades, coins and kisses; Random seeded.</summary>
	internal static GameRun Saved(int mission, int seed = 1, string model = "0,6,16", string upgrades = "0,0,0,0", int coins = 200, int kisses = 3) {
		var run = new GameRun();
		// Segments by index: 0 "1", 1 and 2 the mission, 3 a list of 22 values, 4 model, 5
		// upgrades, 6 and 7 the "none" ids, 8 coins, 9 points, 10 playerState, 11 kisses, 12 a
		// hundred level scores, and 13 to 18 left at none or 0, among them the invited list at 14
		// and the game-center fields at 15 and 16.
		string save = "1-" + mission + "-" + mission + "-3,0,0,0,0,0,3,0,0,0,0,0,0,0,0,0,3,0,0,0,0,0-" + model + "-" + upgrades + "-none-none-" + coins
			+ "-0-0-" + kisses + "-" + string.Join(",", Enumerable.Repeat("0", 100)) + "-none-none,none-0-none-none,none-none";
		// Writes the save encrypted with Tutorial 0, keeping any other prefs already in the file.
		run.Save(save, 0);
		// The seed reaches the child process as a setting; tests pick seeds 2, 3, 5 and 7 for runs
		// where a particular power-up or sequence comes up.
		run.Settings["RANDOM_SEED"] = seed.ToString();
		return run;
	}

	/// <summary>What each `show NAME` printed for that object, in order.</summary>
	static string[] Shown(string output, string name) {
		// Matches a line that starts with the name and " at ", plus the two-space-indented
		// component lines under it. Multiline makes ^ match at each line start, Escape keeps names
		// such as "Car(Clone)" literal, and the next object's unindented line ends the match.
		return Regex.Matches(output, "^" + Regex.Escape(name) + " at .*\n(  .*\n)*", RegexOptions.Multiline).Select(m => m.Value).ToArray();
	}

	[Fact]
	public void SetupLaysTheRoadTheMissionTheTitleOneChaserThePowerUpTimesAndTheClothes() {
		// Mission 3 with clothes 3,9,19 and upgrades 1,2,3,4, shown one second after loading,
		// before any tap.
		string output = Saved(3, model: "3,9,19", upgrades: "1,2,3,4").Play("load Level\nwait 1\nshow\nshow LevelManager\nshow Player\nshow Sequence_1_1(Clone)\n"
			+ "show RollerSkate\nshow Hat2\nshow Hair\nshow Tie\nshow MissionPanel2\nshow ChaserGirl\nshow ChaserMan\nshow ChaserGirl2\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("CurrentLevelText: Level 3\n", output);
		Assert.Contains("CollectablesCountMission: 26\n", output);
		// Mission 3 shows no second mission panel and has one chaser: two of the three chaser
		// lookups find nothing.
		Assert.Contains("no object MissionPanel2", output);
		// The road and sequences start further along in steps of roadSize 200, and the first
		// sequence clone sits at z 200.
		Assert.Contains("roadStartVector=(0.0, -6.7, 999.8), roadSize=200, sequencesStartVector=(0.0, -6.7, 1400.0)", output);
		Assert.Contains("roadPartsNumber=5, currentRoadEnvironment=2,", output);
		Assert.Contains("sequencesList=[Sequence_1_1], roadSequences=[TownRoad]", output);
		Assert.Contains("coinsPool=[Coin(Clone) Coin(Clone)", output);
		Assert.Contains("Sequence_1_1(Clone) at (0.0, -6.7, 200.0) active", output);
		// Each power-up time follows the bought upgrades, and config repeats the clothes from the
		// save.
		string player = Shown(output, "Player")[0];
		Assert.Contains("magnetTime=15,", player);
		Assert.Contains("springsTime=9,", player);
		Assert.Contains("shieldTime=12,", player);
		Assert.Contains("doubleCoinsTime=18,", player);
		Assert.Contains("config=[3 9 19]", player);
		Assert.Contains("RollerSkate at (0.0, -6.7, 14.0) active", output);
		Assert.Contains("Hat2 at (0.0, -6.7, 14.0) active", output);
		// With Hat2 on, Hair is inactive.
		Assert.Contains("Hair at (0.0, -6.7, 14.0) inactive", output);
		Assert.Contains("Tie at (0.0, -6.7, 14.0) active", output);
		Assert.Equal(2, Regex.Matches(output, "no object Chaser").Count);
	}

	[Fact]
	public void ATapOnceAllowedStartsTheRunThatCountsSpeedsUpAndNeverRunsOutOfRoad() {
		// The tap at about 3 s does not start the run, because the player is still at z 14 a
		// second later; the tap two seconds after that does.
		string output = Saved(1).Play("load Level\nwait 3\ntap\nwait 1\nshow Player\nwait 1\ntap\nwait 5\nshow\nshow Player\nshow Main Camera\nshow ChaserMan\n"
			+ "wait 10\nshow LevelManager\nwait 20\nshow LevelManager\n");
		Assert.DoesNotContain("Exception", output);
		string[] player = Shown(output, "Player");
		Assert.StartsWith("Player at (0.0, -6.7, 14.0) active", player[0]);
		Assert.Contains("Score: 38\n", output);
		Assert.Contains("Distance: 201\n", output);
		Assert.StartsWith("Player at (0.0, -6.7, 116.2) active", player[1]);
		// Taken in one frame: the camera runs 12.4 behind and 10.6 above the player at 116.2, and
		// the chaser runs 7 behind him.
		Assert.StartsWith("Main Camera at (0.0, 3.9, 103.8)", Shown(output, "Main Camera")[0]);
		Assert.StartsWith("ChaserMan at (0.0, -6.7, 109.2)", Shown(output, "ChaserMan")[0]);
		string[] level = Shown(output, "LevelManager");
		// At the first show the road has moved 400 past its setup start of 999.8. Ten seconds
		// later road and sequences have moved another 600 and 800, and the speed has grown from
		// 0.968 to 1.17128, a factor of 1.21.
		Assert.Contains("roadStartVector=(0.0, -6.7, 1399.8)", level[0]);
		Assert.Contains("sequencesStartVector=(0.0, -6.7, 1800.0)", level[0]);
		Assert.Contains("gameSpeed=0.96800005,", level[0]);
		Assert.Contains("roadStartVector=(0.0, -6.7, 1999.8)", level[1]);
		Assert.Contains("sequencesStartVector=(0.0, -6.7, 2600.0)", level[1]);
		Assert.Contains("gameSpeed=1.17128,", level[1]);
	}

	[Fact]
	public void SwipesChangeLaneWithinTheRoadJumpAndSlideAndCountForTheirMissions() {
		// Lanes sit at x -8.3, 0 and 8.3: two right swipes stop at lane 1, and three left swipes
		// stop at lane -1.
		string output = Saved(4).Play("load Level\nwait 5\ntap\nswipe right\nwait 1\nswipe right\nwait 1\nshow Player\nswipe left\nwait 0.5\nswipe left\nwait 0.5\nswipe left\nwait 1\nshow Player\n"
			+ "swipe right\nwait 1\nswipe up\nwait 0.4\nshow Player\nshow\nwait 1.5\nswipe down\nshow SlidingCollider\nshow PlayerCollider\nshow LevelManager\n");
		Assert.DoesNotContain("Exception", output);
		string[] player = Shown(output, "Player");
		Assert.StartsWith("Player at (8.3, -6.7, 56.0)", player[0]);
		Assert.Contains("currentLane=1,", player[0]);
		Assert.StartsWith("Player at (-8.3, -6.7, 99.6)", player[1]);
		Assert.Contains("currentLane=-1,", player[1]);
		// 0.4 s after the jump the player is 7.1 above the ground height of -6.7 and not grounded.
		// JumpsMission reads 4 after this one jump, and five jumps meet mission 4 in the won-level
		// test.
		Assert.StartsWith("Player at (0.0, 0.4, 132.6)", player[2]);
		Assert.Contains("grounded=False,", player[2]);
		Assert.Contains("JumpsMission: 4\n", output);
		// A slide swaps the colliders: SlidingCollider on, PlayerCollider off.
		Assert.Contains("SlidingCollider at (0.0, -6.7, 166.7) active", output);
		Assert.Contains("PlayerCollider at (0.0, -6.7, 166.7) inactive", output);
		Assert.Contains("jumpsNumber=1, slidesNumber=1,", output);
	}

	[Fact]
	public void CoinsCountOneEachTwoWithDoubleCoinsAMagnetPullsThemInAndTheCoinMissionCountsDown() {
		string magnet = Saved(3).Play("load Level\nwait 5\ntap\nwait 12\nshow\nwait 5\nshow\nwait 20\nshow\n");
		Assert.DoesNotContain("Exception", magnet);
		// Mission 3's coin goal of 26 counts down as coins come in: 5 collected leave 21, 20 leave
		// 6, and panel 1 shows 0 at the end, when the global coins are the save's 200 plus 26.
		Assert.Contains("Score: 117\nCollectablesCount: 5\nCollectablesCountMission: 21\n", magnet);
		Assert.Contains("CollectablesCount: 20\nCollectablesCountMission: 6\n", magnet);
		Assert.Contains("MissionPanelText1: 0\n", magnet);
		// coins under the magnet that were collected and hidden are not pulled in again when the stretch is reused
		Assert.Contains("CoinsCollectedLevelCompleted: 26\nGlobalPointsNumber: 0\nGlobalCoinsNumber: 226\n", magnet);
		// Seed 2 brings double coins: at 17 s 15 are counted, leaving 11 of 26.
		string doubled = Saved(3, seed: 2).Play("load Level\nwait 5\ntap\nwait 17\nshow\n");
		Assert.Contains("CollectablesCount: 15\nCollectablesCountMission: 11\n", doubled);
	}

	[Fact]
	public void PowerUpsLastTheirBoughtTimeShowAnIndicatorCountAndTheSpawnerPicksANeededOne() {
		// Mission 43 with seed 2 and upgrades 0,0,1,0: a magnet is picked up by 14 s. Its collider
		// and indicator are still on 8 s later, and both are off 1.2 s after that.
		string magnet = Saved(43, seed: 2, upgrades: "0,0,1,0").Play("load Level\nwait 5\ntap\nwait 14\nshow\nshow MagnetCollider\nshow PowerUpIndicator1\n"
			+ "wait 8\nshow MagnetCollider\nshow PowerUpIndicator1\nwait 1.2\nshow MagnetCollider\nshow PowerUpIndicator1\n");
		Assert.DoesNotContain("Exception", magnet);
		Assert.Contains("MagnetsCollected: 1\n", magnet);
		string[] collider = Shown(magnet, "MagnetCollider"), indicator = Shown(magnet, "PowerUpIndicator1");
		Assert.Contains(") active", collider[0]);
		Assert.Contains(") active", indicator[0]);
		Assert.Contains("Animator: speed=0.11111111,", indicator[0]);
		Assert.Contains("powerUpType=1,", indicator[0]);
		Assert.Contains(") active", collider[1]);
		Assert.Contains(") active", indicator[1]);
		Assert.Contains(") inactive", collider[2]);
		Assert.Contains(") inactive", indicator[2]);

		// Seed 3 on mission 1: springs are collected and active, and 0.7 s after the jump the
		// player is at y 9.0.
		string springs = Saved(1, seed: 3).Play("load Level\nwait 5\ntap\nwait 14\nswipe up\nwait 0.7\nshow Player\nshow LevelManager\n");
		Assert.Contains("Player at (0.0, 9.0, 332.3)", springs);
		Assert.Contains("springsActive=True,", springs);
		Assert.Contains("springsCollected=1,", springs);

		// Mission 43 wants magnets: after two spots gave what it does not need, the third gives one.
		string needed = Saved(43, seed: 5).Play("load Level\nwait 1\nshow DoubleCoinsPowerUp(Clone)\nshow ShieldPowerUp(Clone)\nshow MagnetPowerUp(Clone)\n");
		Assert.Contains("DoubleCoinsPowerUp(Clone) at (0.0, -5.7, 310.0)", needed);
		Assert.Contains("ShieldPowerUp(Clone) at (0.0, -5.7, 900.0)", needed);
		Assert.Contains("MagnetPowerUp(Clone) at (0.0, -5.7, 1110.0)", needed);
	}

	[Fact]
	public void SpeedUpLinesSewersRampsRoadHolesCarsAndSteepGroundDoWhatTheirScriptsSay() {
		// Mission 1: 17.6 s in, a speed-up line is active with forward velocity 82.3. 1.5 s later
		// a green sewer has inverted the controls and the smoke image is fully shown, and each of
		// the two is counted once.
		string road = Saved(1).Play("load Level\nwait 5\ntap\nwait 17.6\nshow Player\nwait 1.5\nshow Player\nshow SmokeSprite\nshow LevelManager\n");
		Assert.DoesNotContain("Exception", road);
		string[] player = Shown(road, "Player");
		Assert.Contains("speedUpActive=True,", player[0]);
		Assert.Contains("velocity=(0.0, 0.0, 82.3)", player[0]);
		Assert.Contains("invertedControlsActive=True,", player[1]);
		Assert.Contains("Image: sprite=null, overrideSprite=null, fillAmount=1, color=RGBA(1.000, 1.000, 1.000, 1.000), enabled=True", road);
		Assert.Contains("greenSewersNumber=1, speedUpsNumber=1,", road);

		// Mission 45 with this seed starts with the second band's sequence: its road hole opens at the start.
		string hole = Saved(45).Play("load Level\nwait 5\ntap\nwait 0.5\nshow RoadHole\nwait 13.5\nshow RonModel\nshow LevelManager\n");
		// The hole's open animation is playing half a second after the tap; by 14 s the player
		// model is hidden and the death obstacle is the road hole.
		Assert.Contains("clips=[RoadHoleOpen], isPlaying=True", hole);
		Assert.Contains("RonModel at (0.0, -6.7, 314.1) inactive", hole);
		Assert.Contains("deathObstacle=RoadHole,", hole);
		// Taking the left lane at the start, the ramp's animation has not started at 15.5 s and is
		// playing 0.4 s later.
		string ramp = Saved(45).Play("load Level\nwait 5\ntap\nswipe left\nwait 15.5\nshow RampaLeft\nwait 0.4\nshow RampaLeft\n");
		string[] rampa = Shown(ramp, "RampaLeft");
		Assert.Contains("isPlaying=False", rampa[0]);
		Assert.Contains("isPlaying=True", rampa[1]);

		// With this seed the third band's sequence comes first: a car waits in the left lane, steep ground lies ahead.
		string cars = Saved(45, seed: 3).Play("load Level\nwait 5\ntap\nwait 10\nshow Car(Clone)\nwait 1\nshow Car(Clone)\nwait 11\nshow ChaserGirl2\nwait 1\nshow ChaserGirl2\n");
		string[] car = Shown(cars, "Car(Clone)"), chaser = Shown(cars, "ChaserGirl2");
		// The car waits in the left lane with its movement script off; a second later the script
		// is on and the car moves towards the player at 13.2 a second.
		Assert.StartsWith("Car(Clone) at (-8.3, -6.7, 450.0)", car[0]);
		Assert.Contains("ObstaclesMovementScript: movementSpeed=15, groundColliderRigidbody=null, enabled=False", car[0]);
		Assert.Contains("velocity=(0.0, 0.0, -13.2)", car[1]);
		Assert.Contains("enabled=True", car[1].Substring(car[1].IndexOf("ObstaclesMovementScript")));
		// ChaserGirl2 stands still at one show and runs at 24.2 a second later.
		Assert.Contains("velocity=(0.0, 0.0, 0.0)", chaser[0]);
		Assert.Contains("velocity=(0.0, 0.0, 24.2)", chaser[1]);
	}

	[Fact]
	public void RunningIntoAnObstacleShowsTheGameOverMenuTwoSecondsLaterUnlessAShieldSavesHimOnce() {
		// Swiping left at the start runs into an obstacle, and the player is dead by 11 s. The
		// game-over numbers appear in only one of the two full shows, the later one at 14 s, and
		// an interstitial is logged.
		string output = Saved(1).Play("load Level\nwait 5\ntap\nswipe left\nwait 11\nshow\nwait 1\nshow Player\nwait 2\nshow\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("dead=True,", output);
		Assert.Single(Regex.Matches(output, "PointsCollectedGameover: 88\nCoinsCollectedGameover: 0\nKissesNumberGameover: 3\n"));
		Assert.Contains("Activity: interstitial 2 shown", output);

		// A shield picked up at 310 takes the hit of the barrier at 370 and clears what lies near; the next one kills.
		string shield = Saved(1, seed: 7).Play("load Level\nwait 5\ntap\nwait 14\nshow PowerUpIndicator1\nswipe left\nwait 3\nshow Player\nshow LevelManager\nshow PowerUpIndicator1\nwait 12\nshow Player\n");
		// The indicator reads type 4 before the hit and is off after it.
		string[] player = Shown(shield, "Player"), indicator = Shown(shield, "PowerUpIndicator1");
		Assert.Contains("powerUpType=4,", indicator[0]);
		Assert.Contains(") inactive", indicator[1]);
		Assert.StartsWith("Player at (-8.3, -6.7, 388.0)", player[0]);
		Assert.Contains("dead=False,", player[0]);
		Assert.Contains("shieldActive=False,", player[0]);
		Assert.Contains("shieldsCollected=1,", shield);
		Assert.Contains("shieldPoped=True,", shield);
		Assert.Contains("dead=True,", player[1]);
	}

	[Fact]
	public void ContinueSpendsAKissOrBuysOneRetryStartsAnewHomeBanksTheCoins() {
		// Every case dies the same way, in the left lane, and then waits 14 s for the game-over
		// menu.
		const string die = "load Level\nwait 5\ntap\nswipe left\nwait 14\n";
		// With 3 kisses the continue button shows the kiss sprite and revives the player, leaving
		// continues at 2.
		string kiss = Saved(1).Play(die + "show ContinueButtonGameover\ntap ContinueButtonGameover\nwait 1\nshow Player\nshow RunnerGameManager\n");
		Assert.DoesNotContain("Exception", kiss);
		Assert.Contains("overrideSprite=UseKiss,", kiss);
		Assert.Contains("dead=False,", kiss);
		Assert.Contains("continues=2,", kiss);

		// With no kiss, 200 coins buy one: the first tap takes 100 coins and gives a kiss, the
		// second tap spends it to revive, and continues falls to 0.
		string buy = Saved(1, kisses: 0).Play(die + "show ContinueButtonGameover\ntap ContinueButtonGameover\nshow\nwait 1\ntap ContinueButtonGameover\nwait 1\nshow Player\nshow RunnerGameManager\n");
		Assert.Contains("overrideSprite=BuyOrange,", buy);
		Assert.Contains("KissesNumberGameover: 1\n", buy);
		Assert.Contains("GlobalCoinsNumber: 100\nGlobalKissesNumber: 1\n", buy);
		Assert.Contains("dead=False,", buy);
		Assert.Contains("coins=100,", buy);
		Assert.Contains("continues=0,", buy);

		// With 50 coins and no kiss the button is grey and changes nothing. Retry loads the Level
		// scene afresh with score and coins at 0, and the new run starts on a tap.
		string neither = Saved(1, coins: 50, kisses: 0).Play(die + "show ContinueButtonGameover\ntap ContinueButtonGameover\nwait 3\nshow Player\nshow RunnerGameManager\n"
			+ "tap GameOverRetryButton\nwait 0.1\nshow\ntap\nwait 1\nshow Player\n");
		Assert.Contains("overrideSprite=BuyGrey,", neither);
		Assert.Contains("coins=50,", neither);
		string[] player = Shown(neither, "Player");
		Assert.Contains("dead=True,", player[0]);
		Assert.Contains("Loading scene 2 (Level)\n", neither.Substring(neither.IndexOf("RunnerGameManager at")));
		Assert.Contains("Score: 0\nCollectablesCount: 0\nDistance: 220\n", neither);
		Assert.StartsWith("Player at (0.0, -6.7, 34.0) active", player[1]);

		// Mission 3: 5 coins are collected before death, and Home banks them, 200 plus 5 making
		// 205.
		string home = Saved(3).Play("load Level\nwait 5\ntap\nwait 12\nswipe right\nwait 3\nshow\ntap GameOverHomeButton\nwait 3\nshow RunnerGameManager\n");
		Assert.Contains("CoinsCollectedGameover: 5\n", home);
		Assert.Contains("Loading scene 1 (MainMenu)", home);
		Assert.Contains("coins=205,", home);
	}

	[Fact]
	public void MeetingEveryGoalEndsTheRunBanksTheCoinsAndNextUnlocksTheNextMissionOnTheMap() {
		var run = Saved(4);
		// Mission 4, seed 1: five jumps after 12 s meet every goal and end the run.
		string output = run.Play("load Level\nwait 5\ntap\nwait 12\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1.6\nswipe up\nwait 1\nshow\nshow Player\n"
			+ "tap NextButton\nwait 4\nshow RunnerGameManager\nshow\n");
		Assert.DoesNotContain("Exception", output);
		// The 20 coins added to 200 give 220; NextButton and a rotating object appear, and no
		// LevelFinished button does.
		Assert.Contains("PointsCollectedLevelCompleted: 248\nCoinsCollectedLevelCompleted: 20\n", output);
		Assert.Contains("GlobalCoinsNumber: 220\n", output);
		Assert.Contains("button: NextButton\n", output);
		Assert.DoesNotContain("button: LevelFinished", output);
		Assert.Contains("RotationScript: speed=90, enabled=True", output);
		// Next unlocks and selects mission 5 and keeps 248 for mission 4 at index 4 of
		// levelPoints, and the main menu headline reads Level 5.
		Assert.Contains("missionUnlocked=5, missionSelected=5,", output);
		Assert.Contains("coins=220, points=248,", output);
		Assert.Contains("levelPoints=[0 0 0 0 248 0", output);
		Assert.Contains("scene: MainMenu", output);
		Assert.Contains("Headline: Level 5\n", output);
		// The written save has mission 5 at index 1, then 220 coins, 248 points, playerState 0 and
		// 3 kisses at indexes 8 to 11, followed by the level scores.
		string save = run.Progress();
		Assert.StartsWith("1-5-", save);
		Assert.Contains("-220-248-0-3-0,0,0,0,248,0,", save);
	}

	[Fact]
	public void EndlessHasNoMissionPanelsAndKeepsItsBestScoreOnRetryAndHome() {
		// Mission 99 is Endless: no mission panels and all four sequence bands. After dying at 20
		// s, Retry and then Home both leave points at 136.
		string output = Saved(99).Play("load Level\nwait 1\nshow\nshow MissionPanel1\nshow LevelManager\nwait 4\ntap\nswipe left\nwait 20\nshow\ntap GameOverRetryButton\nwait 1\nshow RunnerGameManager\n"
			+ "tap\nwait 1\ntap PauseButton\ntap PauseHomeButton\nwait 2\nshow RunnerGameManager\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("CurrentLevelText: Endless\n", output);
		Assert.Contains("no object MissionPanel1", output);
		Assert.Contains("sequencesList=[Sequence_1_1 Sequence_2_1 Sequence_3_1 Sequence_4_1]", output);
		Assert.Contains("PointsCollectedGameover: 136\n", output);
		string[] manager = Shown(output, "RunnerGameManager");
		Assert.Contains(" points=136,", manager[0]);
		Assert.Contains("Loading scene 1 (MainMenu)", output);
		Assert.Contains(" points=136,", manager[1]);
	}

	[Fact]
	public void ThePauseButtonEscapeOrGoingToTheBackgroundPauseAndUnpauseResumes() {
		// Positions: z 34.0 while paused after a second of running, and 54.3 a second after
		// Unpause. It is still 54.3 after the app goes to the background and back, so resuming
		// does not unpause; it is 75.x after Unpause, and Escape pauses, so the two shows a second
		// apart match.
		string output = Saved(1).Play("load Level\nwait 5\ntap\nwait 1\ntap PauseButton\nwait 1\nshow Player\nshow\ntap UnpauseButton\nwait 1\nshow Player\n"
			+ "pause\nresume\nwait 1\nshow Player\ntap UnpauseButton\nwait 1\nkey Escape\nshow Player\nwait 1\nshow Player\n"
			+ "tap UnpauseButton\nwait 1\nshow\ntap PauseHomeButton\nwait 1\n");
		Assert.DoesNotContain("Exception", output);
		string[] player = Shown(output, "Player");
		Assert.StartsWith("Player at (0.0, -6.7, 34.0)", player[0]);
		Assert.Contains("PauseLevelText: Level 1\n", output);
		Assert.Contains("button: UnpauseButton\n", output);
		Assert.StartsWith("Player at (0.0, -6.7, 54.3)", player[1]);
		Assert.StartsWith("Player at (0.0, -6.7, 54.3)", player[2]);
		Assert.StartsWith("Player at (0.0, -6.7, 75.", player[3]);
		Assert.Equal(player[3], player[4]);
		// the closed pause menu takes no touch: its buttons are not shown and Home does nothing
		Assert.Single(Regex.Matches(output, "button: UnpauseButton\n"));
		Assert.DoesNotContain("Loading scene 1", output);
	}

	[Fact]
	public void TheSoundAndMusicButtonsSwitchSoundCarsIncludedAndMusicAndSaveTheChoice() {
		// Mission 45 with seed 3 puts a car in view so that its sound can be checked.
		var run = Saved(45, seed: 3);
		// With both switched off, the car's sound stops, the theme's volume is 0, the button shows
		// SoundOff, and both prefs are 0.
		string off = run.Play("load Level\nwait 5\ntap\nwait 1\ntap PauseButton\ntap SoundButton\ntap MusicButton\nshow Car(Clone)\nshow MainTheme\nshow SoundButton\n");
		Assert.DoesNotContain("Exception", off);
		Assert.Contains("isPlaying=False", Shown(off, "Car(Clone)")[0]);
		Assert.Contains("volume=0,", Shown(off, "MainTheme")[0]);
		Assert.Contains("sprite=SoundOff,", off);
		Assert.Equal("0", run.Pref("Sound"));
		Assert.Equal("0", run.Pref("Music"));
		// The next launch reads the prefs, so car and theme start silent; switching both back on
		// plays them and saves Sound 1.
		string on = run.Play("load Level\nwait 1\nshow Car(Clone)\nshow MainTheme\nwait 4\ntap\ntap PauseButton\ntap SoundButton\ntap MusicButton\nshow Car(Clone)\nshow MainTheme\n");
		Assert.Contains("isPlaying=False", Shown(on, "Car(Clone)")[0]);
		Assert.Contains("isPlaying=False", Shown(on, "MainTheme")[0]);
		Assert.Contains("isPlaying=True", Shown(on, "Car(Clone)")[1]);
		Assert.Contains("isPlaying=True", Shown(on, "MainTheme")[1]);
		Assert.Equal("1", run.Pref("Sound"));
	}

	[Fact]
	public void TutorialHintsHoldTheGameUntilTheAskedSwipeOrTapAndTheEndGivesTheControlsBack() {
		// Mission 0 is the tutorial, and each hint holds the player until its own swipe. A left
		// swipe under "Swipe up to jump" leaves him where he was, as the first 30 characters of
		// the two dumps (name and position) show.
		string first = Saved(0).Play("load Level\nwait 1\nshow\nwait 4\ntap\nwait 12\nshow\nshow Player\nswipe left\nwait 1\nshow Player\nswipe up\nwait 3\nshow\n"
			+ "swipe down\nwait 3\nshow\nswipe left\nwait 3\nshow\nswipe right\nwait 3\nshow TutorialOutfit\ntap\nwait 3\nshow Player\ntap\nwait 1\nswipe left\nwait 0.5\nshow Player\n");
		Assert.DoesNotContain("Exception", first);
		Assert.Contains("CurrentLevelText: Tutorial\n", first);
		string[] player = Shown(first, "Player");
		Assert.Contains("TutorialText: Swipe up to jump\n", first);
		Assert.StartsWith(player[0].Substring(0, 30), player[1]);
		Assert.Contains("TutorialText: Swipe down to slide\n", first);
		Assert.Contains("TutorialText: Swipe left to change side\n", first);
		Assert.Contains("TutorialText: Swipe right to change side\n", first);
		Assert.Contains("TutorialOutfit at (0.0, 0.0, 0.0) active", first);
		// At the outfit screen tutorial is still on; after the taps it is off, and a left swipe
		// moves him to lane -1.
		Assert.Contains("tutorial=True,", player[2]);
		Assert.Contains("tutorial=False,", player[3]);
		Assert.Contains("currentLane=-1,", player[3]);

		// Mission 40: the power-up hint holds the player until a tap, then the sewage hint shows;
		// afterwards the controls are inverted and tutorial is off.
		string second = Saved(40).Play("load Level\nwait 5\ntap\nwait 12\nshow TutorialPowerUps\nshow Player\nwait 1\nshow Player\ntap\nwait 5\nshow TutorialSewageSmell\ntap\nwait 4\ntap\nwait 1\nshow Player\n");
		Assert.DoesNotContain("Exception", second);
		player = Shown(second, "Player");
		Assert.Contains("TutorialPowerUps at (0.0, 0.0, 0.0) active", second);
		Assert.StartsWith(player[0].Substring(0, 30), player[1]);
		Assert.Contains("TutorialSewageSmell at (0.0, 0.0, 0.0) active", second);
		Assert.Contains("invertedControlsActive=True,", player[2]);
		Assert.Contains("tutorial=False,", player[2]);
	}

	[Fact]
	public void AGreenSewerSwapsLeftWithRightAndUpWithDownUnlessAShieldAbsorbsIt() {
		// Mission 1 after 19 s, with inverted controls: left goes to lane 1 and right back to 0,
		// up counts as a slide and down as a jump.
		string output = Saved(1).Play("load Level\nwait 5\ntap\nwait 19\nswipe left\nwait 0.5\nshow Player\nswipe right\nwait 0.5\nshow Player\n"
			+ "swipe up\nwait 0.2\nshow LevelManager\nswipe down\nwait 0.2\nshow LevelManager\n");
		Assert.DoesNotContain("Exception", output);
		string[] player = Shown(output, "Player"), level = Shown(output, "LevelManager");
		Assert.Contains("invertedControlsActive=True,", player[0]);
		Assert.Contains("currentLane=1,", player[0]);
		Assert.Contains("currentLane=0,", player[1]);
		Assert.Contains("jumpsNumber=0, slidesNumber=1,", level[0]);
		Assert.Contains("jumpsNumber=1, slidesNumber=1,", level[1]);

		// Seed 7: a shield taken before the sewer pops on it, so the controls stay normal, the
		// sewer is still counted and the pop sound plays.
		string shielded = Saved(1, seed: 7).Play("load Level\nwait 5\ntap\nwait 19\nshow Player\nshow LevelManager\nshow ShieldPopSound\n");
		Assert.Contains("shieldActive=False,", shielded);
		Assert.Contains("invertedControlsActive=False,", shielded);
		Assert.Contains("shieldsCollected=1,", shielded);
		Assert.Contains("greenSewersNumber=1,", shielded);
		Assert.Contains("isPlaying=True", Shown(shielded, "ShieldPopSound")[0]);
	}

	[Fact]
	public void AMissionIsPassedOnlyWhenEachOfItsGoalsIsMet() {
		// One setter per goal, in the order of the mission array's 11 slots. The points setter
		// subtracts twice the distance, so points plus twice the distance equals v: with distance
		// 3, v 9 sets points to 3.
		System.Action<int>[] count = {
			v => LevelManager.points = v - 2 * LevelManager.distance, v => LevelManager.distance = v, v => LevelManager.coinsCollected = v,
			v => LevelManager.magnetsCollected = v, v => LevelManager.doubleCoinsCollected = v, v => LevelManager.shieldsCollected = v,
			v => LevelManager.springsCollected = v, v => LevelManager.jumpsNumber = v, v => LevelManager.slidesNumber = v,
			v => LevelManager.greenSewersNumber = v, v => LevelManager.speedUpsNumber = v };
		for (int goal = 0; goal < 11; goal++) {
			LevelManager.mission = new int[11];
			// Resetting with 0 also runs the points setter, which leaves points at minus twice the
			// previous distance; the next line sets it back to 0.
			foreach (var reset in count) reset(0);
			LevelManager.points = 0;
			// Distance is 3, not 0, so the points setter really subtracts something; the distance
			// goal overwrites it when that goal is tested.
			LevelManager.distance = 3;
			// Only this goal is nonzero, so it alone decides: 9 of 10 fails and 10 passes.
			LevelManager.mission[goal] = 10;
			count[goal](9);
			Assert.False(LevelManager.CheckIfMissionIsPassed(), "goal " + goal);
			count[goal](10);
			Assert.True(LevelManager.CheckIfMissionIsPassed(), "goal " + goal);
		}
	}

	[Fact]
	public void TurningAllSoundsOffAndOnSavesTheChoiceStopsTheSoundManagersSourcesAndStartsNone() {
		// A fresh prefs path, so the pref reads below see only this test's writes.
		System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", new GameRun().PrefsFile);
		UnityEngine.EngineHost.Reset();
		UnityEngine.EngineHost.Build(() => {
			SoundManager sounds = new UnityEngine.GameObject("SoundManager").AddComponent<SoundManager>();
			// Each public instance AudioSource field gets its own object, so no SoundManager
			// source is left empty.
			foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(UnityEngine.AudioSource) && !f.IsStatic))
				field.SetValue(sounds, new UnityEngine.GameObject(field.Name).AddComponent<UnityEngine.AudioSource>());
		});
		// The six static sources are played first so that stopping them can be seen.
		var six = new[] { SoundManager.magnetCollectedSound, SoundManager.springCollectedSound, SoundManager.runningSound, SoundManager.deathSound1, SoundManager.deathSound2, SoundManager.deathSound3 };
		foreach (var s in six) s.Play();
		SoundManager.TurnOffAllSounds();
		Assert.False(LevelManager.sound);
		Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("Sound"));
		Assert.All(six, s => Assert.False(s.isPlaying));
		// Turning sounds on saves 1 but restarts none of the stopped sources.
		SoundManager.TurnOnAllSounds();
		Assert.True(LevelManager.sound);
		Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("Sound"));
		Assert.All(six, s => Assert.False(s.isPlaying));
	}
}

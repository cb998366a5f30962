using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests {
	/// <summary>A player whose save has the given mission selected (and unlocked), clothes, upgrades, coins and kisses; Random seeded.</summary>
	static GameRun Saved(int mission, int seed = 1, string model = "0,6,16", string upgrades = "0,0,0,0", int coins = 200, int kisses = 3) {
		var run = new GameRun();
		string save = "1-" + mission + "-" + mission + "-3,0,0,0,0,0,3,0,0,0,0,0,0,0,0,0,3,0,0,0,0,0-" + model + "-" + upgrades + "-none-none-" + coins
			+ "-0-0-" + kisses + "-" + string.Join(",", Enumerable.Repeat("0", 100)) + "-none-none,none-0-none-none,none-none";
		File.WriteAllText(run.PrefsFile, "{\"PlayerData\":\"" + XXTea.Encrypt(save, SecureIO.key) + "\",\"Tutorial\":0,\"Sound\":1,\"Music\":1}");
		run.Settings["RANDOM_SEED"] = seed.ToString();
		return run;
	}

	/// <summary>What each `show NAME` printed for that object, in order.</summary>
	static string[] Shown(string output, string name) {
		return Regex.Matches(output, "^" + Regex.Escape(name) + " at .*\n(  .*\n)*", RegexOptions.Multiline).Select(m => m.Value).ToArray();
	}

	[Fact]
	public void SetupLaysTheRoadTheMissionTheTitleOneChaserThePowerUpTimesAndTheClothes() {
		string output = Saved(3, model: "3,9,19", upgrades: "1,2,3,4").Play("load Level\nwait 1\nshow\nshow LevelManager\nshow Player\nshow Sequence_1_1(Clone)\n"
			+ "show RollerSkate\nshow Hat2\nshow Hair\nshow Tie\nshow MissionPanel2\nshow ChaserGirl\nshow ChaserMan\nshow ChaserGirl2\n");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("CurrentLevelText: Level 3\n", output);
		Assert.Contains("CollectablesCountMission: 26\n", output);
		Assert.Contains("no object MissionPanel2", output);
		Assert.Contains("roadStartVector=(0.0, -6.7, 999.8), roadSize=200, sequencesStartVector=(0.0, -6.7, 1400.0)", output);
		Assert.Contains("roadPartsNumber=5, currentRoadEnvironment=2,", output);
		Assert.Contains("sequencesList=[Sequence_1_1], roadSequences=[TownRoad]", output);
		Assert.Contains("coinsPool=[Coin(Clone) Coin(Clone)", output);
		Assert.Contains("Sequence_1_1(Clone) at (0.0, -6.7, 200.0) active", output);
		string player = Shown(output, "Player")[0];
		Assert.Contains("magnetTime=15,", player);
		Assert.Contains("springsTime=9,", player);
		Assert.Contains("shieldTime=12,", player);
		Assert.Contains("doubleCoinsTime=18,", player);
		Assert.Contains("config=[3 9 19]", player);
		Assert.Contains("RollerSkate at (0.0, -6.7, 14.0) active", output);
		Assert.Contains("Hat2 at (0.0, -6.7, 14.0) active", output);
		Assert.Contains("Hair at (0.0, -6.7, 14.0) inactive", output);
		Assert.Contains("Tie at (0.0, -6.7, 14.0) active", output);
		Assert.Equal(2, Regex.Matches(output, "no object Chaser").Count);
	}

	[Fact]
	public void ATapOnceAllowedStartsTheRunThatCountsSpeedsUpAndNeverRunsOutOfRoad() {
		string output = Saved(1).Play("load Level\nwait 3\ntap\nwait 1\nshow Player\nwait 1\ntap\nwait 5\nshow\nshow Player\nshow Main Camera\nshow ChaserMan\n"
			+ "wait 10\nshow LevelManager\nwait 20\nshow LevelManager\n");
		Assert.DoesNotContain("Exception", output);
		string[] player = Shown(output, "Player");
		Assert.StartsWith("Player at (0.0, -6.7, 14.0) active", player[0]);
		Assert.Contains("Score: 36\n", output);
		Assert.Contains("Distance: 202\n", output);
		Assert.StartsWith("Player at (0.0, -6.7, 116.2) active", player[1]);
		Assert.StartsWith("Main Camera at (0.0, 3.9, 103.8)", Shown(output, "Main Camera")[0]);
		Assert.StartsWith("ChaserMan at (0.0, -6.7, 109.2)", Shown(output, "ChaserMan")[0]);
		string[] level = Shown(output, "LevelManager");
		Assert.Contains("roadStartVector=(0.0, -6.7, 1399.8)", level[0]);
		Assert.Contains("sequencesStartVector=(0.0, -6.7, 1800.0)", level[0]);
		Assert.Contains("gameSpeed=0.96800005,", level[0]);
		Assert.Contains("roadStartVector=(0.0, -6.7, 1999.8)", level[1]);
		Assert.Contains("sequencesStartVector=(0.0, -6.7, 2600.0)", level[1]);
		Assert.Contains("gameSpeed=1.17128,", level[1]);
	}
}

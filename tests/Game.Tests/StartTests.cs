/*
 * Runs the splash for four seconds and checks that both of its sounds play. It also checks that
 * the phone check writes 720x1280 to the prefs file and removes itself, that four notifications
 * are scheduled, and that MainMenu loads behind an enabled canvas.
 */
using System.IO;
using Xunit;

public class StartTests {
	[Fact]
	public void SplashPlaysItsSoundsChecksThePhoneAndLoadsTheMap() {
		var run = new GameRun();
		string output = run.Play("wait 4\nshow LogoSound\nshow ChasingSound\nshow PhoneSpecificationCheck\nwait 3\nshow LoadingCanvasHolder\n");
		Assert.Matches("LogoSound at .*\n  AudioSource: .*isPlaying=True", output);
		Assert.Matches("ChasingSound at .*\n  AudioSource: .*isPlaying=True", output);
		Assert.Contains("no object PhoneSpecificationCheck", output);
		Assert.Contains("\"GPWidth\":720,\"GPHeight\":1280", File.ReadAllText(run.PrefsFile));
		Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(output, "Activity: notification 112233.. in").Count);
		Assert.Contains("Loading scene 1 (MainMenu)", output);
		Assert.Matches("Canvas: .*enabled=True", output);
	}
}

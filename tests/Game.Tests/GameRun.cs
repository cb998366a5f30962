// Runs the game as a player does: the start (Program) in its own process, with a PlayerPrefs
// file and the other settings given, fed the typed commands; returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun {
	public string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	public string ParseFile = Path.Combine(Path.GetTempPath(), "parse-" + Guid.NewGuid().ToString("N") + ".json");
	public Dictionary<string, string> Settings = new Dictionary<string, string>();

	/// <summary>A value the game saved in PlayerPrefs, as text.</summary>
	public string Pref(string key) {
		return JsonDocument.Parse(File.ReadAllText(PrefsFile)).RootElement.GetProperty(key).ToString();
	}

	/// <summary>The saved progress, decrypted as RunnerGameManager reads it.</summary>
	public string Progress() {
		return XXTea.Decrypt(Pref("PlayerData"), SecureIO.key);
	}

	/// <summary>Saves this progress (encrypted as RunnerGameManager writes it) and tutorial flag, keeping the other prefs.</summary>
	public void Save(string progress, int tutorial) {
		var prefs = File.Exists(PrefsFile) ? JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(PrefsFile)) : new Dictionary<string, object>();
		prefs["PlayerData"] = XXTea.Encrypt(progress, SecureIO.key);
		prefs["Tutorial"] = tutorial;
		File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
	}

	/// <summary>Starts the game, types the commands (one a line) and returns its output.</summary>
	public string Play(string commands) {
		var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location)
		};
		start.Environment["PLAYERPREFS_FILE"] = PrefsFile;
		start.Environment["PARSE_DATA_FILE"] = ParseFile;
		start.Environment.Remove("FB_USER");
		foreach (var s in Settings) start.Environment[s.Key] = s.Value;
		using (Process game = Process.Start(start)) {
			var error = game.StandardError.ReadToEndAsync();
			game.StandardInput.Write(commands.Replace("\r", ""));
			game.StandardInput.Close();
			string output = game.StandardOutput.ReadToEnd();
			Assert.True(game.WaitForExit(600000), "the game did not end");
			return output + error.Result;
		}
	}
}

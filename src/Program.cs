/*
 * The start: registers the scenes by index and name, as the build settings list them, and hands
 * over to the engine stand-in's command loop, which loads scene 0 and reads the player's commands
 * from standard input.
 */
using System;
using UnityEngine;

public static class Program {

	public static void RegisterScenes() {
		EngineHost.RegisterScene(0, "Splash", SplashScene.Build);
		EngineHost.RegisterScene(1, "MainMenu", MainMenuScene.Build);
		EngineHost.RegisterScene(2, "Level", LevelScene.Build);
		EngineHost.RegisterScene(3, "Test", TestScene.Build);
	}

	public static void Main(string[] args) {
		RegisterScenes();
		CommandLoop.Run(Console.In);
	}
}

/*
 * Scene "MainMenu", built in code as the editor's scene would hold it.
 */
using UnityEngine;

public static class MainMenuScene {

	public static void Build() {
	}
}

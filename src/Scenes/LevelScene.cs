/*
 * Scene "Level", built in code as the editor's scene would hold it.
 */
using UnityEngine;

public static class LevelScene {

	public static void Build() {
	}
}

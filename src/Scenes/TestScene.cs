/*
 * Scene "Test", built in code as the editor's scene would hold it.
 */
using UnityEngine;

public static class TestScene {

	public static void Build() {
	}
}

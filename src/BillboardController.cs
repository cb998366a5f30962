/*
 * Gives three continues on the first billboard click only, remembers that grant in PlayerPrefs key
 * b across sessions, and opens an external page on every click.
 */
using UnityEngine;

public class BillboardController : MonoBehaviour {

	void Awake()
	{
		if (!PlayerPrefs.HasKey ("b")) {
			PlayerPrefs.SetInt ("b", 0);
		} else {
			int value = PlayerPrefs.GetInt ("b");
			if (value == 0) {
				RunnerGameManager.billboardVisited = false;
			} else {
				RunnerGameManager.billboardVisited = true;
			}
		}
	}

	void OnMouseUp()
	{
		if (!RunnerGameManager.billboardVisited) {
			RunnerGameManager.continues += 3;
			RunnerGameManager.billboardVisited = true;
			PlayerPrefs.SetInt("b",1);
		}
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=ExampleStudio");
	}
}

/*
 * Declares a component whose public PlayPressed method performs no action.
 */
using UnityEngine;

public class PlayButtonTest : MonoBehaviour {
	

	public void PlayPressed () {
		
	}
}

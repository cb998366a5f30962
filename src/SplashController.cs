/*
 * Waits 6.5 seconds after start, shows the loading canvas, then loads the scene whose build index
 * comes right after the current one.
 */
using UnityEngine;
using System.Collections;

public class SplashController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine (WaitAndLoad ());
	}

	IEnumerator WaitAndLoad()
	{
		yield return new WaitForSeconds(6.5f); 
		LoadingCanvasController.instance.ShowLoadingCanvas ();
		Application.LoadLevel (Application.loadedLevel + 1);
	}

}

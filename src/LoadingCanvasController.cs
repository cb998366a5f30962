/*
 * Keeps a single loading canvas alive across scene loads and shows it with a randomly picked tip
 * image. Before a scene change it plays the Animator transition; on exit it enables the Canvas
 * directly. Before a scene change it also records the scene being left in
 * RunnerGameManager.lastLevel, so that reloading scene 2 from scene 2 lets the run start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingCanvasController : MonoBehaviour
{

	public Sprite[] tips;

	public bool shown;

	private int sample;

	#region singleton
	public static LoadingCanvasController instance;
	#endregion

	public Image tipsImage;
	public Image loadingDots;

	public Image fadeOverlay;

	public AsyncOperation async = null;

	#region awake method
	/// <summary>
	/// The first instance becomes the persistent singleton. Any later copy, such as one in a
	/// reloaded scene, destroys its own GameObject.
	/// </summary>
	void Awake() {
		if (instance == null) {
			DontDestroyOnLoad (gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		shown = false;
		sample = 0;
	}

	IEnumerator WaitForLevelLoadAsync() {
		yield return new WaitForSeconds (1f);
		async = Application.LoadLevelAsync ("MainMenu");
		async.allowSceneActivation = false;
		yield return async;
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
			
	}
	#endregion

	public void ShowLoadingCanvas()
	{
		// Random.Range with int bounds excludes the upper bound, so the tip index runs from 0 to
		// tips.Length - 1, and tips must hold at least one sprite.
		sample = Random.Range (0, tips.Length);
		RunnerGameManager.lastLevel = Application.loadedLevel;
		tipsImage.overrideSprite = tips [sample];
		gameObject.GetComponent<Animator> ().Play ("LoadingCanvasTransition");
	}

	public void ShowCanvasOnExit()
	{
		sample = Random.Range (0, tips.Length);
		tipsImage.overrideSprite = tips [sample];
		gameObject.GetComponent<Animator> ().enabled = false;
		gameObject.GetComponent<Canvas> ().enabled = true;
	}

	public void CloseLoadingCnavas()
	{
		gameObject.GetComponent<Canvas> ().enabled = false;
	}

	public void EnableInteraction()
	{
		if (Application.loadedLevel == 2) {
			LevelManager.canStartRun = true;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		if (level == 2) {
			if (RunnerGameManager.lastLevel == 2) {
				LevelManager.canStartRun = true;
			}
		}
	}

	public void EnableInteractionReload()
	{
		Time.timeScale = 1;
		LevelManager.gamePaused = false;
		LevelManager.canStartRun = true;
		LevelManager.gameStarted = true;
	}
}

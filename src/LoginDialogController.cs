/*
 * Closes a login dialog in one of two ways: cancelling hands input back to the main menu scene,
 * and logging in starts the backend login when the Facebook SDK is initialized.
 */
using UnityEngine;

public class LoginDialogController : MonoBehaviour {

	public MainMenuSceneController mainMenuSceneController;
	public MainMenuController mainMenu;
	public BackendManager backendManager;
	public LoadingCanvasController loadingCanvas;

	// Use this for initialization
	void Awake () {
		backendManager = GameObject.Find("BackgroundManager").GetComponent<BackendManager> ();
		loadingCanvas = GameObject.Find ("LoadingCanvasHolder").GetComponent<LoadingCanvasController> ();
	}

	public void Cancel()
	{
		gameObject.SetActive (false);
		mainMenuSceneController.enableInteraction = true;
	}

	public void Login()
	{
		// Without an initialized SDK the dialog just closes and scene interaction is restored.
		if (FB.IsInitialized) {
			backendManager.CallLogin ();
			gameObject.SetActive (false);
		} else {
			mainMenuSceneController.enableInteraction = true;
			gameObject.SetActive (false);
		}
	}
}

/*
 * Drives the main menu UI: it opens and closes the mission, shop, earn-coins, leaderboard and
 * settings panels and keeps the coin, points and continues labels in step with RunnerGameManager's
 * static values. It also routes purchases, rewarded videos, invites and Facebook login or logout
 * to the backend and store singletons. Each Open method turns off
 * MainMenuSceneController.enableInteraction and sets its open flag; its Close method undoes both.
 * Update reads those flags when Home, Escape or Menu is released, to choose between quitting and
 * closing panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {

	public GameObject missionPanel;
	public GameObject missionPanelHiddenButton;
	public GameObject mainCamera;
	public GameObject shopPanel;
	public GameObject earnCoinsPanel;
	public GameObject leaderboardPanel;
	public GameObject settingsPanel;
	public GameObject leaderboardDialog;

	public GameObject characterHolder;

	public Sprite upgrdeBarYellow;
	public Sprite upgradeBarGreen;

	public float upgrade1;
	/// <summary>
	/// Current level of each upgrade, from 0 to 5. The same index selects upgradeBars,
	/// upgradeCoins, upgradesPrices and upgradeButtons, so these arrays must line up.
	/// </summary>
	public int[] upgradeValues;

	public GameObject[] upgradeBars;
	public GameObject[] upgradeCoins;
	public Text[] upgradesPrices;
	public GameObject[] upgradeButtons;

	public Text coinsText;
	public Text kissesText;
	public Text pointsText;


	public BackendManager backendManager;
	public TouchCameraControl touchControll;

	public bool missionPanelOpen;
	public bool earnCoinsPanelOpen;
	public bool settingsPanelOpen;
	public bool equipPanelOpen;
	public bool leaderboardPanelOpen;
	public bool shopPanelOpen;
	public bool leaderboardDialogOpen;

	public MainMenuSceneController mainMenuSceneController;

	public GameObject renderModelHolder;

	public AndroidInApp androidInAppManager;

	public MenuSoundManager menuSoundManager;

	public GameObject watchVideoHolder;

	public bool permissionsAsked;

	/// <summary>
	/// Guards the mission panel against a second open or close while one is in effect. It changes
	/// at once, while missionPanelOpen is cleared only after the close animation wait.
	/// </summary>
	public bool missionPanelOpened;

	public GameObject errorMessage;

	public Text CoinPackPrice1;
	public Text CoinPackPrice2;
	public Text CoinPackPrice3;
	public Text RemoveAdsPrice;

	public GameObject buttonRemoveAds;

	public GameObject blockImage;

	#region Intialization
	// Use this for initialization
	void Awake () {

		mainCamera = GameObject.FindGameObjectWithTag ("MainMenuSceneController");
		backendManager = GameObject.Find("BackgroundManager").GetComponent<BackendManager> ();


		upgrade1 = 00.0f;

		missionPanelOpen = false;
		earnCoinsPanelOpen = false;
		settingsPanelOpen = false;
		equipPanelOpen = false;
		leaderboardPanelOpen = false;
		shopPanelOpen = false;
		coinsText.text = RunnerGameManager.coins.ToString ();
		pointsText.text = RunnerGameManager.points.ToString ();
		kissesText.text = RunnerGameManager.continues.ToString ();
		permissionsAsked = false;

	}

	void Start()
	{
		coinsText.text = RunnerGameManager.coins.ToString ();
		pointsText.text = RunnerGameManager.points.ToString ();
		kissesText.text = RunnerGameManager.continues.ToString ();
		// When returning with showMissionMenu set, the stored mission index is advanced by one
		// before the panel opens: 3 becomes 4, and mission 4 is shown and walked to.
		if (RunnerGameManager.showMissionMenu) {
			RunnerGameManager.missionSelected++;
			OpenMissionPanel (RunnerGameManager.missionSelected);
		}
			
		CoinPackPrice1.text = ZenvirixAndroidInApps.pack1Price;
		CoinPackPrice2.text = ZenvirixAndroidInApps.pack2Price;
		CoinPackPrice3.text = ZenvirixAndroidInApps.pack3Price;
		RemoveAdsPrice.text = ZenvirixAndroidInApps.removeAdsPrice;
		// The remove-ads button is disabled only when the "_buy" key exists and either holds 1 or
		// the store reports removeAdsStatus 0. With no key saved, the button stays as set in the
		// scene.
		if (PlayerPrefs.HasKey ("_buy")) {
			if (PlayerPrefs.GetInt ("_buy") == 1 || ZenvirixAndroidInApps.removeAdsStatus == 0) {
				HideRemoveAds ();
			}
		}
	}
	#endregion

	#region MissionPanel
	public void CloseMissionPanel()
	{
		StartCoroutine (CloseMissionPanelWait ());
	}

	IEnumerator CloseMissionPanelWait()
	{
		// The flag is cleared before the 0.3 second wait, so a repeated call during the close
		// animation finds it false and does nothing.
		if (missionPanelOpened) {
			missionPanelOpened = false;
			missionPanel.GetComponent<Animator> ().Play ("CloseMissionPanel", 0, 0);
			yield return new WaitForSeconds (0.3f);
			missionPanel.SetActive (false);
			mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = true;
			missionPanelHiddenButton.SetActive (false);
			missionPanelOpen = false;
			// The interstitial is requested only after the panel is gone, and only when the player
			// has not removed ads.
			if (!RunnerGameManager.removeAds) {
				ZenvirixCMS.Instance.ShowInterstitial (3);
			}
		}
	}

	public void OpenMissionPanel(int itemNumber)
	{
		if (!missionPanelOpened) {
			missionPanel.SetActive (true);
			missionPanelHiddenButton.SetActive (true);
			// The character starts walking toward the chosen mission while the panel animates in;
			// MovePlayer waits one second before moving.
			characterHolder.GetComponent<MainMenuPlayerController> ().MovePlayer (itemNumber, true);
			missionPanel.GetComponent<MissionPanelCOntroller> ().MissionShow (itemNumber);
			mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
			missionPanelOpen = true;
			menuSoundManager.ButtonClick ();
			missionPanel.GetComponent<Animator> ().Play ("OpenMissionPanel", 0, 0);
			missionPanelOpened = true;
		}
	}
	#endregion

	#region ShopPanel
	public void OpenShop()
	{
		shopPanel.SetActive (true);
		shopPanel.GetComponent<EquipPanelController> ().DecoratePanel ();
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
		renderModelHolder.GetComponent<ClothConfiguration> ().ConfigureClothes ();
		shopPanelOpen = true;
	}

	public void CloseShop()
	{
		shopPanel.SetActive (false);
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = true;
		shopPanelOpen = false;
	}

	/// <summary>
	/// Raises the level by one and clamps it at 5, then maps it to a bar fill: a level of 2 becomes
	/// 3 and the bar fills to 0.595. At 5 the bar is full and green, the coin icon and button are
	/// hidden and the price reads "MAX". Later calls only reapply the full bar.
	/// </summary>
	public void BuyUpgrade(int index)
	{
		upgradeValues [index]++;
		if (upgradeValues [index] > 5) {
			upgradeValues [index] = 5;
		}

		float value = 0f;
		switch (upgradeValues [index]) {
		case 0:
			value = 0.000f;
			break;
		case 1:
			value = 0.218f;
			break;
		case 2:
			value = 0.403f;
			break;
		case 3:
			value = 0.595f;
			break;
		case 4:
			value = 0.784f;
			break;
		case 5:
			value = 1.000f;
			break;
		}

		upgradeBars[index].GetComponent<Image> ().fillAmount = value;
		if (upgradeValues [index] == 5) {
			upgradeBars [index].GetComponent<Image> ().overrideSprite = upgradeBarGreen;
			upgradeCoins [index].SetActive (false);
			upgradesPrices [index].text = "MAX";
			upgradeButtons [index].SetActive (false);
		}
	}
	#endregion

	#region EarnCoinsPanel
	public void OpenEarnCoins()
	{
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
		earnCoinsPanel.SetActive (true);
		RunnerGameManager.videoIsReady = false;
		if (ZenvirixAndroidInApps.removeAdsStatus == 0) {
			buttonRemoveAds.GetComponent<Button> ().interactable = false;
		}
		earnCoinsPanelOpen = true;
	}

	public void CloseEarnCoins()
	{
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = true;
		earnCoinsPanel.SetActive (false);
		earnCoinsPanelOpen = false;
	}
	#endregion

	#region LeaderboardPopup
	public void OpenLeaderboard()
	{
		if (FB.IsInitialized) {
			mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
			// A logged-in player with a nonzero playerState gets the leaderboard when both
			// permissions are granted, or once the dialog has been shown before. Otherwise, and
			// for anyone not logged in, the dialog is shown and permissionsAsked is set.
			if (RunnerGameManager.playerState != 0 && FB.IsLoggedIn) {
				if (backendManager.userPublish && backendManager.userFriends) {
					leaderboardPanel.SetActive (true);
					leaderboardPanel.GetComponent<LeaderboardMenu> ().OpenLeaderboard ();
					leaderboardPanelOpen = true;
				} else if (permissionsAsked) {
					leaderboardPanel.SetActive (true);
					leaderboardPanel.GetComponent<LeaderboardMenu> ().OpenLeaderboard ();
					leaderboardPanelOpen = true;
				} else {
					mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
					leaderboardDialog.SetActive (true);
					permissionsAsked = true;
				}
			} else {
				mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
				leaderboardDialog.SetActive (true);
				permissionsAsked = true;
			}
		}
	}

	public void CloseLeaderboard()
	{
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = true;
		leaderboardPanel.SetActive (false);
		leaderboardPanelOpen = false;
	}
	#endregion


	#region SettingsPanel
	public void OpenSettings()
	{
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = false;
		settingsPanel.SetActive (true);
		if (RunnerGameManager.playerState > 0 && FB.IsLoggedIn) {
			settingsPanel.GetComponent<SettingsPanelController> ().DecoratePanel (true);
		} else {
			settingsPanel.GetComponent<SettingsPanelController> ().DecoratePanel (false);
		}
		settingsPanelOpen = true;
	}

	public void CloseSettings()
	{
		mainCamera.GetComponent<MainMenuSceneController> ().enableInteraction = true;
		settingsPanel.SetActive (false);
		settingsPanelOpen = false;
	}

	public void LoginToFacebook()
	{
		// The loading canvas is shown before branching. A logged-in user is logged out; otherwise
		// progress is saved locally before the login call.
		LoadingCanvasController.instance.ShowLoadingCanvas ();
		if (FB.IsInitialized) {
			if (backendManager.IsUserLoggedIn ()) {
				Debug.Log (backendManager.fbid);
				Logout ();
			} else {
				RunnerGameManager.SaveProgress ();
				backendManager.CallLogin ();
			}
		}
	}
	#endregion

	#region Updates
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Home) ||
		    Input.GetKeyUp (KeyCode.Escape) ||
		    Input.GetKeyUp (KeyCode.Menu)) {
			// With no panel open and the loading canvas hidden, the press quits: progress is
			// saved, the exit canvas is shown and WaitAndQuit starts. Because the Canvas is then
			// enabled, a second press goes to the other branch instead of starting another quit.
			if (!missionPanelOpen &&
			    !earnCoinsPanelOpen &&
			    !settingsPanelOpen &&
			    !equipPanelOpen &&
			    !leaderboardPanelOpen &&
			    !shopPanelOpen &&
			    !LoadingCanvasController.instance.gameObject.GetComponent<Canvas> ().enabled) {
				RunnerGameManager.SaveProgress ();
				LoadingCanvasController.instance.ShowCanvasOnExit ();
				StartCoroutine (WaitAndQuit ());
			} else {
				// A logged-in player is synced to the backend and the score is posted through
				// WBGameCenter.PostScore and PostScoreFB. Progress is then saved and every open
				// panel is closed.
				if (RunnerGameManager.playerState > 0 && FB.IsLoggedIn) {
					backendManager.ParseUpdateUser (RunnerGameManager.facebookId, RunnerGameManager.parseId);
					StartCoroutine (WBGameCenter.PostScore (RunnerGameManager.points, 1, true));
					backendManager.PostScoreFB ();
				}
				RunnerGameManager.SaveProgress ();

				CloseOpenPanel ();
			}
		}
	}
	#endregion

	/// <summary>
	/// Closes every panel whose flag is set, not only the topmost one. Both equipPanelOpen and
	/// shopPanelOpen lead to CloseShop.
	/// </summary>
	void CloseOpenPanel()
	{
		if (missionPanelOpen) {
			CloseMissionPanel ();
		}
		if (earnCoinsPanelOpen) {
			CloseEarnCoins ();
		}
		if (settingsPanelOpen) {
			CloseSettings ();
		}
		if (equipPanelOpen) {
			CloseShop ();
		}
		if (leaderboardPanelOpen) {
			CloseLeaderboard ();
		}
		if (shopPanelOpen) {
			CloseShop ();
		}
	}

	#region ResetPorgress
	public void ResetProgress()
	{
		Debug.Log ("Reset progress");
		// Order matters: progress is reset, then saved, then pushed to the backend for a logged-in
		// player. Only after that does Restart redraw the counters from the reset values.
		LoadingCanvasController.instance.ShowLoadingCanvas ();
		RunnerGameManager.ResetProgress ();
		RunnerGameManager.SaveProgress ();
		if (FB.IsInitialized && FB.IsLoggedIn && RunnerGameManager.playerState > 0) {
			backendManager.ParseUpdateUser (RunnerGameManager.facebookId, RunnerGameManager.parseId);
		}

		Restart ();
	}
	#endregion

	/// <summary>
	/// Rebuilds the menu: it rereads the labels, resets the scene controller and the LEVELCamera's
	/// TouchCameraControl and LevelSelectSwipe, redecorates settings for the current login state
	/// and then closes settings.
	/// </summary>
	public void Restart()
	{
		Debug.Log ("RestartCall");
		LoadingCanvasController.instance.ShowLoadingCanvas ();
		coinsText.text = RunnerGameManager.coins.ToString ();
		pointsText.text = RunnerGameManager.points.ToString ();
		kissesText.text = RunnerGameManager.continues.ToString ();
		mainMenuSceneController.Restart ();
		GameObject.Find ("LEVELCamera").GetComponent<TouchCameraControl>().Reset();
		GameObject.Find ("LEVELCamera").GetComponent<LevelSelectSwipe>().Reset();
		if (RunnerGameManager.playerState > 0 && FB.IsLoggedIn) {
			settingsPanel.GetComponent<SettingsPanelController> ().DecoratePanel (true);
		} else {
			settingsPanel.GetComponent<SettingsPanelController> ().DecoratePanel (false);
		}
		CloseSettings ();
	}

	public void Logout()
	{
		Debug.Log ("LogutCall");
		// The backend user record is updated only when the SDK is initialized,
		// BackendManager.doingWork is false, the user is logged in and playerState is above 0.
		// CallLogout runs in every case.
		if (FB.IsInitialized && !BackendManager.doingWork) {
			if (FB.IsLoggedIn) {
				if (RunnerGameManager.playerState > 0) {
					backendManager.ParseUpdateUser (RunnerGameManager.facebookId, RunnerGameManager.parseId);
				}
			}
		}
		backendManager.CallLogout ();
	}

	#region BuyCoins
	public void WatchVideo() 
	{
		StartCoroutine (WaitForVideoQuery ());
	}

	IEnumerator WaitForVideoQuery()
	{
		// The flag is cleared and the query sent, but the flag is read only after the end of the
		// frame. An answer that has not set it by then counts as not ready, and the error message
		// shows for 7 seconds.
		RunnerGameManager.videoIsReady = false;
		ZenvirixCMS.Instance.IsVideoRewardAvailable (6);
		yield return new WaitForEndOfFrame ();
		if (RunnerGameManager.videoIsReady) {
			if (menuSoundManager.mainMenuTheme.isPlaying) {
				menuSoundManager.mainMenuTheme.Stop ();
			}
			ZenvirixCMS.Instance.ShowVideoReward (6);

		} else {
			errorMessage.SetActive (true);
			StartCoroutine (WaitAndCloseErrorMessage ());
		}
	}

	public void RewardForWatching()
	{
		// Each reward adds 250 coins, so 1,000 becomes 1,250. The label, saved progress and, for a
		// logged-in player, the backend record are then updated.
		RunnerGameManager.coins += 250;
		menuSoundManager.BuySound ();
		coinsText.text = RunnerGameManager.coins.ToString ();
		if (menuSoundManager.musicEnabled) {
			menuSoundManager.mainMenuTheme.Play ();
		}
		RunnerGameManager.SaveProgress ();

		if (RunnerGameManager.playerState > 0 && FB.IsLoggedIn) {
			backendManager.UpdateUser ();
		}
	}
	#endregion

	#region Invite
	public void InviteFriends()
	{
		if (RunnerGameManager.playerState > 0 && FB.IsLoggedIn) {
			backendManager.InvitePeople ();
		} else {
			backendManager.CallLogin ();
		}
	}

	public void OnInviteCallback()
	{
		coinsText.text = RunnerGameManager.coins.ToString ();
	}
	#endregion

	#region InAppPurchase
	public void BuyInApp(int index)
	{
		// Indexes 0 to 3 map to the four product ids; any other index does nothing.
		switch (index) {
		case 0:
			ZenvirixAndroidInApps.Instance.BuyInApp ("coin_pack1");
			break;
		case 1:
			ZenvirixAndroidInApps.Instance.BuyInApp ("coin_pack2");
			break;
		case 2:
			ZenvirixAndroidInApps.Instance.BuyInApp ("coin_pack3");
			break;
		case 3:
			ZenvirixAndroidInApps.Instance.BuyInApp ("removeads");
			break;
		default:
			break;
		}
	}

	public void Restore()
	{
	}
	#endregion

	IEnumerator WaitAndQuit()
	{
		// With ads enabled, the interstitial is checked within the same frame. If it is ready it
		// is shown and this coroutine ends without quitting; otherwise, as when ads are removed,
		// the app quits after 2 seconds.
		if (!RunnerGameManager.removeAds) {
			ZenvirixCMS.Instance.interstitialReady = false;
			ZenvirixCMS.Instance.IsInterstitialAvailable (4);
			yield return new WaitForEndOfFrame ();
			if (ZenvirixCMS.Instance.interstitialReady) {
				ZenvirixCMS.Instance.ShowInterstitial (4);
			} else {
				yield return new WaitForSeconds (2f);
				Application.Quit ();
			}
		} else {
			yield return new WaitForSeconds (2f);
			Application.Quit ();
		}
	}

	IEnumerator WaitAndCloseErrorMessage()
	{
		yield return new WaitForSeconds (7f);
		errorMessage.SetActive (false);
	}

	public void ShowErrorMessage()
	{
		errorMessage.SetActive (true);
		StartCoroutine (WaitAndCloseErrorMessage ());
	}

	public void HideRemoveAds()
	{
		buttonRemoveAds.GetComponent<Button> ().interactable = false;
	}
}

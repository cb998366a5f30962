/*
 * Runs the main-menu tutorial as a chain of highlights. StartTutorial greys the kisses and points
 * counters and the four menu buttons, shows the two hidden buttons and opens the first message.
 * Each press on a hidden button goes to HiddenButtonClick, which advances lastIndex and passes it
 * to TutorialEventHandler. Each step dims the element shown before, restores the next one and
 * plays the close clip for the current message, so the highlight moves from coins to kisses,
 * points, settings, equip, leaderboard and earn. Step 7 calls EndTutorial, which restores every
 * colour, clears the tutorial flag and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTutorialController : MonoBehaviour
{
	public GameObject tutorialBackground;
	public Image coinsImage;
	public Image kissesImage;
	public Image pointsImage;

	public Button settingsButton;
	public Button leaerboardButton;
	public Button equipButton;
	public Button earnButton;

	public Text coinsText;
	public Text kissesText;
	public Text pointsText;

	public GameObject arrowPointer;

	//legenda

	public Button pointsPopup;
	public Button coinsPopup;
	public Button kissesPopup;
	public Button settingPopup;
	public Button leaderboardPopup;
	public Button equipPopup;
	public Button earnPopup;
	public Button messagePopup;



	public bool tutorialGoing;

	/// <summary>
	/// Holds the kisses text colour as StartTutorial found it. EndTutorial gives this colour back
	/// to all three counter texts, coins included.
	/// </summary>
	private Color originalTextColor;

	public Button hiddenButton;
	public Button hiddenPanelButton;
	public MainMenuSceneController mainMenuSceneController;

	public int lastIndex = -1;

	
	void Start()
	{

		if (RunnerGameManager.isTutorial)
		{
			StartTutorial();
		}
	}

	public void EndTutorial()
	{
		kissesText.color = originalTextColor;
		pointsText.color = originalTextColor;
		coinsText.color = originalTextColor;


		kissesImage.color = Color.white;
		pointsImage.color = Color.white;
		coinsImage.color = Color.white;

		settingsButton.image.color = Color.white;
		leaerboardButton.image.color = Color.white;
		equipButton.image.color = Color.white;
		earnButton.image.color = Color.white;


		hiddenButton.gameObject.SetActive(false);
		hiddenPanelButton.gameObject.SetActive(false);

		RunnerGameManager.isTutorial = false;
		PlayerPrefs.SetInt("Tutorial",0);
		RunnerGameManager.SaveProgress();
		mainMenuSceneController.enableInteraction = true;
	}



	public void StartTutorial()
	{
		tutorialBackground.SetActive(true);
		// This is captured before the counters are recoloured; otherwise black would be saved as
		// the original.
		originalTextColor = kissesText.color;


		kissesText.color = Color.black;
		pointsText.color = Color.black;
		kissesImage.color = Color.gray;
		pointsImage.color = Color.gray;

		settingsButton.image.color = Color.gray;
		leaerboardButton.image.color = Color.gray;
		equipButton.image.color = Color.gray;
		earnButton.image.color = Color.gray;
	
		hiddenButton.gameObject.SetActive(true);
		hiddenPanelButton.gameObject.SetActive(true);

		// Needs an Animator on this same object, because every step plays its clip on it by state
		// name.
		gameObject.GetComponent<Animator>().Play("MenuCoinsMessageOpen");




	}

	public void TutorialEventHandler(int index)
	{

		Color originalTextColor = new Color();

		switch (index) {
			case 0:
			// this. selects the saved field rather than the local variable of the same name
			// declared above.
			kissesText.color = this.originalTextColor;
				coinsText.color = Color.black;
				coinsImage.color = Color.gray;
				kissesImage.color = Color.white;
				gameObject.GetComponent<Animator>().Play("CoinsTutorialClose");
			lastIndex = 0;
				break;
			case 1:
			kissesText.color = Color.black;
			originalTextColor = pointsText.color;
			pointsText.color = this.originalTextColor;
				pointsImage.color = Color.white;
				kissesImage.color = Color.gray;
				gameObject.GetComponent<Animator>().Play("MenuKissesTutorialClose");
			lastIndex = 1;
			break;
			case 2:
			pointsText.color = Color.black;
			pointsImage.color = Color.gray;
			settingsButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuTutorialPointsClose");
			lastIndex = 2;
				break;
			case 3:
			settingsButton.image.color = Color.grey;
			equipButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuSettingsTutorialClose");
			lastIndex = 3;
				break;
			case 4:
			equipButton.image.color = Color.gray;
			leaerboardButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuTutorialEquipClose");
			lastIndex = 4;
			break;
			case 5:
			leaerboardButton.image.color = Color.gray;
			earnButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuLeaderboardTutorialClose");
			lastIndex = 5;

			break;

			case 6:
			earnButton.image.color = Color.gray;
			// The background is hidden at step 6, one step before EndTutorial runs.
			tutorialBackground.gameObject.SetActive(false);
				gameObject.GetComponent<Animator>().Play("MenuEarnTutorialClose");
			lastIndex = 6;
			break;
		case 7:
			gameObject.GetComponent<Animator>().Play("MenuClickMIssionTutorialClose");
				lastIndex = 7;
			// EndTutorial also deactivates both hidden buttons, so clicks on them stop reaching
			// HiddenButtonClick.
			EndTutorial();
			break;


		}
	}

	public void HiddenButtonClick()
	{
		
		// lastIndex starts at -1, so the first click runs step 0. After step 7, further calls
		// match no case and only raise the counter.
		lastIndex = lastIndex + 1;
		TutorialEventHandler(lastIndex);
	}
}

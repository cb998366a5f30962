/*
 * Shows a leaderboard panel with all-time, monthly and friends tabs, filling text rows from scores
 * fetched through a BackendManager. Opening the panel or choosing a tab resets the rows and tab
 * buttons, then starts the LoadData coroutine. LoadData first posts the player's score, then
 * requests the chosen board. It polls the static BackendManager.doingWork flag until the request
 * ends or 15 seconds pass. Results are read from backendManager.scores and
 * backendManager.userScore. A timeout or a null list closes the panel through MainMenuController
 * and shows its error message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
public class LeaderboardMenu : MonoBehaviour {
	public GameObject[] positionHolders;
	public Text[] positionsText;
	public Sprite dayly;
	public Sprite daylySelected;
	public Sprite weekly;
	public Sprite weeklySelected;
	public Sprite monthly;
	public Sprite monthlySelected;
	public Sprite alltime;
	public Sprite alltimeSelected;
	public Sprite friends;
	public Sprite friendsSelected;
	public int sellectedCategory;

	public List<Score> daylyScoreList;
	public List<Score> weeklyScoreList;
	public List<Score> monthlyScoreList;
	public List<Score> alltimeScoreList;
	public List<Score> friendsScoreList;
	
	public Button dailyButton;
	public Button weeklyButton;
	public Button monthlyButton;
	public Button alltimeButton;
	public Button friendsButton;
	
	public int maxPositions;

	public GameObject loadingBar;
	public GameObject scoreHolder;

	public BackendManager backendManager;
	public MainMenuController mainMenu;
	
	public Text userRank;
	public Text userName;
	public Text userScore;
	void Awake()
	{
		// Looks up the scene object by the exact name BackgroundManager, so this must run before
		// any tab opens.
		backendManager=GameObject.Find("BackgroundManager").GetComponent<BackendManager>();
	}
	/// <summary>
	/// The index matches the LoadData type: 0 day, 1 week, 2 month, 3 all time, 4 friends. Only 2
	/// to 4 update the tab buttons; other values still load data.
	/// </summary>
	public void CategoryClick(int index)
	{
		int i = 0;


		for (i = 0; i < positionsText.Length; i++) {
			positionsText[i].text=" ";
		}

		switch (index) {
		case 2:
			monthlyButton.image.overrideSprite=monthlySelected;
			monthlyButton.interactable=false;
			alltimeButton.image.overrideSprite=alltime;
			alltimeButton.interactable=true;
			friendsButton.image.overrideSprite=friends;
			friendsButton.interactable=true;
			break;
		case 3:
			monthlyButton.image.overrideSprite=monthly;
			monthlyButton.interactable=true;
			alltimeButton.image.overrideSprite=alltimeSelected;
			alltimeButton.interactable=false;
			friendsButton.image.overrideSprite=friends;
			friendsButton.interactable=true;
			break;
		case 4:
			monthlyButton.image.overrideSprite=monthly;
			monthlyButton.interactable=true;
			alltimeButton.image.overrideSprite=alltime;
			alltimeButton.interactable=true;
			friendsButton.image.overrideSprite=friendsSelected;
			friendsButton.interactable=false;
			break;
		default:
			break;
		}

		StartCoroutine (LoadData(index));
			
	}

	public void OpenLeaderboard(){
		gameObject.SetActive (true);
		for (int i = 0; i < positionsText.Length; i++) {
			positionsText[i].text=" ";
		}
		// The friends board is the default only when both backend flags are set. Otherwise the
		// all-time board loads and the friends button ends up disabled.
		if (backendManager.userPublish && backendManager.userFriends) {
			monthlyButton.image.overrideSprite=monthly;
			monthlyButton.interactable=true;
			alltimeButton.image.overrideSprite=alltime;
			alltimeButton.interactable=true;
			friendsButton.image.overrideSprite=friendsSelected;
			friendsButton.interactable=false;
			StartCoroutine (LoadData(4));
		} else {
			monthlyButton.image.overrideSprite=monthly;
			monthlyButton.interactable=true;
			alltimeButton.image.overrideSprite=alltimeSelected;
			alltimeButton.interactable=false;
			friendsButton.image.overrideSprite=friends;
			friendsButton.interactable=true;
			StartCoroutine (LoadData (3));
			friendsButton.interactable=false;
		}
	}

	IEnumerator LoadData(int type){
		if (type == 4) {
			backendManager.PostScoreFB ();
		}else{
			StartCoroutine (WBGameCenter.PostScore (RunnerGameManager.points,1,true));
		}
		yield return new WaitForSeconds (1);

		// Type 4 keeps the default tag because the friends request takes no tag.
		string tag = "today";
		switch (type) {
		case 0:
			tag="today";
			break;
		case 1:
			tag="week";
			break;
		case 2:
			tag="month";
			break;
		case 3:
			tag="alltime";
			break;
		default:
			break;
		}

		loadingBar.SetActive (true);
		yield return new WaitForEndOfFrame ();
		if (type != 4) {
			backendManager.GetLeaderboard (tag);
		} else {
			backendManager.GetFriendsLeaderboard();
		}
		float cancelTimer = 0.0f;
		// cancelTimer adds each frame's deltaTime, so the wait ends after about 15 seconds of game
		// time even if doingWork never clears.
		while (BackendManager.doingWork && cancelTimer<15.0f)
		{
			cancelTimer+=Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		if(cancelTimer>=15.0f)
		{
			mainMenu.CloseLeaderboard();
			mainMenu.ShowErrorMessage();
			yield break;
		}
		if (backendManager.scores != null) {
			// The day and week boards also activate row holders and write every returned entry, so
			// they need as many rows as there are scores. The other boards write at most the first
			// 20 rows and leave the holders unchanged.
			switch (type) {
			case 0:
				daylyScoreList = backendManager.scores;
			
				for (int i = 0; i < daylyScoreList.Count; i++) {
					positionHolders[i].SetActive(true);
					positionsText[i].text = daylyScoreList[i].rank + ". "+daylyScoreList[i].name+" "+daylyScoreList[i].score;
				}
				break;
			case 1:
				weeklyScoreList = backendManager.scores;
				
				for (int i = 0; i < weeklyScoreList.Count; i++) {
					positionHolders[i].SetActive(true);
					positionsText[i].text = weeklyScoreList[i].rank + ". "+weeklyScoreList[i].name+" "+weeklyScoreList[i].score;
				}
				break;
			case 2:
				monthlyScoreList = backendManager.scores; 
			
				for (int i = 0; i < monthlyScoreList.Count; i++) {
					if(i<20)
					{
					positionsText[i].text = monthlyScoreList[i].rank + ". "+monthlyScoreList[i].name+" "+monthlyScoreList[i].score;
					}
				}
				break;
			case 3:
				alltimeScoreList = backendManager.scores;
			
			
				for (int i = 0; i < alltimeScoreList.Count; i++) {
					if(i<20)
					{
						positionsText[i].text = alltimeScoreList[i].rank + ". "+alltimeScoreList[i].name+" "+alltimeScoreList[i].score;
					}
				}
				break;
			case 4:
				friendsScoreList = backendManager.scores;
				
				
				for (int i = 0; i < friendsScoreList.Count; i++) {
					if(i<20)
					{
						positionsText[i].text = friendsScoreList[i].rank + ". "+friendsScoreList[i].name+" "+friendsScoreList[i].score;
					}
				}
				break;
			default:
				break;
			}
			
			// The player's own rank, name and score come from userScore, whichever board is shown.
			userRank.text=backendManager.userScore.rank;
			userName.text=backendManager.userScore.name;
			userScore.text=backendManager.userScore.score;
			
			loadingBar.SetActive (false);
			scoreHolder.SetActive (true);
		} else {
			
			mainMenu.CloseLeaderboard();
			mainMenu.ShowErrorMessage();
		}
	}
}

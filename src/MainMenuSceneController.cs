/*
 * Builds the level-select map from the static progress in RunnerGameManager, moves this camera rig
 * between mission points, and preloads the "Level" scene. Start branches on
 * RunnerGameManager.menuDirection. When it is false, the map is opened fresh: it stores the screen
 * size and may show a start-up interstitial. When it is true, the player has come back from a
 * level: it saves progress, reapplies the stored resolution and refreshes a logged-in backend
 * user. MissionClick calls OpenMissionPanel, which moves the player model and then opens the
 * mission panel through MainMenuController. MissionPanelCOntroller later lets the preloaded scene
 * activate through the shared async field. Restart and ResetProgress redo the map setup after the
 * static progress changes.
 */
using UnityEngine;
using System.Collections;

public class MainMenuSceneController : MonoBehaviour {

	//levels and movement settings
	public int selectedMission;
	public int missionUnlocked;
	/// <summary>
	/// Indexed by mission number, and must hold at least missionUnlocked + 1 and selectedMission +
	/// 1 entries because both are used as indexes.
	/// </summary>
	public Transform[] missionPossitions;

	//movement settings
	public GameObject missionMarker;
	/// <summary>
	/// Copied from MainMenuPlayerController in Start, so it is empty until then.
	/// </summary>
	public Transform[] waypoints;
	/// <summary>
	/// One below missionUnlocked, clamped to 0..99; for example missionUnlocked 0 gives -1, which
	/// becomes 0.
	/// </summary>
	public int targetMission;
	public GameObject playerModel;

	//control settings
	public bool startSequence;
	public int startSpeed;
	//UI
	private GameObject uiHolder;

	//async operation and scene management
	public AsyncOperation async;

	//camera properties
	public bool enableInteraction;
	private float speed;
	public GameObject mainCamera;

	public MenuSoundManager menuSoundManager;
	public BackendManager backendManager;

	/// <summary>
	/// startSequence starts true only on a fresh arrival; a return from a level (menuDirection
	/// true) clears it.
	/// </summary>
	private void Awake()
	{
		uiHolder = GameObject.Find("UIHolder");
        backendManager = GameObject.Find("BackgroundManager").GetComponent<BackendManager>();
        startSequence = true;
		if(RunnerGameManager.menuDirection)
		{
			startSequence = false;
		}
        
    }

	// Use this for initialization
	void Start ()
	{
        // Time.timeScale is global across scenes, so it is set back to normal here.
        Time.timeScale = 1;
        selectedMission = RunnerGameManager.missionSelected;
		missionUnlocked = RunnerGameManager.missionUnlocked;

		if(RunnerGameManager.menuDirection)
		{
			enableInteraction = true;
			StartCoroutine(WaitFoResolutionChange());
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                // playerState above 0 means a registered player, per the codes listed in
                // RunnerGameManager.
                if (RunnerGameManager.playerState > 0)
                {
                    backendManager.UpdateUser();
                }
            }

            
        }
		else
		{
			enableInteraction = false;
			
		}
        // The tutorial blocks map interaction whichever way the menu was entered.
        if (RunnerGameManager.isTutorial)
        {
            enableInteraction = false;
        }

        // Renumbers each point to its array index and shows only unlocked ones; with
        // missionUnlocked 3, points 0..3 are active and 4 onward are hidden.
        for(int i = 0 ; i < missionPossitions.Length ; i++)
		{
			missionPossitions[i].GetComponent<MissionClick>().itemNumber = i;

			if( i <= missionUnlocked)
			{
                missionPossitions[i].gameObject.SetActive(true);
			}
			else
			{
                missionPossitions[i].gameObject.SetActive(false);
            }
		}

        // The marker sits on the highest unlocked mission, flattened to y = 0.
        missionMarker.transform.position = new Vector3(missionPossitions[missionUnlocked].position.x,0,missionPossitions[missionUnlocked].position.z);

        targetMission = missionUnlocked - 1;
		if(targetMission < 0)
		{
			targetMission = 0;
		}

		if(targetMission > 99)
		{
			targetMission = 99;
		}
        //set resolution settings
        if (!RunnerGameManager.menuDirection)
        {
            // Only a fresh arrival records the screen size; WaitFoResolutionChange restores it
            // later.
            RunnerGameManager.width = Screen.width;
            RunnerGameManager.height = Screen.height;
        }
        else
        {
            RunnerGameManager.SaveProgress();
            // Places the rig 21.7 units up and 10 units back in z from the selected mission.
            transform.position = new Vector3(missionPossitions[selectedMission].position.x - 0 , 21.7f , missionPossitions[selectedMission].position.z - 10);
            StartCoroutine(WaitFoResolutionChange());
            if (RunnerGameManager.showMissionMenu)
            {
                enableInteraction = false;
            }
        }
        
		waypoints = playerModel.GetComponent<MainMenuPlayerController>().waypoints;

        // Preloading starts on every menu load, so async is set before any mission can be started.
        StartCoroutine(WaitForLevelLoadAsync());

        if (!RunnerGameManager.menuDirection)
        {
            StartCoroutine(WaitAndShowStartInterstitial());
        }


    }

    /// <summary>
    /// Resets the ready flag, asks for interstitial 5 and checks again after one frame; if it is
    /// ready, the swipe, touch camera and map interaction are switched off and a block image covers
    /// the UI before the ad is shown.
    /// </summary>
    IEnumerator WaitAndShowStartInterstitial()
    {
        if (!RunnerGameManager.removeAds)
        {
            ZenvirixCMS.Instance.interstitialReady = false;
            ZenvirixCMS.Instance.IsInterstitialAvailable(5);
            yield return new WaitForEndOfFrame();
            if (ZenvirixCMS.Instance.interstitialReady)
            {
                GameObject.Find("LEVELCamera").GetComponent<LevelSelectSwipe>().enableInteraction = false;
                GameObject.Find("LEVELCamera").GetComponent<TouchCameraControl>().enabled = false;
                enableInteraction = false;
                GameObject.Find("UIHolder").GetComponent<MainMenuController>().blockImage.SetActive(true);
                ZenvirixCMS.Instance.ShowInterstitial(5);
            }
        }
    }

    /// <summary>
    /// Redoes Start's map setup from the static progress, always re-enables interaction and does
    /// not restart preloading.
    /// </summary>
    public void Restart() {	
		
		selectedMission = RunnerGameManager.missionSelected;
		missionUnlocked = RunnerGameManager.missionUnlocked;
		//set missionPoints
		for(int i = 0 ; i < missionPossitions.Length ; i++)
		{
			missionPossitions[i].GetComponent<MissionClick>().itemNumber = i;
			
			if( i <= missionUnlocked)
			{
				missionPossitions[i].gameObject.SetActive(true);
			}
			else
			{
				missionPossitions[i].gameObject.SetActive(false);
            }
		}
		
		
		missionMarker.transform.position = new Vector3(missionPossitions[missionUnlocked].position.x,0,missionPossitions[missionUnlocked].position.z);

		targetMission = missionUnlocked - 1;
		if(targetMission < 0)
		{
			targetMission = 0;
		}
		
		if(targetMission > 99)
		{
			targetMission = 99;
		}
		
		transform.position = new Vector3(missionPossitions[selectedMission].position.x - 0 , 21.7f , missionPossitions[selectedMission].position.z - 10);
    enableInteraction = true;

		// Limits camera travel to 50 past the highest unlocked point while that stays under 1120;
		// for example z 500 gives 550, but z 1100 leaves the current limit unchanged.
		if(missionPossitions[missionUnlocked].position.z + 50 < 1120)
		{
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<TouchCameraControl>().maxCameraDistance = missionPossitions[missionUnlocked].position.z + 50;
		}
        playerModel.GetComponent<ClothConfiguration>().ConfigureClothes();
	}

    /// <summary>
    /// Waits frame by frame until 2.25 seconds since the scene loaded, then applies the stored
    /// width and height full screen.
    /// </summary>
    IEnumerator WaitFoResolutionChange()
    {
        while (Time.timeSinceLevelLoad < 2.25f)
            yield return new WaitForEndOfFrame();
        Screen.SetResolution(RunnerGameManager.width, RunnerGameManager.height, true);
    }

    IEnumerator WaitForLevelLoadAsync()
    {
		// With allowSceneActivation false, Unity loads the scene but holds its activation, and the
		// yield does not finish until MissionPanelCOntroller.MissionClick sets the flag to true.
		async = Application.LoadLevelAsync("Level");
		async.allowSceneActivation = false;
		
		yield return async;
    }

    /// <summary>
    /// Snaps the rig's z to the start mission, then lerps z toward 10 short of the target. The loop
    /// ends only when z equals that value exactly, which happens once t reaches 1 because Lerp
    /// clamps t. It then hides the marker and clears startSequence.
    /// </summary>
    IEnumerator MissionAndvance(int from,int to)
	{
		startSequence = true;
		float t = 0;
		transform.position = new Vector3(transform.position.x,transform.position.y,missionPossitions[from].position.z);
		Vector3 newPos = transform.position;
		while(newPos.z != missionPossitions[to].position.z - 10)
		{
			
			t += Mathf.Abs(transform.position.z - missionPossitions[to].position.z) / speed * Time.deltaTime;
			newPos.z = Mathf.Lerp(transform.position.z, missionPossitions[to].position.z - 10,t);
			
			transform.position = newPos;
			yield return new WaitForEndOfFrame();
		}

		missionMarker.gameObject.SetActive(false);
		startSequence = false;
	}

	public void OpenMissionPanel(int itemNumber)
	{
		//move character
		playerModel.GetComponent<MainMenuPlayerController>().MovePlayer(itemNumber,true);
		StartCoroutine(WaitToShowMIssionPanel(itemNumber));
	}
	/// <summary>
	/// The half-second delay lets the player model start moving. If the camera is being touched or
	/// is still scrolling, the panel is not opened and interaction is turned back on, so a drag
	/// cancels the selection.
	/// </summary>
	IEnumerator WaitToShowMIssionPanel(int itemNumber)
	{
		yield return new WaitForSeconds(0.5f);

		if(!mainCamera.GetComponent<TouchCameraControl>().touchGoing && mainCamera.GetComponent<TouchCameraControl>().scrollVelocity == 0)
		{
			missionMarker.gameObject.SetActive(true);
			missionMarker.transform.position = new Vector3(missionPossitions[itemNumber].position.x,0,missionPossitions[itemNumber].position.z);
			uiHolder.GetComponent<MainMenuController>().OpenMissionPanel(itemNumber);
		}
		else
		{
			enableInteraction = true;
		}

	}

    /// <summary>
    /// Like Restart, but it also puts the player model on the selected mission and syncs its
    /// missionSelected; it does not move the rig or change enableInteraction.
    /// </summary>
    public void ResetProgress()
    {
        selectedMission = RunnerGameManager.missionSelected;
        missionUnlocked = RunnerGameManager.missionUnlocked;
        //set missionPoints
        for(int i = 0 ; i < missionPossitions.Length ; i++)
        {
            missionPossitions[i].GetComponent<MissionClick>().itemNumber = i;

            if( i <= missionUnlocked)
            {
                missionPossitions[i].gameObject.SetActive(true);
            }
            else
            {
                missionPossitions[i].gameObject.SetActive(false);
            }
        }

        missionMarker.transform.position = new Vector3(missionPossitions[missionUnlocked].position.x,0,missionPossitions[missionUnlocked].position.z);

        targetMission = missionUnlocked - 1;
        if(targetMission < 0)
        {
            targetMission = 0;
        }

        if(targetMission > 99)
        {
            targetMission = 99;
        }

        if(missionPossitions[missionUnlocked].position.z + 50 < 1120)
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<TouchCameraControl>().maxCameraDistance = missionPossitions[missionUnlocked].position.z + 50;
        }

        playerModel.GetComponent<ClothConfiguration>().ConfigureClothes();
        playerModel.transform.position = missionPossitions[selectedMission].position;
        playerModel.GetComponent<MainMenuPlayerController>().missionSelected = selectedMission;     
    }
}

/*
 * Sets up the level-select map. It enables mission markers up to the unlocked mission, places the
 * marker, camera and player, and clamps targetMission to 0..99. When
 * RunnerGameManager.menuDirection is false, Start runs the LevelStart intro; otherwise it saves
 * progress and places the camera over the selected mission. MissionAndvance glides the camera
 * between missions, and OpenMissionPanel hands a tapped mission to the player model and to
 * MainMenuController on UIHolder. Reset resynchronises everything from RunnerGameManager.
 * startSequence is set true while one of these scripted moves runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class LevelSelectSwipe : MonoBehaviour {

	public bool swipeEnd;
	public bool doInertion;
	public bool inertionDirection;
	public bool ineretionEnded;
	public bool startSequence;
	public bool enableInteraction;
	public float divisor;
	public float inertionSpeed;
	public float intensity;
	public int speed = 2;

	public float friction = 0.8f;
	public float lerpingSpeed = 2f;
	private Vector3 newPosition;
	private Vector3 oldPosition; 
	private Vector3 inertionStart;

	public int selectedMission;
	public int missionUnlocked;
	public Transform[] missionPossitions;
	public GameObject missionMarker;
	public Transform[] waypoints;
	public int targetMission;
	public GameObject playerModel;
	public bool lerping;
	private float xDeg = 0;
	private float yDeg = 0;
	Vector3 mouseStart;
	Vector3 mouseEnd;
	public int startSpeed = 0;

	GameObject uiHolder;

	bool mouseButtonDown;

	public AsyncOperation async;

	public MainMenuSceneController mainMenuSceneController;
		
	void Awake()
	{
		uiHolder = GameObject.Find ("UIHolder");
		lerping = false;
		startSequence = true;
		if (RunnerGameManager.menuDirection) {
			startSequence = false;
		}
	}

	void Start () {
		Time.timeScale = 1.0f;
		selectedMission = RunnerGameManager.missionSelected;
		missionUnlocked = RunnerGameManager.missionUnlocked;
		// Markers 0 through missionUnlocked inclusive are shown and given their index, e.g.
		// missionUnlocked 3 shows four markers.
		for (int i = 0; i < missionPossitions.Length; i++) {
			missionPossitions[i].GetComponent<MissionClick>().itemNumber=i;
			if(i<=missionUnlocked){
				missionPossitions[i].gameObject.SetActive(true);
			}else{
				missionPossitions[i].gameObject.SetActive(false);		
			}
		}
		missionMarker.transform.position = new Vector3(missionPossitions [missionUnlocked].position.x,0,missionPossitions [missionUnlocked].position.z);
		// targetMission is one behind the newest mission, clamped to 0..99, so with
		// missionUnlocked 0 it stays 0.
		targetMission = (missionUnlocked-1);
		if (targetMission < 0) {
			targetMission=0;
		}
		if (targetMission > 99) {
			targetMission=99;
		}
		if (!RunnerGameManager.menuDirection) {
			StartCoroutine (LevelStart());
			RunnerGameManager.width = Screen.width;
			RunnerGameManager.height = Screen.height;
		} else {
			RunnerGameManager.SaveProgress();
			// The camera sits 21.7 units up and 10 units back on z from the selected mission.
			transform.position = new Vector3(missionPossitions [selectedMission].position.x,21.7f,missionPossitions [selectedMission].position.z-10.0f);
		}
		waypoints = playerModel.GetComponent<MainMenuPlayerController> ().waypoints;

		startSequence = false;
		enableInteraction = true;
		lerping = false;
		swipeEnd = true;
	}
	IEnumerator LevelStart(){
		startSequence = true;
		targetMission = RunnerGameManager.missionUnlocked;
		transform.position = new Vector3 (transform.position.x,transform.position.y,missionPossitions [targetMission].position.z - 8.0f);
		yield return new WaitForSeconds (1);
		// Mission 0 needs no walk, so the player moves only when a later mission is unlocked. Main
		// menu interaction is enabled only after this one-second intro.
		if (missionUnlocked != 0) {
			playerModel.GetComponent<MainMenuPlayerController> ().MovePlayer (missionUnlocked,false);
		}
		startSequence = false;
		mainMenuSceneController.enableInteraction = true;
	}
		
	IEnumerator MissionAndvance(int from, int to)
	{
		startSequence = true;
		float timer = 0;
		transform.position = new Vector3 (transform.position.x,transform.position.y,missionPossitions [from].position.z);
		newPosition = transform.position;
		while(newPosition.z!=missionPossitions [to].position.z-10.0f)
		{
			// timer grows by the distance to the mission's z divided by speed per second; e.g. 20
			// units at speed 2 adds 10 × deltaTime per frame. Lerp clamps t to 1, so once timer
			// reaches 1, z equals the target exactly and the equality test ends the loop.
			timer+=((Mathf.Abs(transform.position.z-missionPossitions [to].position.z)/speed)*Time.deltaTime);
			newPosition.z = Mathf.Lerp(transform.position.z, missionPossitions [to].position.z-10.0f, timer);
			transform.position = newPosition;
			yield return new WaitForEndOfFrame();
		}
		missionMarker.gameObject.SetActive (false);
		startSequence = false;
	}
	
	
	public void OpenMissionPanel(int itemNumber)
	{
		playerModel.GetComponent<MainMenuPlayerController> ().MovePlayer (itemNumber,true);
		uiHolder.GetComponent<MainMenuController> ().OpenMissionPanel (itemNumber);
	}

	public void Reset()
	{
		Time.timeScale = 1.0f;
		missionUnlocked = RunnerGameManager.missionUnlocked;
		// selectedMission is pulled back to the newest unlocked mission when it is at or past it.
		if (selectedMission >= missionUnlocked) {
			selectedMission =RunnerGameManager.missionUnlocked;
		}
		for (int i = 0; i < missionPossitions.Length; i++) {
			missionPossitions[i].GetComponent<MissionClick>().itemNumber=i;
			if(i<=missionUnlocked){
				missionPossitions[i].gameObject.SetActive(true);
			}else{
				missionPossitions[i].gameObject.SetActive(false);		
			}
		}
		missionMarker.transform.position = new Vector3(missionPossitions [missionUnlocked].position.x,0,missionPossitions [missionUnlocked].position.z);
		playerModel.GetComponent<MainMenuPlayerController>().missionSelected =missionUnlocked;
		playerModel.transform.position = new Vector3(missionPossitions [missionUnlocked].position.x,0,missionPossitions [missionUnlocked].position.z);

		gameObject.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,missionPossitions [missionUnlocked].position.z - 10.0f);

		// The camera travel limit becomes the mission's z plus 50 only while that stays under
		// 1120; otherwise the current limit is kept.
		if ((missionPossitions [missionUnlocked].position.z + 50) < 1120) {
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<TouchCameraControl>().maxCameraDistance= missionPossitions [missionUnlocked].position.z + 50;
		}
		targetMission = (missionUnlocked-1);
		if (targetMission < 0) {
			targetMission=0;
		}
		if (targetMission > 99) {
			targetMission=99;
		}
		waypoints = playerModel.GetComponent<MainMenuPlayerController> ().waypoints;

		// Reapplies the saved outfit slots to the player model.
		playerModel.GetComponent<ClothConfiguration>().config[0]=RunnerGameManager.modelConfiguration[0];
		playerModel.GetComponent<ClothConfiguration>().config[1]=RunnerGameManager.modelConfiguration[1];
		playerModel.GetComponent<ClothConfiguration>().config[2]=RunnerGameManager.modelConfiguration[2];
		playerModel.GetComponent<ClothConfiguration>().ConfigureClothes();


		startSequence = false;
		enableInteraction = true;
		lerping = false;
		swipeEnd = true;
	}
}

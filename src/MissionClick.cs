/*
 * Makes one mission point on the map clickable. In Awake it registers its own transform in the
 * arrays of MainMenuSceneController and LevelSelectSwipe. A press counts only if the pointer did
 * not leave the collider before release, interaction is enabled and no tutorial is running; it
 * then records the selection, opens the panel and points the touch camera's lerp at this point.
 */
using UnityEngine;

public class MissionClick : MonoBehaviour {

	GameObject mainCamera;
	GameObject auxCamera;
	//UI
	GameObject uiHolder;
	//set distination number for character movement
	public int itemNumber;
	//pressed
	bool pressed;
	
	// Use this for initialization
	void Start ()
	{
		pressed = false;
	}
	void OnMouseDown()
	{
		pressed = true;
	}
	void OnMouseExit()
	{
		pressed = false;
	}

	void OnMouseUp()
	{
		if(pressed && mainCamera.GetComponent<MainMenuSceneController>().enableInteraction && !RunnerGameManager.isTutorial)
		{			
			RunnerGameManager.missionSelected = itemNumber;
			mainCamera.GetComponent<MainMenuSceneController>().OpenMissionPanel(itemNumber);

			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<TouchCameraControl>().lerpNewPosition = transform.position;
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<TouchCameraControl>().lerpingStartTime = Time.time;
		}
	}
	void Awake()
	{
		// The scene controller is found by the tag "MainMenuSceneController" and kept in
		// mainCamera.
		mainCamera = GameObject.FindGameObjectWithTag("MainMenuSceneController");
		auxCamera = GameObject.FindGameObjectWithTag("MainCamera");
		uiHolder = GameObject.Find("UIHolder");
		
		// Uses the itemNumber set in the inspector, because this runs before
		// MainMenuSceneController.Start renumbers the points.
		mainCamera.GetComponent<MainMenuSceneController>().missionPossitions[itemNumber] = this.gameObject.transform;
		auxCamera.GetComponent<LevelSelectSwipe>().missionPossitions[itemNumber] = this.gameObject.transform;

	}
}

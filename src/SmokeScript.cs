/*
 * Handles a smoke hazard. Entering its trigger inverts the player's controls, or spends the shield
 * instead if one is active. Either way the hit counts toward the green-sewer mission and updates
 * the remaining-count text that Start finds by name. Outside endless mode, each hit also checks
 * whether the mission is complete and finishes the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmokeScript : MonoBehaviour {
	GameObject sc;

	// Use this for initialization
	void Start () 
	{
		if (LevelManager.sound)
		{
			this.GetComponent<AudioSource>().Play();	
		}

		sc = GameObject.Find("SewersCollected");
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player")
		{
			// PlayerControlls is read from the parent of the collider that entered.
			if(coll.transform.parent.gameObject.GetComponent<PlayerControlls>().shieldActive == false)
			{
				coll.transform.parent.gameObject.GetComponent<PlayerControlls>().invertedControlsStartTime = Time.timeSinceLevelLoad;
				coll.transform.parent.gameObject.GetComponent<PlayerControlls>().invertedControlsActive = true;
				LevelManager.levelManager.smokeSpriteObject.GetComponent<UnityEngine.UI.Image>().enabled = true;

				// Layer -1 with time 0 restarts the smoke overlay from its first frame, even if it
				// is already playing.
				LevelManager.levelManager.smokeSpriteObject.GetComponent<Animator>().Play("SmokeInterface",-1,0f);
			}
			else
			{
				coll.transform.parent.gameObject.GetComponent<PlayerControlls>().shieldActive = false;
				coll.transform.parent.gameObject.GetComponent<PlayerControlls>().shieldObject.SetActive(false);
				
				if(LevelManager.sound)
				{
					SoundManager.shieldPopSound.Play();
				}
				
				// Only the first of the four indicators with powerUpType 4 is hidden.
				if (LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator>().powerUpType == 4)  // 4 - shield power-up
				{
					LevelManager.levelManager.powerUpIndicator1.SetActive(false);
				} 
				else if (LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator>().powerUpType == 4)  // 4 - shield power-up
				{
					LevelManager.levelManager.powerUpIndicator2.SetActive(false);
				} 
				else if (LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator>().powerUpType == 4)  // 4 - shield power-up
				{
					LevelManager.levelManager.powerUpIndicator3.SetActive(false);
				} 
				else if (LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator>().powerUpType == 4)  // 4 - shield power-up
				{
					LevelManager.levelManager.powerUpIndicator4.SetActive(false);
				}
			}


			LevelManager.greenSewersNumber++;

			// The text shows the mission target minus the count: 5 and 3 give "2". At exactly 0 it
			// shows "0", renames the object after the digit in its parent's name and plays the
			// parent's animation. Below 0 nothing changes. After the rename, smoke objects whose
			// Start runs later no longer find the object and skip the text.
			if(sc != null && LevelManager.greenSewersNumberMission - LevelManager.greenSewersNumber > 0)
			{
				sc.GetComponent<Text>().text = (LevelManager.greenSewersNumberMission - LevelManager.greenSewersNumber).ToString();

			}
			else if(sc != null && LevelManager.greenSewersNumberMission - LevelManager.greenSewersNumber == 0)
			{
				sc.GetComponent<Text>().text = "0";

				if(sc.gameObject.transform.parent.gameObject.name.Contains("1"))
				{
					sc.name = "MissionPanelText1";
				}
				else if(sc.gameObject.transform.parent.gameObject.name.Contains("2")) 
				{
					sc.name = "MissionPanelText2";
				}
				else if(sc.gameObject.transform.parent.gameObject.name.Contains("3")) 
				{
					sc.name = "MissionPanelText3";
				}
				sc.gameObject.transform.parent.gameObject.animation.Play();

			}
			
			if (!LevelManager.endless)
			{
				if(LevelManager.CheckIfMissionIsPassed())
				{
					LevelManager.LevelFinished();
				}
			}	
		}
	}
}

/*
 * When the player's collider enters this pickup, the pickup starts the double-coins effect on the
 * player's PlayerControlls, adds to the shared LevelManager counter and updates a mission text
 * that Start looked up once. It then hides any indicator slot already marked type 2 and claims the
 * first inactive of four slots. The claimed slot gets the double-coins sprite and an animator
 * speed taken from LevelManager.upgrades[1]. Last, the pickup plays a sound when enabled, may end
 * a non-endless level whose mission is passed, and destroys its parent object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleCoinsCollectableScript : MonoBehaviour {

	/// <summary>
	/// Cached mission text object. It is null when no active object had the searched name at Start,
	/// and every use checks for null.
	/// </summary>
	private GameObject dc;
	/// <summary>
	/// Set in the inspector; it goes on both the indicator's own Image and its first child's Image.
	/// </summary>
	public Sprite doubleIndicatorSprite;

	void Start(){

		// GameObject.Find matches active objects by name only. The text object is renamed further
		// down once its count reaches zero, so pickups whose Start runs after that rename get null
		// here and skip the text update.
		dc = GameObject.Find ("DoubleCoinsCollected");//dc text

	}

	/// <summary>
	/// Only colliders tagged Player count. The tagged collider sits on a child of the object that
	/// carries PlayerControlls and the Animator, which is why every access goes through
	/// transform.parent.
	/// </summary>
	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player") {
			
			// Stores the pickup time relative to level load, so the player script can measure how
			// long the effect has lasted.
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().doubleCoinsStartTime = Time.timeSinceLevelLoad;		
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().doubleCoinsActive = true;	
			// Static counter shared by every pickup in the level; it is the value the mission text
			// and PowerUpCollectableScript compare against the mission target.
			LevelManager.doubleCoinsCollected++;

			// Remaining = mission target minus collected. With a target of 3 and 1 collected, the
			// text shows "2". Exactly 0 shows "0" and completes the panel. A negative result, for
			// example target 0 and 1 collected, leaves the text unchanged.
			if (dc != null && (LevelManager.doubleCoinsCollectedMission - LevelManager.doubleCoinsCollected) > 0) {

				dc.GetComponent<Text> ().text = (LevelManager.doubleCoinsCollectedMission - LevelManager.doubleCoinsCollected).ToString ();

			} else if (dc != null && (LevelManager.doubleCoinsCollectedMission - LevelManager.doubleCoinsCollected) == 0) {

				dc.GetComponent<Text> ().text = "0";

				// The parent panel's name picks the new name. "1" is tested before "2" and "3", so
				// a name containing several digits takes the first match. After the rename, later
				// Find calls for the old name no longer hit this object.
				if(dc.gameObject.transform.parent.gameObject.name.Contains("1")){
					dc.name = "MissionPanelText1";
				}
				else if (dc.gameObject.transform.parent.gameObject.name.Contains("2")) {
					dc.name = "MissionPanelText2";
				}
				else if (dc.gameObject.transform.parent.gameObject.name.Contains("3")) {
					dc.name = "MissionPanelText3";
				}

				// Uses the legacy Animation component on the panel and plays its default clip.
				dc.gameObject.transform.parent.gameObject.animation.Play ();

			}

			// Type 2 marks a double-coins indicator; it is set below on whichever slot is claimed.
			// Hiding an existing one first lets the new pickup restart in a freed slot instead of
			// showing two. Only the first matching slot is hidden.
			if (LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator> ().powerUpType == 2) {
				LevelManager.levelManager.powerUpIndicator1.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator> ().powerUpType == 2) {
				LevelManager.levelManager.powerUpIndicator2.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator> ().powerUpType == 2) {
				LevelManager.levelManager.powerUpIndicator3.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator> ().powerUpType == 2) {
				LevelManager.levelManager.powerUpIndicator4.SetActive (false);
			}


			// Slots are tried in order 1 to 4 and the first inactive one is used.
			// activeInHierarchy is also false when a parent is inactive. If all four are active
			// even after the hiding step, no indicator is shown.
			if (!LevelManager.levelManager.powerUpIndicator1.activeInHierarchy) {

				LevelManager.levelManager.powerUpIndicator1.SetActive (true);
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator1.transform.GetChild (0).GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 2;

				// Speed is 1f divided by an integer quotient. Level 0 gives 60/10 = 6, so speed is
				// about 0.167 and the clip runs six times longer than its length. Level 5 gives
				// 210/10 = 21, about 0.048. Level 6 and any unlisted value keep the Animator's
				// current speed.
				switch (LevelManager.upgrades [1]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (60 / 10);
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (90 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (120 / 10);//czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (150 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (180 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (210 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 6:
					break;
				}

				// Starts the emptying state on the freshly configured slot; the speed set above
				// decides how long it lasts.
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().Play ("IndicatorEmptying");



			} else if (!LevelManager.levelManager.powerUpIndicator2.activeInHierarchy) {

				// Reached only when slot 1 is active. It repeats slot 1's steps with the same
				// speed table.
				LevelManager.levelManager.powerUpIndicator2.SetActive (true);
				LevelManager.levelManager.powerUpIndicator2.GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator2.transform.GetChild (0).GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 2;

				switch (LevelManager.upgrades [1]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (60 / 10);
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (90 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (120 / 10);//czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (150 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (180 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (210 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 6:
					break;
				}
				LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().Play ("IndicatorEmptying");


			} else if (!LevelManager.levelManager.powerUpIndicator3.activeInHierarchy) {

				LevelManager.levelManager.powerUpIndicator3.SetActive (true);
				LevelManager.levelManager.powerUpIndicator3.GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator3.transform.GetChild (0).GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 2;

				switch (LevelManager.upgrades [1]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (60 / 10);
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (90 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (120 / 10);//czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (150 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (180 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (210 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 6:
					break;
				}
				LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().Play ("IndicatorEmptying");

			} else if (!LevelManager.levelManager.powerUpIndicator4.activeInHierarchy) {

				LevelManager.levelManager.powerUpIndicator4.SetActive (true);
				LevelManager.levelManager.powerUpIndicator4.GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator4.transform.GetChild (0).GetComponent<Image> ().sprite = doubleIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 2;


				switch (LevelManager.upgrades [1]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (60 / 10);
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (90 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (120 / 10);//czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (150 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (180 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (210 / 10); //czasu trwania bonusu z punktu widzenia animacji        
					break;
				case 6:
					break;
				}
				LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().Play ("IndicatorEmptying");

			}

			// Static flag, read on each pickup, so a change to the sound setting applies
			// immediately.
			if (LevelManager.sound) {
				SoundManager.doubleCoinsCollectedSound.Play ();
			}

			// In endless mode the level is never finished from here. Because of the short-circuit,
			// CheckIfMissionIsPassed is not even called in that mode.
			if (!LevelManager.endless && LevelManager.CheckIfMissionIsPassed ()) {			
				LevelManager.LevelFinished ();
			}

			// Destroys the parent so the model and this script go together. Destroy is deferred to
			// the end of the frame, so nothing above is cut short.
			Destroy (gameObject.transform.parent.gameObject);
		}

	}
}

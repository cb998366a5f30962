/*
 * When the player's collider enters this pickup, the pickup turns on the magnet collider, magnet
 * object and "Magnet" animator flag on the player's PlayerControlls, records the start time and
 * adds to the shared magnet counter. It updates the mission text found once in Start and completes
 * the panel when the count reaches zero. It then frees any indicator slot marked type 1 and claims
 * the first inactive of four slots with the magnet sprite and a speed from
 * LevelManager.upgrades[0]. Last, it may finish a non-endless level whose mission is passed, plays
 * a sound when enabled, and destroys its parent object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnetCollectableScript : MonoBehaviour {

	/// <summary>
	/// Cached mission text object. It is null if nothing active had the searched name when Start
	/// ran, and each use checks for null.
	/// </summary>
	private GameObject mc;
	/// <summary>
	/// Inspector-assigned sprite, set on both the indicator Image and its first child's Image.
	/// </summary>
	public Sprite magnetIndicatorSprite;

	void Start(){

		// A name lookup that runs once. The text object is renamed below after its count reaches
		// zero, so pickups that start later get null and leave the text alone.
		mc = GameObject.Find ("MagnetsCollected");//mc text

	}

	/// <summary>
	/// Reacts only to colliders tagged Player. PlayerControlls lives on that collider's parent, so
	/// every access goes through transform.parent.
	/// </summary>
	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player") {

			// Time since level load, kept so the player script can time how long the magnet stays
			// on.
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().magnetStartTime = Time.timeSinceLevelLoad;
			// Turning on the collider and the visible object together means both can be switched
			// off together once the timed effect ends.
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().magnetCollider.SetActive (true);
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().magnetObject.SetActive (true);
			coll.transform.parent.gameObject.GetComponent<PlayerControlls> ().anim.SetBool ("Magnet", true);		
			// Static count shared by all magnet pickups and read by PowerUpCollectableScript when
			// it chooses which power-up to spawn.
			LevelManager.magnetsCollected++;

			// Remaining = target minus collected. With a target of 4 and 3 collected, the text
			// shows "1". Exactly 0 shows "0" and completes the panel. A negative value, for
			// example with no magnet target, leaves the text untouched.
			if (mc != null && (LevelManager.magnetsCollectedMission - LevelManager.magnetsCollected) > 0) {

				mc.GetComponent<Text> ().text = (LevelManager.magnetsCollectedMission - LevelManager.magnetsCollected).ToString ();

			} else if (mc != null && (LevelManager.magnetsCollectedMission - LevelManager.magnetsCollected) == 0) {

				mc.GetComponent<Text> ().text = "0";

				// The first digit matched in the panel's name, tested in order 1, 2, 3, picks the
				// new name. A panel name with none of them leaves the text object's name
				// unchanged.
				if(mc.gameObject.transform.parent.gameObject.name.Contains("1")){
					mc.name = "MissionPanelText1";
				}
				else if (mc.gameObject.transform.parent.gameObject.name.Contains("2")) {
					mc.name = "MissionPanelText2";
				}
				else if (mc.gameObject.transform.parent.gameObject.name.Contains("3")) {
					mc.name = "MissionPanelText3";
				}

				// Plays the default clip of the legacy Animation component on the mission panel.
				mc.gameObject.transform.parent.gameObject.animation.Play ();

			}

			// Type 1 marks a magnet indicator. Hiding the first slot that already shows one frees
			// it, so a repeat pickup restarts the countdown rather than adding a second magnet
			// slot.
			if (LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator>().powerUpType==1) {
				LevelManager.levelManager.powerUpIndicator1.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator>().powerUpType==1) {
				LevelManager.levelManager.powerUpIndicator2.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator>().powerUpType==1) {
				LevelManager.levelManager.powerUpIndicator3.SetActive (false);
			} else if (LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator>().powerUpType==1) {
				LevelManager.levelManager.powerUpIndicator4.SetActive (false);
			}


			// The first slot, in order 1 to 4, that is not active in the hierarchy is claimed.
			// With all four active, no indicator appears, but the magnet itself is still turned on
			// above.
			if (!LevelManager.levelManager.powerUpIndicator1.activeInHierarchy) {

				LevelManager.levelManager.powerUpIndicator1.SetActive (true);
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator1.transform.GetChild (0).GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 1;

				// Speed uses an integer quotient. Upgrade 0 gives 60/10 = 6, so speed is about
				// 0.167. Upgrade 3 gives 150/10 = 15, about 0.067. A higher upgrade therefore
				// slows the emptying and makes it last longer. Level 6 or any other value leaves
				// the previous speed in place.
				switch (LevelManager.upgrades [0]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().speed = 1f / (60 / 10); //obecny czas trwania magnesu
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

				// Starts the emptying state at the speed chosen above.
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator> ().Play ("IndicatorEmptying");



			} else if (!LevelManager.levelManager.powerUpIndicator2.activeInHierarchy) {

				// Runs only when slot 1 is active. It repeats the same assignments and speed table
				// as slot 1.
				LevelManager.levelManager.powerUpIndicator2.SetActive (true);
				LevelManager.levelManager.powerUpIndicator2.GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator2.transform.GetChild (0).GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 1;

				switch (LevelManager.upgrades [0]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator> ().speed = 1f / (60 / 10); //obecny czas trwania magnesu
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
				LevelManager.levelManager.powerUpIndicator3.GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator3.transform.GetChild (0).GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 1;

				switch (LevelManager.upgrades [0]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator> ().speed = 1f / (60 / 10); //obecny czas trwania magnesu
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
				LevelManager.levelManager.powerUpIndicator4.GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator4.transform.GetChild (0).GetComponent<Image> ().sprite = magnetIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator> ().powerUpType = 1;


				switch (LevelManager.upgrades [0]) {
				case 0:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator> ().speed = 1f / (60 / 10); //obecny czas trwania magnesu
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

			// Sets the "Magnet" flag again, this time on the Animator of the player's parent
			// object. Together with the PlayerControlls anim call above, the flag is set on both
			// paths.
			coll.transform.parent.gameObject.GetComponent<Animator> ().SetBool ("Magnet", true);

			// Short-circuit: in endless mode the mission is not checked and the level continues.
			if (!LevelManager.endless && LevelManager.CheckIfMissionIsPassed ()) {			
				LevelManager.LevelFinished ();
			}

			// Here the sound plays after the mission check, so it still plays in the same call
			// when the level has just finished.
			if (LevelManager.sound) {
				SoundManager.magnetCollectedSound.Play ();
			}

			// Deferred destroy of the parent removes the pickup and this script after the current
			// frame's work completes.
			Destroy (gameObject.transform.parent.gameObject);
		}

	}
}

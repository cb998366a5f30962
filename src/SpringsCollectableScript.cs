/*
 * Handles a springs pickup touching the player. It marks springs active on the player's
 * PlayerControlls with the current level time. It counts the pickup toward the springs mission and
 * refreshes that counter. It then shows a springs icon in the first free of four indicator slots,
 * emptying at a rate set by the springs upgrade level. Afterwards it may end a non-endless level,
 * plays a sound if enabled, and destroys the pickup. State is shared through static LevelManager
 * fields and its levelManager instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpringsCollectableScript : MonoBehaviour {

	/// <summary>
	/// Found once in Start; null when no SpringsCollected object exists, which skips the counter
	/// text updates.
	/// </summary>
	private GameObject sc;

	public Sprite springsIndicatorSprite;

	void Start () {
		sc=GameObject.Find("SpringsCollected");
	}
	
	void OnTriggerEnter (Collider coll) {
		
		// Nothing happens unless the entering collider is tagged Player.
		if(coll.tag=="Player"){
			
			// Unlike the shield pickup, PlayerControlls is read from the collider's parent, so the
			// tagged collider is expected to be a direct child of the object holding it.
			coll.transform.parent.gameObject.GetComponent<PlayerControlls>().springsStartTime=Time.timeSinceLevelLoad;
			coll.transform.parent.gameObject.GetComponent<PlayerControlls>().springsActive=true;
			
			LevelManager.springsCollected++;
			
			// With target 5, the fourth spring shows 1 and the fifth shows 0. Past the target the
			// value is negative and the text is left unchanged.
			if(sc!=null && (LevelManager.springsCollectedMission - LevelManager.springsCollected) > 0){
				sc.GetComponent<Text>().text = (LevelManager.springsCollectedMission - LevelManager.springsCollected).ToString();
				
			}else if(sc!=null && (LevelManager.springsCollectedMission - LevelManager.springsCollected)==0){
				sc.GetComponent<Text>().text ="0";
				// The rename follows the parent's digit and stops later GameObject.Find calls for
				// SpringsCollected from matching, so pickups starting afterwards see a null sc.
				if(sc.gameObject.transform.parent.gameObject.name.Contains("1")){
					sc.name="MissionPanelText1";
				}else if(sc.gameObject.transform.parent.gameObject.name.Contains("2")){
					sc.name="MissionPanelText2";
				}else if(sc.gameObject.transform.parent.gameObject.name.Contains("3")){
					sc.name="MissionPanelText3";
				}
				// The parent panel's animation plays once, on the pickup that meets the target.
				sc.gameObject.transform.parent.gameObject.animation.Play();
			}
			
			
			// Only the first slot, in order 1 to 4, tagged type 3 is turned off, letting a repeat
			// springs pickup reuse an indicator rather than stack a second.
			if(LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator>().powerUpType==3){
				LevelManager.levelManager.powerUpIndicator1.SetActive(false);
			}else if (LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator>().powerUpType==3){
				LevelManager.levelManager.powerUpIndicator2.SetActive(false);
			}else if (LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator>().powerUpType==3){
				LevelManager.levelManager.powerUpIndicator3.SetActive(false);
			}else if (LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator>().powerUpType==3){
				LevelManager.levelManager.powerUpIndicator4.SetActive(false);
			}
			
			// The first inactive slot wins, possibly one earlier than the slot just freed; if
			// every slot is active, no springs indicator appears.
			if(!LevelManager.levelManager.powerUpIndicator1.activeInHierarchy){
				LevelManager.levelManager.powerUpIndicator1.SetActive(true);
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Image>().sprite=springsIndicatorSprite;
				// The slot's first child also gets the sprite and must have an Image.
				LevelManager.levelManager.powerUpIndicator1.transform.GetChild(0).GetComponent<Image>().sprite=springsIndicatorSprite;
				
				// Type 3 marks this slot as springs for the freeing check on the next pickup.
				LevelManager.levelManager.powerUpIndicator1.GetComponent<TurnOffPowerUpIndicator>().powerUpType=3;
				
				// Upgrade index 2 picks the divisor, 3 plus 1.5 per level; level 2 gives speed
				// 0.5/6, about 0.083, so playback takes 12 times the clip length. Values 6 and
				// above leave the speed as it was.
				switch (LevelManager.upgrades[2]){
				case 0:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/3f; //LEVEL 0
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/4.5f; //LEVEL 1
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/6f;  //LEVEL 2
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/7.5f;  //LEVEL 3
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/9f; //LEVEL 4
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().speed=0.5f/10.5f; //LEVEL 5
					break;
				case 6:
					break;
				}
				
				LevelManager.levelManager.powerUpIndicator1.GetComponent<Animator>().Play ("IndicatorEmptying");
			}else if(!LevelManager.levelManager.powerUpIndicator2.activeInHierarchy){
				LevelManager.levelManager.powerUpIndicator2.SetActive(true);
				LevelManager.levelManager.powerUpIndicator2.GetComponent<Image>().sprite=springsIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator2.transform.GetChild(0).GetComponent<Image>().sprite=springsIndicatorSprite;
				
				LevelManager.levelManager.powerUpIndicator2.GetComponent<TurnOffPowerUpIndicator>().powerUpType=3;
				
				switch (LevelManager.upgrades[2]){
				case 0:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/3f; //LEVEL 0
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/4.5f; //LEVEL 1
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/6f;  //LEVEL 2
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/7.5f;  //LEVEL 3
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/9f; //LEVEL 4
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().speed=0.5f/10.5f; //LEVEL 5
					break;
				case 6:
					break;
				}
				
				LevelManager.levelManager.powerUpIndicator2.GetComponent<Animator>().Play ("IndicatorEmptying");
			}else if(!LevelManager.levelManager.powerUpIndicator3.activeInHierarchy){
				LevelManager.levelManager.powerUpIndicator3.SetActive(true);
				LevelManager.levelManager.powerUpIndicator3.GetComponent<Image>().sprite=springsIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator3.transform.GetChild(0).GetComponent<Image>().sprite=springsIndicatorSprite;
				
				LevelManager.levelManager.powerUpIndicator3.GetComponent<TurnOffPowerUpIndicator>().powerUpType=3;
				
				switch (LevelManager.upgrades[2]){
				case 0:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/3f; //LEVEL 0
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/4.5f; //LEVEL 1
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/6f;  //LEVEL 2
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/7.5f;  //LEVEL 3
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/9f; //LEVEL 4
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().speed=0.5f/10.5f; //LEVEL 5
					break;
				case 6:
					break;
				}
				
				LevelManager.levelManager.powerUpIndicator3.GetComponent<Animator>().Play ("IndicatorEmptying");
			}else if(!LevelManager.levelManager.powerUpIndicator4.activeInHierarchy){
				LevelManager.levelManager.powerUpIndicator4.SetActive(true);
				LevelManager.levelManager.powerUpIndicator4.GetComponent<Image>().sprite=springsIndicatorSprite;
				LevelManager.levelManager.powerUpIndicator4.transform.GetChild(0).GetComponent<Image>().sprite=springsIndicatorSprite;
				
				LevelManager.levelManager.powerUpIndicator4.GetComponent<TurnOffPowerUpIndicator>().powerUpType=3;
				
				switch (LevelManager.upgrades[2]){
				case 0:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/3f; //LEVEL 0
					break;
				case 1:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/4.5f; //LEVEL 1
					break;
				case 2:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/6f;  //LEVEL 2
					break;
				case 3:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/7.5f;  //LEVEL 3
					break;
				case 4:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/9f; //LEVEL 4
					break;
				case 5:
					LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().speed=0.5f/10.5f; //LEVEL 5
					break;
				case 6:
					break;
				}
				
				LevelManager.levelManager.powerUpIndicator4.GetComponent<Animator>().Play ("IndicatorEmptying");
			}
			
			// The level finishes only outside endless mode, once the mission check passes with
			// this spring counted.
			if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed()){
				LevelManager.LevelFinished();
			}
			
			if(LevelManager.sound){
				SoundManager.springCollectedSound.Play();
			}
			
			// Removes the parent, taking the whole pickup and this trigger with it.
			Destroy(this.gameObject.transform.parent.gameObject);
			
		}
	}
}

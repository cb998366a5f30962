/*
 * A coin that credits coins and points when the living player touches it. The credit is doubled
 * while doubleCoinsActive is set. The coin then updates the counter and the coin-mission text, may
 * finish the level, plays feedback and deactivates itself so the pool can reuse it. While magnet
 * is set, Update pulls the coin toward a point just ahead of the player and credits it in the same
 * way once it is within 5 units. Touching a "CoinCollector" trigger deactivates the coin without
 * giving any credit.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableScript : MonoBehaviour {

	/// <summary>
	/// Read in Start, so LevelManager.levelManager.player has to be assigned before this component
	/// starts.
	/// </summary>
	private GameObject player;
	/// <summary>
	/// Only cleared in this class. While it is true, Update pulls the coin in.
	/// </summary>
	public bool magnet;
	public int value;
	/// <summary>
	/// Lerp rate per second: at about 60 frames per second, 14 × 0.0167 ≈ 0.23 of the remaining gap
	/// is covered each frame.
	/// </summary>
	private float smooth = 14f;

	void Start () {
		player = LevelManager.levelManager.player;
		// Samples the child's legacy animation so its current pose is applied straight away.
		transform.GetChild(0).gameObject.animation.Sample();
	}

	void OnTriggerEnter(Collider coll){
		// A dead player collects nothing, and the coin stays active.
		if(coll.tag == "Player" && !player.GetComponent<PlayerControlls>().dead){
			if(player.GetComponent<PlayerControlls>().doubleCoinsActive){
				LevelManager.coinsCollected += 2;
				LevelManager.points += value * 2;
			}
			else{
				LevelManager.coinsCollected ++;
				LevelManager.points += value;
			}
				
			LevelManager.levelManager.collectablesCount.text = LevelManager.coinsCollected.ToString();

			if(LevelManager.sound)
				SoundManager.coinCollected.Play();

			//----------COINS MISSION-------------
			if(LevelManager.collectablesMissionText != null && LevelManager.coinsCollectedMission - LevelManager.coinsCollected > 0)
				LevelManager.collectablesMissionText.GetComponent<Text>().text=(LevelManager.coinsCollectedMission - LevelManager.coinsCollected).ToString();
			else if(LevelManager.collectablesMissionText != null && LevelManager.coinsCollectedMission - LevelManager.coinsCollected <= 0 && !LevelManager.coinMissionCompleted){
				LevelManager.coinMissionCompleted = true;
				LevelManager.collectablesMissionText.GetComponent<Text>().text="0";
				// The text object is renamed after the first digit 1, 2 or 3 found in its parent's
				// name, checked in that order. A parent whose name contains none of them keeps the
				// old name.
				if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("1"))
					LevelManager.collectablesMissionText.name = "MissionPanelText1";
				else if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("2"))
					LevelManager.collectablesMissionText.name = "MissionPanelText2";
				else if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("3"))
					LevelManager.collectablesMissionText.name = "MissionPanelText3";
				LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.animation.Play();
			}
			//------------------------------------



			if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed())
				LevelManager.LevelFinished();

			// Stopping first makes the legacy animation restart from its beginning for every coin
			// instead of continuing a run already in progress.
			if(LevelManager.levelManager.coinCollectedSprite.animation.isPlaying)
				LevelManager.levelManager.coinCollectedSprite.animation.Stop();
			LevelManager.levelManager.coinCollectedSprite.animation.Play();

			// Inactive coins are what CoinGenerator and CollectableSpawnerScript search the pool
			// for.
			gameObject.SetActive(false);
		}else if(coll.tag == "CoinCollector"){
			// Clearing magnet keeps a coin that is later reused from the pool from homing straight
			// away.
			magnet = false;
			gameObject.SetActive(false);
		}
	}

	void Update(){
		if(magnet && !player.GetComponent<PlayerControlls>().dead){
			// The target is 4 units ahead of the player on z.
			Vector3 playerPos = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z + 4);
			transform.position = Vector3.Lerp(transform.position, playerPos, Time.deltaTime * smooth);

			// The distance is taken to the player itself, not to the target point, so the coin is
			// credited on its way in.
			if(Vector3.Distance(transform.position, player.transform.position) < 5f){
				if(player.GetComponent<PlayerControlls>().doubleCoinsActive){
					LevelManager.coinsCollected += 2;
					LevelManager.points += value * 2;
				}else{
					LevelManager.coinsCollected ++;
					LevelManager.points += value;
				}
				LevelManager.levelManager.collectablesCount.text = LevelManager.coinsCollected.ToString();
				if(LevelManager.sound)
					SoundManager.coinCollected.Play();

				//----------COINS MISSION-------------
				if(LevelManager.collectablesMissionText != null && LevelManager.coinsCollectedMission - LevelManager.coinsCollected > 0)
					LevelManager.collectablesMissionText.GetComponent<Text>().text=(LevelManager.coinsCollectedMission - LevelManager.coinsCollected).ToString();
				else if(LevelManager.collectablesMissionText != null && LevelManager.coinsCollectedMission - LevelManager.coinsCollected <= 0 && !LevelManager.coinMissionCompleted){
					LevelManager.coinMissionCompleted = true;
					LevelManager.collectablesMissionText.GetComponent<Text>().text="0";
					if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("1"))
						LevelManager.collectablesMissionText.name = "MissionPanelText1";
					else if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("2"))
						LevelManager.collectablesMissionText.name = "MissionPanelText2";
					else if(LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.name.Contains("3"))
						LevelManager.collectablesMissionText.name = "MissionPanelText3";

					LevelManager.collectablesMissionText.gameObject.transform.parent.gameObject.animation.Play();
				}

				//------------------------------------

				if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed())
					LevelManager.LevelFinished();

				if(LevelManager.levelManager.coinCollectedSprite.animation.isPlaying)
					LevelManager.levelManager.coinCollectedSprite.animation.Stop();
				LevelManager.levelManager.coinCollectedSprite.animation.Play();
				
				// Cleared before deactivation, as in the CoinCollector case.
				magnet = false;
				gameObject.SetActive(false);
			}
		}
	}
}

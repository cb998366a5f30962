/*
 * Handles an obstacle hitting the player during a run and decides between death and a shield save.
 * If there is no active shield and no recent shield pop, the run ends. The player gets one of
 * three death reactions, chosen by whether the obstacle has a rigidbody or is named RoadHole. The
 * player's lane is settled, the chaser is sent away, running and car sounds stop, and
 * LevelManager.GameOver runs two seconds later. Otherwise the shield is spent, the pop time is
 * recorded and obstacles near the player are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Only objects tagged Car start their AudioSource, and only while sound is on.
		if (tag == "Car" && LevelManager.sound)
		{
			this.GetComponent<AudioSource>().Play();	
		}
	}

	void OnCollisionEnter(Collision coll) {
		if (coll.gameObject.tag == "Player"  && LevelManager.gameStarted) {

			if(coll.gameObject.GetComponent<PlayerControlls>().shieldActive == false && LevelManager.shieldPoped == false) // player wasn't protecting with shield
			{
				// Clearing gameStarted first makes every later collision fail the outer check, so
				// the death sequence runs once.
				LevelManager.gameStarted = false;

				// This coroutine runs on the obstacle, so it finishes only if this object stays
				// active for the two seconds.
				StartCoroutine(GameOverCaller());
				
				coll.gameObject.GetComponent<PlayerControlls>().dead = true;

				// An obstacle with a rigidbody clears the player's animator bools, plays Dead2 and
				// pushes the player up and back with force (0, 20, -20). deathObstacle becomes
				// this obstacle's parent, so a parent must exist.
				if (gameObject.rigidbody != null)
				{
					coll.gameObject.GetComponent<Animator>().SetBool("Jump", false);
					coll.gameObject.GetComponent<Animator>().SetBool("Slide", false);
					coll.gameObject.GetComponent<Animator>().SetBool("ChangeLaneLeft", false);
					coll.gameObject.GetComponent<Animator>().SetBool("ChangeLaneRight", false);
					coll.gameObject.GetComponent<Animator>().SetBool("Continue", false);
					coll.gameObject.GetComponent<Animator>().SetTrigger("Dead2");

					LevelManager.deathObstacle = gameObject.transform.parent.gameObject;

					coll.gameObject.rigidbody.AddForce(new Vector3(0f,20f, - 20f));	//add player throw force
					SoundManager.PlayDeathSound();
				}
				else if (name == "RoadHole")
				{
					// A road hole hides the player model instead and plays the puff effect under
					// the player's parent. It also hides an active magnet and moves the player's
					// shadow to z 1000.
					coll.gameObject.GetComponent<PlayerControlls>().puffObject.transform.parent = coll.gameObject.transform.parent;
					LevelManager.levelManager.ronModel.SetActive(false);
					if (coll.gameObject.GetComponent<PlayerControlls>().magnetObject.activeSelf == true)
					{
						coll.gameObject.GetComponent<PlayerControlls>().magnetObject.SetActive(false);
					}
					LevelManager.deathObstacle = gameObject;
					coll.gameObject.GetComponent<PlayerControlls>().shadowObject.transform.position = new Vector3(0f,0f,1000f);
					coll.gameObject.GetComponent<PlayerControlls>().puffObject.particleSystem.Play();
					if(LevelManager.sound)
					{
						SoundManager.deathSound1.Play();
					}
				}
				else
				{
					LevelManager.deathObstacle = gameObject.transform.parent.gameObject;

					coll.gameObject.GetComponent<Animator>().SetBool("Jump", false);
					coll.gameObject.GetComponent<Animator>().SetBool("Slide", false);
					coll.gameObject.GetComponent<Animator>().SetBool("ChangeLaneLeft", false);
					coll.gameObject.GetComponent<Animator>().SetBool("ChangeLaneRight", false);
					coll.gameObject.GetComponent<Animator>().SetBool("Continue", false);
					coll.gameObject.GetComponent<Animator>().SetTrigger("Dead2");
					SoundManager.PlayDeathSound();
				}

				// If the player last stood in a side lane, that lane becomes currentLane.
				// Otherwise both lastLane and currentLane go to the centre lane 0.
				if (coll.gameObject.GetComponent<PlayerControlls>().lastLane == -1 || coll.gameObject.GetComponent<PlayerControlls>().lastLane == 1)  // chaser will not interfere with side moving animation
				{
					coll.gameObject.GetComponent<PlayerControlls>().currentLane = coll.gameObject.GetComponent<PlayerControlls>().lastLane;
				}
				else
				{
					coll.gameObject.GetComponent<PlayerControlls>().lastLane = 0;
					coll.gameObject.GetComponent<PlayerControlls>().currentLane = 0;
				}


				// After 0.18 s the chaser takes the player's currentLane, and MoveChaser then
				// eases it into that lane.
				StartCoroutine(moveChaserBehindPlayerOnDeath(coll));

				if (tag == "Car")
				{
					// For cars the velocity is set outright rather than added to. Both friction
					// values on the player's collider material are raised to 1.
					coll.gameObject.rigidbody.velocity = new Vector3(0f, 20f, -20f);
					coll.gameObject.GetComponent<Collider>().material.staticFriction = 1f;
					coll.gameObject.GetComponent<Collider>().material.dynamicFriction = 1f;
				}




				// make conditions to choose chaser - here is when chaser get's closer
				if(gameObject.rigidbody != null){
					// Making the obstacle kinematic stops physics from moving it any further after
					// the hit.
					gameObject.rigidbody.isKinematic = true;
				}

				// chaserType 0 selects chaserGirl, 1 selects chaserMan, and any other value
				// selects chaserGirl2. Pending GetCloser and GoAway invocations are cancelled so
				// that none of them fires after death.
				if (LevelManager.chaserType == 0)
				{
					LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls>().GoAway();
					LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
					LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls>().CancelInvoke("GoAway");
				}
				else if(LevelManager.chaserType == 1)
				{
					LevelManager.levelManager.chaserMan.GetComponent<ChaserControls>().GoAway();
					LevelManager.levelManager.chaserMan.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
					LevelManager.levelManager.chaserMan.GetComponent<ChaserControls>().CancelInvoke("GoAway");
				}
				else
				{
					LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls>().GoAway();
					LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
					LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls>().CancelInvoke("GoAway");
				}



				if(SoundManager.runningSound.isPlaying)
				{
					SoundManager.runningSound.Stop();
				}
					
				if(SoundManager.mainTheme.isPlaying && LevelManager.music)
				{
					// The theme keeps playing, but at a volume of 0.12.
					SoundManager.mainTheme.volume = 0.12f;
				}
				if(LevelManager.sound)
				{
					// The search goes only two levels below obstaclesPool. Grandchildren tagged
					// Car or named StreetWell2 must carry an AudioSource, and only enabled ones
					// are stopped.
					foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform) // turn car sounds off
					{
						foreach(Transform grandChild in child.transform)
						{
							if(grandChild.gameObject.tag == "Car" && grandChild.gameObject.GetComponent<AudioSource>().enabled == true)
							{
								grandChild.gameObject.GetComponent<AudioSource>().Stop();
							}
							else if(grandChild.gameObject.name == "StreetWell2" && grandChild.gameObject.GetComponent<AudioSource>().enabled == true)
							{
								grandChild.gameObject.GetComponent<AudioSource>().Stop();
							}
						}
					}
				}
				
		}
			else
			{	// player is wearing shield and he saves himself
				// While shieldPoped is true, every hit takes this branch, so obstacles can't kill
				// the player until the flag is cleared.
				LevelManager.shieldPoped = true;
				LevelManager.shieldPopTime = Time.time;

				LevelManager.levelManager.shieldPuffParticle.particleSystem.Play();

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

				// Both branches clear obstacles around the player. A TownObstacle additionally
				// destroys every sibling tagged TownObstacle under its parent.
				if(tag == "TownObstacle")
				{
					foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform)
					{
						foreach(Transform grandChild in child.gameObject.transform)
						{
							// Grandchildren closer than 200 units are destroyed unless they are
							// named ActivateCarsCollider or tagged PowerUp or Sequence. Car
							// animation holders are destroyed up to 400 units away: a holder 300
							// units away fails the first test but is removed by the second.
							// Destroy takes effect after the current frame, so removing children
							// while iterating over them is allowed.
							if( (Vector3.Distance(coll.gameObject.transform.position ,grandChild.gameObject.transform.position) < 200f) && (grandChild.gameObject.name != "ActivateCarsCollider") && (grandChild.gameObject.tag != "PowerUp") && (grandChild.gameObject.tag != "Sequence"))
								{
									Destroy(grandChild.gameObject);
								}
							if(grandChild.name == "Car1AAnimationHolderLeft" || grandChild.name == "Car1BAnimationHolderLeft" || grandChild.name == "Car1AAnimationHolderRight" || grandChild.name == "Car1BAnimationHolderRight")
							{
								if(Vector3.Distance(LevelManager.levelManager.player.transform.position, grandChild.gameObject.transform.position) < 400f)
								{
									Destroy(grandChild.gameObject);
								}
							}
						}
					}
					foreach(Transform child in transform.parent.gameObject.transform)
					{
						if(child.gameObject.tag == "TownObstacle")
						{
							Destroy(child.gameObject);
						}
					}
				}
				else
				{
					foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform)
					{
						foreach(Transform grandChild in child.gameObject.transform)
						{
							if( (Vector3.Distance(coll.gameObject.transform.position ,grandChild.gameObject.transform.position) < 200f) && (grandChild.gameObject.name != "ActivateCarsCollider")  && (grandChild.gameObject.tag != "PowerUp") && (grandChild.gameObject.tag != "Sequence"))
								{
									Destroy(grandChild.gameObject);
								}
							if(grandChild.name == "Car1AAnimationHolderLeft" || grandChild.name == "Car1BAnimationHolderLeft" || grandChild.name == "Car1AAnimationHolderRight" || grandChild.name == "Car1BAnimationHolderRight")
							{
								if(Vector3.Distance(LevelManager.levelManager.player.transform.position, grandChild.gameObject.transform.position) < 400f)
								{
									Destroy(grandChild.gameObject);
								}
							}
						}
					}
				}
				
				if(LevelManager.sound)
				{
					SoundManager.continueShieldKissSound.Play();
				}

				
				// Once the shield is spent, shieldPoped alone decides whether the next hit is
				// fatal.
				coll.gameObject.GetComponent<PlayerControlls>().shieldActive = false;
				coll.gameObject.GetComponent<PlayerControlls>().shieldObject.SetActive(false);
			}

		}
	}


	/// <summary>
	/// Reads currentLane 0.18 s later, so it sees the value set by OnCollisionEnter.
	/// </summary>
	IEnumerator moveChaserBehindPlayerOnDeath(Collision coll)
	{
		yield return new WaitForSeconds(0.18f);

		coll.gameObject.GetComponent<PlayerControlls>().chaser.GetComponent<ChaserControls>().chaserCurrentLane = ((PlayerControlls)coll.gameObject.GetComponent("PlayerControlls")).currentLane;
	}

	/// <summary>
	/// After two seconds, requests an interstitial ad unless removeAds is set, then ends the game.
	/// </summary>
	IEnumerator GameOverCaller()
	{
		yield return new WaitForSeconds(2f);

		// game over
		if (!RunnerGameManager.removeAds)
			ZenvirixCMS.Instance.ShowInterstitial (2);
		
		LevelManager.GameOver();
	}


	/// <summary>
	/// Plays the explosion sound only while sound is on.
	/// </summary>
	void PlayExplosionSound()
	{
		if (LevelManager.sound)
		{
			SoundManager.explosionSound.Play();
		}
	}
}

/*
 * On Start, picks one of four power-up prefabs, spawns it at this object's position and rotation
 * under the same parent, then destroys this placeholder. A static counter in LevelManager tracks
 * spawns since an unmet-mission type was last given. While it is below 2 the choice is random, the
 * counter grows for a type whose mission is already met and resets to 0 otherwise. From 2 up, the
 * first type with an unmet nonzero mission wins, in the order magnet, shield, springs, double
 * coins, and the counter resets. When no mission is unmet, the choice is random again.
 */
using UnityEngine;

public class PowerUpCollectableScript : MonoBehaviour {
	public GameObject magnetPowerUp;
    public GameObject shieldPowerup;
    public GameObject springsPowerUp, doubleCoinsPowerUp;
    
    
    
    
    /// <summary>
    /// Counts active objects tagged "PowerUp" and returns true when there is at least one.
    /// </summary>
    bool CheckIfAnyPowerUpIsSpawned(){
		if (GameObject.FindGameObjectsWithTag ("PowerUp").Length > 0)
			return true;
		else
			return false;
	}


    
	void Start () {
        
        
        
        // The counter is static, so it carries over between every spawner created during the
        // level.
        if (LevelManager.powerUpMissionCounter < 2)
        {



            // The integer Random.Range excludes its upper bound, so x is 0 to 3 with equal chance
            // and all four cases are reachable.
            int x = Random.Range(0, 4);

            switch (x)
            {
                case 0:
                    GameObject go = Instantiate(magnetPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;
                    // Collected minus target at or above zero counts as met. With target 2 and 2
                    // collected, 0 increments the counter. A target of 0 always counts as met, so
                    // random picks of types without a mission push the counter toward forcing.
                    if ((LevelManager.magnetsCollected - LevelManager.magnetsCollectedMission) >= 0)
                    {
                        LevelManager.powerUpMissionCounter++;
                    }
                    else
                    {
                        LevelManager.powerUpMissionCounter = 0;
                    }
                    // Destroys only this spawner. The new power-up is a sibling under the same
                    // parent, not a child, so it survives.
                    Destroy(gameObject);
                    break;
                case 1:
                    go = Instantiate(shieldPowerup, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;
                    if ((LevelManager.shieldsCollected - LevelManager.shieldsCollectedMission) >= 0)
                    {
                        LevelManager.powerUpMissionCounter++;
                    }
                    else
                    {
                        LevelManager.powerUpMissionCounter = 0;
                    }
                    Destroy(gameObject);
                    break;
                case 2:
                    go = Instantiate(springsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;
                    if ((LevelManager.springsCollected - LevelManager.springsCollectedMission) >= 0)
                    {
                        LevelManager.powerUpMissionCounter++;
                    }
                    else
                    {
                        LevelManager.powerUpMissionCounter = 0;
                    }
                    Destroy(gameObject);
                    break;
                case 3:
                    go = Instantiate(doubleCoinsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;
                    if ((LevelManager.doubleCoinsCollected - LevelManager.doubleCoinsCollectedMission) >= 0)
                    {
                        LevelManager.powerUpMissionCounter++;
                    }
                    else
                    {
                        LevelManager.powerUpMissionCounter = 0;
                    }
                    Destroy(gameObject);
                    break;


            }
        }
        else {
            {
                // Reached once two met-type spawns have happened in a row. With a magnet target of
                // 3 and 1 collected, 1 − 3 = −2 < 0, so a magnet is forced. Magnets are checked
                // first, so they win whenever several missions are unmet.
                if (LevelManager.magnetsCollectedMission != 0 && ((LevelManager.magnetsCollected - LevelManager.magnetsCollectedMission) < 0))
                {
                    GameObject go = Instantiate(magnetPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;

                    // Resets the counter, so the next two spawns are random again before another
                    // forced choice.
                    LevelManager.powerUpMissionCounter = 0;
                    Destroy(gameObject);

                }
                else if (LevelManager.shieldsCollectedMission != 0 && ((LevelManager.shieldsCollected - LevelManager.shieldsCollectedMission) < 0))
                {
                    GameObject go = Instantiate(shieldPowerup, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;

                    LevelManager.powerUpMissionCounter = 0;
                    Destroy(gameObject);

                }
                else if (LevelManager.springsCollectedMission != 0 && ((LevelManager.springsCollected - LevelManager.springsCollectedMission) < 0))
                {
                    GameObject go = Instantiate(springsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;

                    LevelManager.powerUpMissionCounter = 0;
                    Destroy(gameObject);
                    
                }
                else if (LevelManager.doubleCoinsCollectedMission != 0 && ((LevelManager.doubleCoinsCollected - LevelManager.doubleCoinsCollectedMission) < 0))
                {
                    GameObject go = Instantiate(doubleCoinsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                    go.transform.parent = gameObject.transform.parent;

                    LevelManager.powerUpMissionCounter = 0;
                    Destroy(gameObject);
                    
                }
                else
                {
                    // Every mission is either zero or met. The counter is left at 2 or more, so
                    // each later spawn checks the missions again before falling back to random.
                    int x = Random.Range(0, 4);

                    switch (x)
                    {
                        case 0:
                            GameObject go = Instantiate(magnetPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                            go.transform.parent = gameObject.transform.parent;

                            // Same spawn-then-destroy order as above; only the counter is not
                            // touched on this path.
                            Destroy(gameObject);
                            break;
                        case 1:
                            go = Instantiate(shieldPowerup, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                            go.transform.parent = gameObject.transform.parent;

                            Destroy(gameObject);
                            break;
                        case 2:
                            go = Instantiate(springsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                            go.transform.parent = gameObject.transform.parent;

                            Destroy(gameObject);
                            break;
                        case 3:
                            go = Instantiate(doubleCoinsPowerUp, gameObject.transform.position, gameObject.transform.rotation) as GameObject;

                            go.transform.parent = gameObject.transform.parent;

                            Destroy(gameObject);
                            break;


                    }
                }
            
            
            
            
            
            
            
            }


        }
  
	}
}

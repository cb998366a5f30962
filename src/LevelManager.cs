/*
 * Sets up and runs one play session of a runner level. On load it resets most of the shared static
 * state and lays out five road tiles from one randomly chosen environment. It adds obstacle
 * sequences drawn from a pool that grows with the mission number, then configures power-up
 * durations, mission panels, the chaser and a coin pool. Mission goals come from a comma-separated
 * definition line parsed into eleven slots, and up to three positive goals are shown on panels.
 * Each LateUpdate turns the player's forward position into distance and score, counts down the
 * points and distance goals, and calls CheckIfMissionIsPassed when either goal is reached.
 * LevelFinished and GameOver are static and act through the levelManager reference stored in
 * Awake, so an instance must have woken before either is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Parse;

/// <summary>
/// Scene controller whose counters and flags are mostly static, so other scripts read them without
/// a reference; the public instance fields are Unity-serialized scene objects and prefabs.
/// </summary>
public class LevelManager : MonoBehaviour {



    //Pools
    public GameObject roadPool;
    /// <summary>
    /// Parent transforms: road tiles go under roadPool and obstacle sequences under obstaclesPool,
    /// and LevelFinished scans obstaclesPool two levels deep to halt its cars.
    /// </summary>
    public GameObject obstaclesPool;

    /// <summary>
    /// Position where the next road tile will be placed; Awake overwrites it with (0, -6.7, 0) and
    /// advances it along z, so after the five initial tiles it sits at z = 999.8.
    /// </summary>
    public static Vector3 roadStartVector = Vector3.zero;
    /// <summary>
    /// Length of one road tile along z, set to 200 in Awake and used as the step between tiles.
    /// </summary>
    public static float roadSize;
    /// <summary>
    /// Position of the next obstacle sequence; Awake starts it at z = 200, one tile ahead of the
    /// origin, and moves it by sequenceSize after each sequence.
    /// </summary>
    public static Vector3 sequencesStartVector;
    /// <summary>
    /// Spacing between sequences, 400, which is two tile lengths, so the three initial sequences
    /// sit at z = 200, 600 and 1000.
    /// </summary>
    public static float sequenceSize;
    /// <summary>
    /// Count of road tiles placed; Awake resets it to 0 and leaves it at 5.
    /// </summary>
    public static int roadPartsNumber = 0;
    public static int currentRoadEnvironment = 0;
    /// <summary>
    /// Gate for beginning a run; Awake sets it from RunnerGameManager.lastLevel and EnableStart
    /// opens it, at once or after a delay.
    /// </summary>
    public static bool canStartRun;

    public GameObject road;
    public GameObject tutorial1;
    public GameObject tutorial2;

    /// <summary>
    /// Obstacle sequence prefabs in four tiers; Awake pools them cumulatively, so higher missions
    /// draw from every lower tier as well.
    /// </summary>
    public GameObject[] sequencesArray_1;
    public GameObject[] sequencesArray_2;
    public GameObject[] sequencesArray_3;
    public GameObject[] sequencesArray_4;

    /// <summary>
    /// Road tile prefabs per environment; Awake's switch maps currentRoadEnvironment 0 to 8 onto
    /// these nine arrays in declaration order.
    /// </summary>
    public GameObject[] forestRoadArray;
    public GameObject[] suburbRoadArray;
    public GameObject[] townRoadArray;
    public GameObject[] townCenterRoadArray;
    public GameObject[] villageClifsRoadArray;
    public GameObject[] villageEntranceRoadArray;
    public GameObject[] villageFarmRoadArray;
    public GameObject[] desertRoadArray;
    public GameObject[] beachRoadArray;

    public List<GameObject> testLista;
    /// <summary>
    /// Sequence prefabs available this session, rebuilt by Awake from the tier arrays.
    /// </summary>
    public static List<GameObject> sequencesList;
    /// <summary>
    /// The chosen environment's road array, from which each tile is drawn at random.
    /// </summary>
    public static GameObject[] roadSequences;
    /// <summary>
    /// Player z that counts as zero distance; Awake sets it to 14.
    /// </summary>
    public static float startPosition;
    /// <summary>
    /// Scales the raw z offset before LateUpdate divides it by 17 to get distance.
    /// </summary>
    public int multiplier;
    /// <summary>
    /// Shared speed value: 0.8 at load, set to 0 once the finish menu is shown.
    /// </summary>
    public static float gameSpeed;

    public GameObject player;
    public Text scoreText;
    /// <summary>
    /// Text object of whichever panel holds the distance goal; it stays null when the mission has
    /// no positive distance goal, which turns off both the countdown in LateUpdate and the refresh
    /// in Start.
    /// </summary>
    private GameObject distanceText;
    public Text collectablesCount;


    //Gameplay stats variables
    public static int points = 0;
    /// <summary>
    /// Session counters; Awake zeroes all of them, and distance is recomputed every LateUpdate from
    /// the player position rather than accumulated.
    /// </summary>
    public static int distance = 0;
    public static int coinsCollected = 0;
    public static int magnetsCollected = 0;
    public static int doubleCoinsCollected = 0;
    public static int shieldsCollected = 0;
    public static int springsCollected = 0;
    public static int jumpsNumber = 0;
    public static int slidesNumber = 0;
    public static int greenSewersNumber = 0;
    public static int speedUpsNumber = 0;

    //Mission variables
    public static int[] mission = new int[11];
    public static int powerUpMissionCounter = 0;

    //Checker varibales
    public static int pointsMission = 0;
    public static int distanceMission = 0;
    public static int coinsCollectedMission = 0;
    public static int magnetsCollectedMission = 0;
    public static int doubleCoinsCollectedMission = 0;
    public static int shieldsCollectedMission = 0;
    public static int springsCollectedMission = 0;
    public static int jumpsNumberMission;
    public static int slidesNumberMission;
    public static int greenSewersNumberMission;
    public static int speedUpsNumberMission;

    //Missions sprites
    public Sprite missionSprite0;
    /// <summary>
    /// Goal icons: missionSpriteN is shown on a panel for goal slot N.
    /// </summary>
    public Sprite missionSprite1;
    public Sprite missionSprite2;
    public Sprite missionSprite3;
    public Sprite missionSprite4;
    public Sprite missionSprite5;
    public Sprite missionSprite6;
    public Sprite missionSprite7;
    public Sprite missionSprite8;
    public Sprite missionSprite9;
    public Sprite missionSprite10;


    //Gameplay texts
    public static GameObject scoreMissionText;
    /// <summary>
    /// Panel text objects that SetMission binds to the points, jumps, slides and coin goals;
    /// scoreMissionText drives the points countdown in LateUpdate.
    /// </summary>
    public static GameObject jumpsMissionText;
    public static GameObject slidesMissionText;
    public static GameObject collectablesMissionText;

    /// <summary>
    /// Set to this instance in Awake; the static methods reach scene objects and start coroutines
    /// only through it.
    /// </summary>
    public static LevelManager levelManager;
    public static bool gameStarted = false;
    public static bool gamePaused = false;
    /// <summary>
    /// pointsFinishCheck and distanceFinishCheck latch the points and distance goals so each
    /// completes once per session; Awake clears both.
    /// </summary>
    public static bool pointsFinishCheck = false;
    public static bool distanceFinishCheck = false;

    //Menu things
    public GameObject powerUpIndicator1;
    /// <summary>
    /// Power-up indicators, all hidden in Start.
    /// </summary>
    public GameObject powerUpIndicator2;
    public GameObject powerUpIndicator3;
    public GameObject powerUpIndicator4;

    /// <summary>
    /// Three mission panels with text and image children; SetMission fills them in goal-slot order
    /// and destroys those left unused.
    /// </summary>
    public GameObject missionPanel1;
    public GameObject missionPanel2;
    public GameObject missionPanel3;
    public GameObject missionPanelText1;
    public GameObject missionPanelText2;
    public GameObject missionPanelText3;
    public GameObject missionPanelImage1;
    public GameObject missionPanelImage2;
    public GameObject missionPanelImage3;

    public MenuManager menuManager;
    /// <summary>
    /// Panels that GameOver and ShowLevelFinishedMenu pass to menuManager.ShowMenu.
    /// </summary>
    public GameObject gameOverPanel;
    public GameObject levelFinishedPanel;

    /// <summary>
    /// Audio preferences, only read here: they gate sound effects and the main theme volume change
    /// on finish.
    /// </summary>
    public static bool sound;
    public static bool music;

    public static float timescale;

    public GameObject smokeSpriteObject;
    public GameObject coinCollectedSprite;
    public static GameObject deathObstacle;

    public GameObject mainCamera;
    public GameObject shieldPuffParticle;


    public GameObject ronModel;

    //Chaser character selection
    public static int chaserType = 0;

    //Special missions check
    public static bool coinMissionCompleted = false;


    //Power-Ups upgrades
    public static int[] upgrades = new int[4];
   

    //Tutorial variables
    public static bool tutorialOpened = false;
    /// <summary>
    /// Hint objects kept but hidden on missions 0 and 40, destroyed on every other mission.
    /// </summary>
    public GameObject tutorialHand;
    public GameObject tutorialSwipeTrail;
    public GameObject tutorialOutfit;
    public GameObject tutorialPowerUps;
    public GameObject tutorialSewageSmell;

    public Animator gamePanelAnimator;

    //Chaser variables
    public Text tutorialText;
    public Text tutorialTextShade;
    /// <summary>
    /// Chaser candidates; Awake destroys two of the three according to chaserType.
    /// </summary>
    public GameObject chaserMan;
    public GameObject chaserGirl;
    public GameObject chaserGirl2;
    public GameObject tapToStartImage;
    /// <summary>
    /// Works with shieldPopTime, the Time.time value at which the flag was raised; Update compares
    /// the two each frame.
    /// </summary>
    public static bool shieldPoped = false;
    public static float shieldPopTime = 0f;

    //Level text
    public GameObject currentLevelTextShade;
    /// <summary>
    /// The label and its shade always receive the same text in Awake.
    /// </summary>
    public GameObject currentLevelText;

    //Coins variables
    public static List<GameObject> coinsPool;
    /// <summary>
    /// Prefab copied 50 times into the static coinsPool in Awake.
    /// </summary>
    public GameObject coinObject;

    //Endless mode
    public static bool endless = false;

    //Fireworks
    public GameObject fireworks;


    /// <summary>
    /// Opens canStartRun after 4.2 seconds of scaled time, unless lastLevel is exactly 2, in which
    /// case it opens at once. Combined with Awake: below 2 the run stays closed for 4.2 s, at
    /// exactly 2 it is open from the start, and above 2 Awake has already opened it and the flag is
    /// set again after the wait.
    /// </summary>
    IEnumerator EnableStart()
    {
        if (RunnerGameManager.lastLevel != 2)
        {
            yield return new WaitForSeconds(4.2f);
            canStartRun = true;

        }
        else
        {
            canStartRun = true;
        }
    }

    /// <summary>
    /// Builds the session before any Start runs: it resets statics, lays out road and sequences,
    /// places tutorial prefabs, zeroes counters, sets power-up times, mission panels, chaser, hint
    /// objects and the coin pool, and writes the level label. Static fields keep their values
    /// across scene reloads, so every reset here must happen before code that reads them.
    /// </summary>
    void Awake()
    {
        // Forces a full garbage collection before the new instances below are created.
        System.GC.Collect();
        roadPartsNumber = 0;
        gameSpeed = 0.8f;
        gameStarted = false;
        gamePaused = false;
        pointsFinishCheck = false;
        distanceFinishCheck = false;
        coinMissionCompleted = false;

        // Below level 2 the run stays closed until EnableStart opens it; at 2 and above it may
        // begin immediately.
        if (RunnerGameManager.lastLevel < 2)
        {
            canStartRun = false;
        }
        else
        {
            canStartRun = true;
        }

        timescale = 1f;

        //Create road dynamically
        //Different road types per environments

        //Add sequences
        sequencesList = new List<GameObject>();
        // Tiers are cumulative: missions 0 to 19 use tier 1, 20 to 39 tiers 1 and 2, 40 to 59
        // tiers 1 to 3, and 60 to 99 all four. Mission 99, the endless value, falls in the last
        // band. A missionSelected outside 0 to 99 adds nothing and leaves the list empty.
        if (RunnerGameManager.missionSelected >= 0 && RunnerGameManager.missionSelected < 20)
        {
            sequencesList.AddRange(sequencesArray_1);
        }
        else if (RunnerGameManager.missionSelected >= 20 && RunnerGameManager.missionSelected < 40)
        {
            sequencesList.AddRange(sequencesArray_1);
            sequencesList.AddRange(sequencesArray_2);
        }
        else if (RunnerGameManager.missionSelected >= 40 && RunnerGameManager.missionSelected < 60)
        {
            sequencesList.AddRange(sequencesArray_1);
            sequencesList.AddRange(sequencesArray_2);
            sequencesList.AddRange(sequencesArray_3);
        }
        else if (RunnerGameManager.missionSelected >= 60 && RunnerGameManager.missionSelected < 100)
        {
            sequencesList.AddRange(sequencesArray_1);
            sequencesList.AddRange(sequencesArray_2);
            sequencesList.AddRange(sequencesArray_3);
            sequencesList.AddRange(sequencesArray_4);
        }




        //Set parameters
        roadStartVector = new Vector3(0f, -6.7f, 0f);
        // Tile and sequence geometry: tiles are 200 long and sequences 400 apart, and the first
        // sequence starts at z = 200, the end of the first tile.
        roadSize = 200f;
        sequencesStartVector = new Vector3(0f, -6.7f, 200f);
        sequenceSize = 400f;
        startPosition = 14f;

        scoreText.text = "0";
        collectablesCount.text = "0";
		levelManager = this;

        //Choose the environment randomly
        currentRoadEnvironment = UnityEngine.Random.Range(0, 9);
        // Random.Range with int bounds excludes the upper bound, so the environment is one of 0 to
        // 8, one per case. The nine cases are identical except for the road array they assign.
        switch (currentRoadEnvironment)
        {
            case 0:
                //forest
                roadSequences = forestRoadArray;
                // Lays five tiles. The first step is 199.8 and later steps are 200, so tiles land
                // at z = 0, 199.8, 399.8, 599.8 and 799.8. Only iterations 0 to 2 add a sequence,
                // which puts three sequences at z = 200, 600 and 1000 and leaves
                // sequencesStartVector at 1400.
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    // The tile is instantiated at the origin with the prefab's own rotation, then
                    // moved to the current slot and parented under roadPool.
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        // Only the first step is shortened by 0.2, which shifts every later tile
                        // 0.2 back toward the first one.
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        // Each sequence is an independent random pick from the pooled tiers, so
                        // the same prefab can appear more than once.
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        // Parenting under obstaclesPool is what lets LevelFinished find these
                        // sequences' cars.
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

            case 1:
                //suburb
                roadSequences = suburbRoadArray;
                // Same layout as the forest case; only the tile array differs, and the same holds
                // for the remaining cases.
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

            case 2:
                //town
                roadSequences = townRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 3:
                //town center
                roadSequences = townCenterRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 4:
                //village clifs
                roadSequences = villageClifsRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 5:
                //village entrance
                roadSequences = villageEntranceRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 6:
                //village farms
                roadSequences = villageFarmRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 7:
                //desert
                roadSequences = desertRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

			case 8:
                //beach
                roadSequences = beachRoadArray;
                for (int i = 0; i < 5; i++)
                {
                    int roadItem = UnityEngine.Random.Range(0, roadSequences.Length);
                    GameObject newRoadInstance = (GameObject)GameObject.Instantiate(roadSequences[roadItem], Vector3.zero, roadSequences[roadItem].transform.rotation);
                    newRoadInstance.transform.position = roadStartVector;
                    newRoadInstance.transform.parent = roadPool.transform;
                    if (i != 0)
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize);
                    }
                    else
                    {
                        roadStartVector += new Vector3(0f, 0f, roadSize - 0.2f);
                    }

                    //Add sequence if not tutorial or intro level
                    if (i < 3 && RunnerGameManager.missionSelected != 0 && RunnerGameManager.missionSelected != 40)
                    {
                        int seq = UnityEngine.Random.Range(0, sequencesList.Count);
                        GameObject newSeqInstance = (GameObject)GameObject.Instantiate(sequencesList[seq], sequencesStartVector, sequencesList[seq].transform.rotation);
                        sequencesStartVector += new Vector3(0f, 0f, sequenceSize);
                        newSeqInstance.transform.parent = obstaclesPool.transform;
                    }

                    roadPartsNumber++;
                }
                break;

        }

        // Missions 0 and 40 received no random sequences, so sequencesStartVector is still at z =
        // 200 and the single tutorial prefab is placed there, unparented.
        if (RunnerGameManager.missionSelected == 0)
        {
            //Create tutorial sequence
            GameObject newSeqInstance = (GameObject)GameObject.Instantiate(tutorial1, sequencesStartVector, tutorial1.transform.rotation);
        }
        else if (RunnerGameManager.missionSelected == 40)
        {
            //Create tutorial sequence
            GameObject newSeqInstance = (GameObject)GameObject.Instantiate(tutorial2, sequencesStartVector, tutorial2.transform.rotation);
        }

        // Counters reset for the new session; points later combines with distance into the
        // displayed score.
        points = 0;
        distance = 0;
        coinsCollected = 0;
        magnetsCollected = 0;
        doubleCoinsCollected = 0;
        shieldsCollected = 0;
        springsCollected = 0;
        jumpsNumber = 0;
        slidesNumber = 0;
        greenSewersNumber = 0;
        speedUpsNumber = 0;

        //Set Power-Ups durations by upgrade level (6s base, +3s per level, up to level 5)
        upgrades[0] = RunnerGameManager.upgradesConfiguration[2];
        // Upgrade slots are remapped from the configuration: upgrades[0] takes index 2 and sets
        // magnetTime, upgrades[1] takes index 3 for doubleCoinsTime, upgrades[2] takes index 0 for
        // springsTime, and upgrades[3] takes index 1 for shieldTime.
        upgrades[1] = RunnerGameManager.upgradesConfiguration[3];
        upgrades[2] = RunnerGameManager.upgradesConfiguration[0];
        upgrades[3] = RunnerGameManager.upgradesConfiguration[1];

        // A level outside 0 to 5 leaves the player's existing duration unchanged. Level 2 gives 6
        // + 2 × 3 = 12 seconds, and level 5 gives 21.
        if (upgrades[0] >= 0 && upgrades[0] <= 5)
        {
            player.GetComponent<PlayerControlls>().magnetTime = 6f + upgrades[0] * 3f;
        }
        if (upgrades[1] >= 0 && upgrades[1] <= 5)
        {
            player.GetComponent<PlayerControlls>().doubleCoinsTime = 6f + upgrades[1] * 3f;
        }
        if (upgrades[2] >= 0 && upgrades[2] <= 5)
        {
            player.GetComponent<PlayerControlls>().springsTime = 6f + upgrades[2] * 3f;
        }
        if (upgrades[3] >= 0 && upgrades[3] <= 5)
        {
            player.GetComponent<PlayerControlls>().shieldTime = 6f + upgrades[3] * 3f;
        }

        
        // Only mission 99 is endless.
        if (RunnerGameManager.missionSelected != 99)
        {
            endless = false;
        }
        else
        {
            endless = true;
        }

        //Set mission
        if (!endless)
        {
            // Endless runs skip SetMission, so mission and the goal copies keep whatever the
            // static fields already held, and all three panels are destroyed instead.
            SetMission();
        }
        else
        {
            Destroy(missionPanel1);
            Destroy(missionPanel2);
            Destroy(missionPanel3);
        }

        //Set one random chaser
        chaserType = UnityEngine.Random.Range(0, 3);
        // chaserType chooses the chaser to keep: 0 keeps chaserGirl, 1 keeps chaserMan, and 2
        // keeps chaserGirl2. LevelFinished uses the same mapping to address the chaser that
        // remains.
        if (chaserType == 0)
        {
            Destroy(chaserMan);
            Destroy(chaserGirl2);
        }
        else if (chaserType == 1)
        {
            Destroy(chaserGirl);
            Destroy(chaserGirl2);
        }
        else
        {
            Destroy(chaserMan);
            Destroy(chaserGirl);
        }

        //Set Tutorial objects
        if (RunnerGameManager.missionSelected == 0 || RunnerGameManager.missionSelected == 40)
        {
            // Missions 0 and 40 keep the hint objects but start them inactive; on all other
            // missions they are destroyed.
            tutorialHand.SetActive(false);
            tutorialSwipeTrail.SetActive(false);
            tutorialOutfit.SetActive(false);
            tutorialPowerUps.SetActive(false);
            tutorialSewageSmell.SetActive(false);
        }
        else
        {
            Destroy(tutorialHand);
            Destroy(tutorialSwipeTrail);
            Destroy(tutorialOutfit);
            Destroy(tutorialPowerUps);
            Destroy(tutorialSewageSmell);
        }


        //Create coins pool
        coinsPool = new List<GameObject>();
        // Fifty coin instances are created inactive and held in the static coinsPool, so they can
        // be activated later without new instantiation.
        for (int i = 0; i < 50; i++)
        {
            GameObject coinInst = (GameObject) GameObject.Instantiate(coinObject);
            coinInst.SetActive(false);
            coinsPool.Add(coinInst);
        }


        //Set level text
        if (RunnerGameManager.missionSelected == 0)
        {
            // The label reads Tutorial for 0 and Endless for 99; any other value shows Level
            // followed by the number, so mission 40 reads Level 40.
            currentLevelText.GetComponent<Text>().text = "Tutorial";
            currentLevelTextShade.GetComponent<Text>().text = "Tutorial";

        }
        else if (RunnerGameManager.missionSelected == 99)
        {
            currentLevelText.GetComponent<Text>().text = "Endless";
            currentLevelTextShade.GetComponent<Text>().text = "Endless";
        }
        else
        {
            currentLevelText.GetComponent<Text>().text = "Level " + RunnerGameManager.missionSelected;
            currentLevelTextShade.GetComponent<Text>().text = "Level " + RunnerGameManager.missionSelected;
        }
    }

    /// <summary>
    /// Runs after every Awake in the scene, so the mission panels and distanceText are already
    /// bound. It starts the start-gate coroutine, hides the four power-up indicators and, before
    /// play begins, writes the full distance goal into its panel.
    /// </summary>
    void Start()
    {
        StartCoroutine(EnableStart());
        powerUpIndicator1.SetActive(false);
        powerUpIndicator2.SetActive(false);
        powerUpIndicator3.SetActive(false);
        powerUpIndicator4.SetActive(false);

        // distanceText is non-null only when the mission has a positive distance goal. The other
        // three conditions keep this from overwriting a countdown that is already under way or
        // finished.
        if (distanceText != null && !gameStarted && !distanceFinishCheck && !player.GetComponent<PlayerControlls>().dead)
        {
            distanceText.GetComponent<Text>().text = distanceMission.ToString();
        }
    }



    //Read mission from definitions
    void SetMission()
    {
        // Parses the definition line for missionSelected into the eleven goal slots and copies
        // them into the named goal fields. It then fills up to three panels in slot order, giving
        // each positive goal its number and icon, and destroys the panels that stay empty.
        for (int i = 0; i < 11; i++)
        {
            mission[i] = 0;
        }

        // The line must hold at least eleven comma-separated integers. Int32.Parse throws
        // FormatException on any field that is not an integer, and a line with fewer than eleven
        // fields makes values[i] throw IndexOutOfRangeException. Any fields after the eleventh are
        // ignored.
        string line = RunnerGameManager.missionsDefinitions[RunnerGameManager.missionSelected];

        string[] values = line.Split(',');

        mission[0] = Int32.Parse(values[0]);
        mission[1] = Int32.Parse(values[1]);
        mission[2] = Int32.Parse(values[2]);
        mission[3] = Int32.Parse(values[3]);
        mission[4] = Int32.Parse(values[4]);
        mission[5] = Int32.Parse(values[5]);
        mission[6] = Int32.Parse(values[6]);
        mission[7] = Int32.Parse(values[7]);
        mission[8] = Int32.Parse(values[8]);
        mission[9] = Int32.Parse(values[9]);
        mission[10] = Int32.Parse(values[10]);
        

       
        //Check counters which are active
        pointsMission = mission[0];
        distanceMission = mission[1];
        coinsCollectedMission = mission[2];
        magnetsCollectedMission = mission[3];
        doubleCoinsCollectedMission = mission[4];
        shieldsCollectedMission = mission[5];
        springsCollectedMission = mission[6];
        jumpsNumberMission = mission[7];
        slidesNumberMission = mission[8];
        greenSewersNumberMission = mission[9];
        speedUpsNumberMission = mission[10];



        //Insert appropriate missions
        int panel = 1;
        // panel is the next free panel number; each positive goal takes it and increments it. With
        // the example line, distance takes panel 1, coins take panel 2, and panel ends at 3. A
        // fourth positive goal still increments panel but matches no branch, so it gets no panel,
        // yet CheckIfMissionIsPassed still requires it.
        for (int i = 0; i < 11; i++ )
        {
            // Slots holding 0 or a negative value are skipped and get no panel.
            if (mission[i] > 0)
            {
                switch (i)
                {
                    case 0:
                        // Each case renames the panel's text object to a goal tag and writes the
                        // goal number and icon. Only the points, distance, coins, jumps and slides
                        // cases also store the text object in a field for later updates.
                        if (panel == 1)
                        {
                            missionPanelText1.name = "PointsMission";
                            missionPanelText1.GetComponent<Text>().text = pointsMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite0;
                            scoreMissionText = missionPanelText1.gameObject;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "PointsMission";
                            missionPanelText2.GetComponent<Text>().text = pointsMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite0;
                            scoreMissionText = missionPanelText2.gameObject;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "PointsMission";
                            missionPanelText3.GetComponent<Text>().text = pointsMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite0;
                            scoreMissionText = missionPanelText3.gameObject;
                        }
                        panel++;
                        break;
                    // Binding distanceText here turns on the distance countdown in LateUpdate and
                    // the refresh in Start.
                    case 1:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "Distance";
                            missionPanelText1.GetComponent<Text>().text = distanceMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite1;
                            distanceText = missionPanelText1.gameObject;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "Distance";
                            missionPanelText2.GetComponent<Text>().text = distanceMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite1;
                            distanceText = missionPanelText2.gameObject;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "Distance";
                            missionPanelText3.GetComponent<Text>().text = distanceMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite1;
                            distanceText = missionPanelText3.gameObject;
                        }
                        panel++;
                        break;
                    case 2:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "CollectablesCountMission";
                            missionPanelText1.GetComponent<Text>().text = coinsCollectedMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite2;
                            collectablesMissionText = missionPanelText1.gameObject;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "CollectablesCountMission";
                            missionPanelText2.GetComponent<Text>().text = coinsCollectedMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite2;
                            collectablesMissionText = missionPanelText2.gameObject;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "CollectablesCountMission";
                            missionPanelText3.GetComponent<Text>().text = coinsCollectedMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite2;
                            collectablesMissionText = missionPanelText3.gameObject;
                        }
                        panel++;
                        break;
                    // Magnets, double coins, shields and springs, and sewers and speed ups below,
                    // get a panel but no stored text reference, so this class never changes their
                    // numbers after setup.
                    case 3:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "MagnetsCollected";
                            missionPanelText1.GetComponent<Text>().text = magnetsCollectedMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite3;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "MagnetsCollected";
                            missionPanelText2.GetComponent<Text>().text = magnetsCollectedMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite3;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "MagnetsCollected";
                            missionPanelText3.GetComponent<Text>().text = magnetsCollectedMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite3;
                        }
                        panel++;
                        break;
                    case 4:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "DoubleCoinsCollected";
                            missionPanelText1.GetComponent<Text>().text = doubleCoinsCollectedMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite4;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "DoubleCoinsCollected";
                            missionPanelText2.GetComponent<Text>().text = doubleCoinsCollectedMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite4;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "DoubleCoinsCollected";
                            missionPanelText3.GetComponent<Text>().text = doubleCoinsCollectedMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite4;
                        }
                        panel++;
                        break;
                    case 5:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "ShieldsCollected";
                            missionPanelText1.GetComponent<Text>().text = shieldsCollectedMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite5;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "ShieldsCollected";
                            missionPanelText2.GetComponent<Text>().text = shieldsCollectedMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite5;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "ShieldsCollected";
                            missionPanelText3.GetComponent<Text>().text = shieldsCollectedMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite5;
                        }
                        panel++;
                        break;
                    case 6:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "SpringsCollected";
                            missionPanelText1.GetComponent<Text>().text = springsCollectedMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite6;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "SpringsCollected";
                            missionPanelText2.GetComponent<Text>().text = springsCollectedMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite6;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "SpringsCollected";
                            missionPanelText3.GetComponent<Text>().text = springsCollectedMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite6;
                        }
                        panel++;
                        break;
                    case 7:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "JumpsMission";
                            missionPanelText1.GetComponent<Text>().text = jumpsNumberMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite7;
                            jumpsMissionText = missionPanelText1.gameObject;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "JumpsMission";
                            missionPanelText2.GetComponent<Text>().text = jumpsNumberMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite7;
                            jumpsMissionText = missionPanelText2.gameObject;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "JumpsMission";
                            missionPanelText3.GetComponent<Text>().text = jumpsNumberMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite7;
                            jumpsMissionText = missionPanelText3.gameObject;
                        }
                        panel++;
                        break;
                    case 8:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "SlidesMission";
                            missionPanelText1.GetComponent<Text>().text = slidesNumberMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite8;
                            slidesMissionText = missionPanelText1.gameObject;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "SlidesMission";
                            missionPanelText2.GetComponent<Text>().text = slidesNumberMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite8;
                            slidesMissionText = missionPanelText2.gameObject;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "SlidesMission";
                            missionPanelText3.GetComponent<Text>().text = slidesNumberMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite8;
                            slidesMissionText = missionPanelText3.gameObject;
                        }
                        panel++;
                        break;
                    case 9:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "SewersCollected";
                            missionPanelText1.GetComponent<Text>().text = greenSewersNumberMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite9;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "SewersCollected";
                            missionPanelText2.GetComponent<Text>().text = greenSewersNumberMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite9;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "SewersCollected";
                            missionPanelText3.GetComponent<Text>().text = greenSewersNumberMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite9;
                        }
                        panel++;
                        break;
                    case 10:
                        if (panel == 1)
                        {
                            missionPanelText1.name = "SpeedUpsCollected";
                            missionPanelText1.GetComponent<Text>().text = speedUpsNumberMission.ToString();
                            missionPanelImage1.GetComponent<Image>().sprite = missionSprite10;
                        }
                        else if (panel == 2)
                        {
                            missionPanelText2.name = "SpeedUpsCollected";
                            missionPanelText2.GetComponent<Text>().text = speedUpsNumberMission.ToString();
                            missionPanelImage2.GetComponent<Image>().sprite = missionSprite10;
                        }
                        else if (panel == 3)
                        {
                            missionPanelText3.name = "SpeedUpsCollected";
                            missionPanelText3.GetComponent<Text>().text = speedUpsNumberMission.ToString();
                            missionPanelImage3.GetComponent<Image>().sprite = missionSprite10;
                        }
                        panel++;
                        break;
                    default:
                        break;
                }
            }
        }

        //Destroy redundant missions
        if (panel == 2)
        {
            // Every filled panel's text was renamed above, so a text still named MissionPanelTextN
            // marks an unused panel. panel == 2 means one goal was placed: panel 3 is destroyed,
            // and panel 2 too if its text is untouched. panel == 3 means two goals were placed.
            // When panel is still 1 (no positive goal) or is 4 or more, nothing is destroyed.
            if (missionPanelText2.name == "MissionPanelText2")
            {
                Destroy(missionPanel2);
            }
            Destroy(missionPanel3);
        }
        else if (panel == 3 && missionPanelText3.name == "MissionPanelText3")
        {
            // Two goals were placed, so only panel 3 can be empty.
            Destroy(missionPanel3);
        }


    }


    /// <summary>
    /// Returns true only when every counter meets or exceeds its slot in mission, and it stops at
    /// the first that does not. A slot of 0 passes for any counter of 0 or more. The points slot is
    /// compared with the displayed score, distance × 2 + points: distance 120 and points 50 give
    /// 290, which fails a goal of 300 and passes a goal of 290.
    /// </summary>
    public static bool CheckIfMissionIsPassed()
    {
        if (distance * 2 + points < mission[0])
        {
            return false;
        }

        if (distance < mission[1])
        {
            return false;
        }

        if (coinsCollected < mission[2])
        {
            return false;
        }

        if (magnetsCollected < mission[3])
        {
            return false;
        }

        if (doubleCoinsCollected < mission[4])
        {
            return false;
        }

        if (shieldsCollected < mission[5])
        {
            return false;
        }

        if (springsCollected < mission[6])
        {
            return false;
        }

        if (jumpsNumber < mission[7])
        {
            return false;
        }

        if (slidesNumber < mission[8])
        {
            return false;
        }

        if (greenSewersNumber < mission[9])
        {
            return false;
        }

        if (speedUpsNumber < mission[10])
        {
            return false;
        }

        return true;
    }


    //Called when successfuly finished level
    public static void LevelFinished()
    {
        // Runs at most once per session, because gameStarted is cleared first and later calls from
        // the points or distance checks find it false. It halves the time scale, stops the
        // obstacles, hides the smoke, starts the fireworks, sends the chaser away and quiets the
        // audio. It then hands off to ShowLevelFinishedMenu through the instance, since a static
        // method has no MonoBehaviour of its own to start a coroutine on.
        if(gameStarted)
        {
            gameStarted = false;
            // The half time scale also doubles the real length of the 0.2 s wait in
            // ShowLevelFinishedMenu to 0.4 s, because WaitForSeconds counts scaled time.
            Time.timeScale = 0.5f;

            //Destroy all running cars
            foreach (Transform sequence in levelManager.obstaclesPool.transform)
            {
                // Only direct children of each sequence are examined, so obstacles nested deeper
                // are left as they are. Children tagged Car lose their movement script and
                // rigidbody, and children named StreetWell2 lose their collider.
                foreach (Transform child in sequence)
                {
                    if (child.gameObject.tag == "Car")
                    {
                        child.gameObject.GetComponent<ObstaclesMovementScript>().enabled = false;
                        // Audio is stopped only when sound is on and the source is enabled; with
                        // sound off the source is left untouched.
                        if (sound && child.gameObject.GetComponent<AudioSource>().enabled == true)
                        {
                            child.gameObject.GetComponent<AudioSource>().Stop();
                        }
                        Destroy(child.gameObject.rigidbody);
                    }
                    else if (child.gameObject.name == "StreetWell2")
                    {
                        child.gameObject.collider.enabled = false;
                        if (sound && child.gameObject.GetComponent<AudioSource>().enabled == true)
                        {
                            child.gameObject.GetComponent<AudioSource>().Stop();
                        }
                    }
                }
            }

            // Hides the smoke overlay if it is currently showing.
            if (levelManager.smokeSpriteObject.GetComponent<Image>().enabled)
            {
                levelManager.smokeSpriteObject.GetComponent<Image>().enabled = false;
            }

            levelManager.fireworks.particleSystem.Play();

            //Stop chaser behaviour and move away
            if (chaserType == 0)
            {
                // GoAway is called directly, then pending invokes of GetCloser and GoAway are
                // cancelled so that no queued call runs after this point.
                levelManager.chaserGirl.GetComponent<ChaserControls>().GoAway();
                levelManager.chaserGirl.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
                levelManager.chaserGirl.GetComponent<ChaserControls>().CancelInvoke("GoAway");
            }
            else if (chaserType == 1)
            {
                levelManager.chaserMan.GetComponent<ChaserControls>().GoAway();
                levelManager.chaserMan.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
                levelManager.chaserMan.GetComponent<ChaserControls>().CancelInvoke("GoAway");
            }
            else
            {
                levelManager.chaserGirl2.GetComponent<ChaserControls>().GoAway();
                levelManager.chaserGirl2.GetComponent<ChaserControls>().CancelInvoke("GetCloser");
                levelManager.chaserGirl2.GetComponent<ChaserControls>().CancelInvoke("GoAway");
            }
            
            
            if (SoundManager.runningSound.isPlaying == true)
            {
                SoundManager.runningSound.Stop();

            }

            // When music is on, the main theme keeps playing but at 0.12 volume, and the
            // completion sound plays later in ShowLevelFinishedMenu.
            if (SoundManager.mainTheme.isPlaying == true && music)
            {
                SoundManager.mainTheme.volume = 0.12f;
            }

            //Wait a moment and display LevelFinished menu
            levelManager.StartCoroutine(levelManager.ShowLevelFinishedMenu());
            
        }
    }

    /// <summary>
    /// After the short wait it stops forward motion by zeroing moveSpeed, the z velocity and
    /// gameSpeed. It plays one of two finish animations, swaps PlayerControlls for RotationScript,
    /// shows the finished panel and fills in its session and global numbers.
    /// </summary>
    public IEnumerator ShowLevelFinishedMenu()
    {
        yield return new WaitForSeconds(0.2f);
        // Only the z velocity is cleared; x and y keep their current values.
        levelManager.player.GetComponent<PlayerControlls>().moveSpeed = 0;
        levelManager.player.rigidbody.velocity = new Vector3(levelManager.player.rigidbody.velocity.x, levelManager.player.rigidbody.velocity.y, 0f);
        gameSpeed = 0f;

        // Int bounds exclude 2, so the result is 0 or 1 with equal chance, and each branch both
        // plays and triggers its state.
        int randomFinishAnimation = UnityEngine.Random.Range(0, 2);
        if (randomFinishAnimation == 0)
        {
            levelManager.player.GetComponent<Animator>().Play("FinishedLevel");
            levelManager.player.GetComponent<Animator>().SetTrigger("FinishedLevel");
        }
        else
        {
            levelManager.player.GetComponent<Animator>().Play("FinishedLevel2");
            levelManager.player.GetComponent<Animator>().SetTrigger("FinishedLevel2");
        }
        
        levelManager.player.GetComponent<RotationScript>().enabled = true;
        // PlayerControlls is disabled, so it no longer drives the player while the finish
        // animation runs.
        levelManager.player.GetComponent<PlayerControlls>().enabled = false;
        levelManager.menuManager.ShowMenu(levelManager.levelFinishedPanel);
        if (sound)
        {
            SoundManager.levelCompleted.Play();
        }

        //Points
        if (scoreMissionText != null && distance * 2 + points < pointsMission)
        {
            // When a points goal exists and the score is below it, the panel shows the goal value
            // instead of the actual score.
            GameObject.Find("PointsCollectedLevelCompleted").GetComponent<Text>().text = pointsMission.ToString();
        }
        else
        {
            GameObject.Find("PointsCollectedLevelCompleted").GetComponent<Text>().text = (distance * 2 + points).ToString();
        }
        GameObject.Find("CoinsCollectedLevelCompleted").GetComponent<Text>().text = coinsCollected.ToString();
        
        // The session's coins are added to the global total here; GameOver does not add them.
        RunnerGameManager.coins += coinsCollected;
        // GameObject.Find locates only active objects, so these named texts must be active, under
        // the panel just shown, when this runs.
        GameObject.Find("GlobalPointsNumber").GetComponent<Text>().text = RunnerGameManager.points.ToString();
        GameObject.Find("GlobalCoinsNumber").GetComponent<Text>().text = RunnerGameManager.coins.ToString();
        GameObject.Find("GlobalKissesNumber").GetComponent<Text>().text = RunnerGameManager.continues.ToString();


    }

    /// <summary>
    /// Ends the run without a finish sequence. It disables player control, shows the game-over
    /// panel, writes the session and global totals, and sets the time scale to 0 last. Unlike
    /// LevelFinished it has no guard, so each call repeats every step.
    /// </summary>
    public static void GameOver()
    {
        gameStarted = false;
        SoundManager.runningSound.Stop();
        levelManager.player.GetComponent<PlayerControlls>().enabled = false;
        levelManager.menuManager.ShowMenu(levelManager.gameOverPanel);
        if (sound)
        {
            SoundManager.gameOver.Play();
        }
        if (levelManager.smokeSpriteObject.GetComponent<Image>().enabled)
        {
            levelManager.smokeSpriteObject.GetComponent<Image>().enabled = false;
        }
        GameObject.Find("PointsCollectedGameover").GetComponent<Text>().text = (distance * 2 + points).ToString();
        GameObject.Find("CoinsCollectedGameover").GetComponent<Text>().text = coinsCollected.ToString();
        GameObject.Find("KissesNumberGameover").GetComponent<Text>().text = RunnerGameManager.continues.ToString();
        // The continue button picks its own sprite through ContinueScript.
        GameObject.Find("ContinueButtonGameover").GetComponent<ContinueScript>().SetAppropriateSprite();
        GameObject.Find("GlobalPointsNumber").GetComponent<Text>().text = RunnerGameManager.points.ToString();
        GameObject.Find("GlobalCoinsNumber").GetComponent<Text>().text = RunnerGameManager.coins.ToString();
        GameObject.Find("GlobalKissesNumber").GetComponent<Text>().text = RunnerGameManager.continues.ToString();
        // The freeze comes after the texts are written. From here scaled time stops: Time.time and
        // any WaitForSeconds do not advance until something raises the scale again.
        Time.timeScale = 0f;
    }
	// Update is called once per frame
	void LateUpdate () {
        // LateUpdate runs after every Update in the frame, so it reads the player's final position
        // for that frame. While the player is alive it derives distance and score, updates the
        // score label and counts down the points and distance goals. Each goal completes at most
        // once because of its latch.
        if (!player.GetComponent<PlayerControlls>().dead)
        {

            // Worked example with multiplier 1: z = 100 gives ceil(100 − 14) = 86, then ceil(86 /
            // 17) = ceil(5.06) = 6, so distance is 6 and the score is 12 plus points. Because both
            // steps round up, z = 14.5 already gives distance 1.
            int playerPosition = Mathf.CeilToInt(player.transform.position.z - startPosition) * multiplier;
            distance = Mathf.CeilToInt((playerPosition / 17f));
            //This must be x2 so it must be distance*2
            scoreText.text = (distance * 2 + points).ToString();

            if (scoreMissionText != null && !pointsFinishCheck)
            {
                // Once the score reaches pointsMission, the panel shows 0 and the latch is set
                // before CheckIfMissionIsPassed. The check therefore runs only on the frame the
                // goal is first reached, and if another goal is still open the level does not
                // finish here.
                if (distance * 2 + points >= pointsMission)
                {
                    scoreMissionText.GetComponent<Text>().text = "0";
                    pointsFinishCheck = true;
                    if (CheckIfMissionIsPassed())
                    {
                        LevelFinished();
                    }
                    // The text object is renamed to MissionPanelTextN, with N taken from the first
                    // of 1, 2 or 3 found in the parent panel's name, and the parent's Animation
                    // component is played.
                    if (scoreMissionText.gameObject.transform.parent.gameObject.name.Contains("1"))
                    {
                        scoreMissionText.name = "MissionPanelText1";
                    }
                    else if (scoreMissionText.gameObject.transform.parent.gameObject.name.Contains("2"))
                    {
                        scoreMissionText.name = "MissionPanelText2";
                    }
                    else if (scoreMissionText.gameObject.transform.parent.gameObject.name.Contains("3"))
                    {
                        scoreMissionText.name = "MissionPanelText3";
                    }
                    scoreMissionText.gameObject.transform.parent.gameObject.animation.Play();
                }
                else
                {
                    // Remaining points: a goal of 300 with a score of 290 shows 10.
                    scoreMissionText.GetComponent<Text>().text = (pointsMission - (distance * 2 + points)).ToString();
                }
            }

            if (distanceText != null && !distanceFinishCheck)
            {
                // Remaining distance is shown while it is positive. A goal of 500 with distance
                // 480 shows 20; at 500 or beyond, the goal completes once, following the same
                // steps as the points goal.
                if (distanceMission - distance > 0)
                {
                    distanceText.GetComponent<Text>().text = (distanceMission - distance).ToString();
                }
                else
                {
                    distanceText.GetComponent<Text>().text = "0";
                    distanceFinishCheck = true;
                    if (CheckIfMissionIsPassed())
                    {
                        LevelFinished();
                    }
                    if (distanceText.gameObject.transform.parent.gameObject.name.Contains("1"))
                    {
                        distanceText.name = "MissionPanelText1";
                    }
                    else if (distanceText.gameObject.transform.parent.gameObject.name.Contains("2"))
                    {
                        distanceText.name = "MissionPanelText2";
                    }
                    else if (distanceText.gameObject.transform.parent.gameObject.name.Contains("3"))
                    {
                        distanceText.name = "MissionPanelText3";
                    }
                    distanceText.gameObject.transform.parent.gameObject.animation.Play();
                }
                
            }

        }
        
        
        
	}

    /// <summary>
    /// Only clears the shield pop flag. Time.time is scaled time, so the two-second window
    /// stretches to four real seconds under the 0.5 finish scale and stops entirely while GameOver
    /// holds the scale at 0.
    /// </summary>
    void Update()
    {
        //Reset shield pop flag after 2 seconds
        if (shieldPoped && (shieldPopTime + 2f) < Time.time)
        {
            shieldPoped = false;
        }

    }
}

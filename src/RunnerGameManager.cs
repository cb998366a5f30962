/*
 * Keeps the player's whole progress in static fields shared by every scene, plus one instance that
 * persists across scene loads. The first Awake keeps itself, allocates the arrays, and either
 * writes a default save through SetInitialize or restores one through LoadProgress; later copies
 * are destroyed. SaveProgress and LoadProgress share one dash-separated string, encrypted with
 * XXTea under SecureIO.key and stored in PlayerPrefs "PlayerData". The segment order in both must
 * therefore match, while the tutorial flag is kept separately under "Tutorial". Progress is also
 * saved when the app is paused in scene 1 outside the tutorial, unless backend work is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

public class RunnerGameManager : MonoBehaviour {

	public static int missionUnlocked;
	public static int missionSelected;
	public static int[] shopConfiguration;
	public static int[] modelConfiguration;
	public static int[] upgradesConfiguration;

	public static string facebookId;
	public static string parseId;
	public static int coins;
	public static int points;
    public static int continues;

	public static string fbname;

	public static int playerState; // // 0 - unregistered - 1 - fb - 2 - email - 3 - mobility

	static string secretKey = "secret";

	[System.Obsolete]
	static byte[] key = new byte[]{0,0,0,0,0,0,0,0};
	[System.Obsolete]
	static byte[] iv = new byte[]{0,0,0,0,0,0,0,0};

	public static int appVersion = 1;
    public static bool removeAds = false;
	
	public static bool menuDirection;//true move down on b level slect ,false move up to level select

	public static string[] missionsDefinitions;
	public TextAsset missionsConfigFile;

	public static RunnerGameManager instance;
	/// <summary>
	/// Best score per level, indexed by level number, 100 entries.
	/// </summary>
	public static int[] levelPoints;

	public static string location;

	public static int width, height;

	//set by mainmenu scene controlls to make sure that billboards apears only once
	public static bool billboardVisited;

	public static int lastLevel;

	public static bool showMissionMenu;

	public static int WBGCLoggedIn;
	public static string WBGCUserId;
	public static string WBGCFbId;
	public static string WBGCUserName;

	public static int continuePrice;
	public TextAsset pricesConfig;

	public static IList<string> invitedFriends;
	public static IList<string> instaledFriendsRewareded;

	public static string platform;
	public static bool isTutorial;

	public static bool videoIsReady;

	public BackendManager backendManager;

	public bool paused; 
    public float timeScale; 
    
	void Awake()
	{
		if(instance == null)
		{
            DontDestroyOnLoad(gameObject);
			instance = this;
			platform = "GP";
			lastLevel = 0;
			// These sizes are what the save format expects: 22 shop values, 3 model values, 4
			// upgrades and 100 level scores.
			levelPoints = new int[100];
			shopConfiguration = new int[22];
			modelConfiguration = new int[3];
			upgradesConfiguration = new int[4];
			invitedFriends = new List<string>();
			instaledFriendsRewareded = new List <string>();
			//set deffault items
			
			upgradesConfiguration[0] = 0;
			upgradesConfiguration[1] = 0;
			upgradesConfiguration[2] = 0;
			upgradesConfiguration[3] = 0;

			modelConfiguration[0] = 0;
			modelConfiguration[1] = 6;
			modelConfiguration[2] = 16;

            
			// With no save yet, SetInitialize writes the default save and fills the statics, both
			// friend lists included; the assignments that follow repeat the same defaults.
			if(!PlayerPrefs.HasKey("PlayerData"))
			{
				SetInitialize();
				continues = 3;
				points = 0;
				facebookId = "none";
				parseId = "none";
				coins = 200;
				playerState = 0; // 0 - unregistered - 1 - fb - 2 - email - 3 - mobility
				fbname = "none";
				WBGCFbId = "none";
				WBGCLoggedIn = 0;
				WBGCUserId = "none";
				WBGCUserName = "none";
				location = "none";
				isTutorial = true;
			}
			else
			{
				LoadProgress();
			}
			// Both flags start false on every launch, so the first menu load counts as a fresh
			// arrival.
			menuDirection = false;
			showMissionMenu = false;
		}
		else if(instance != this)
		{
			Destroy(gameObject);
			return;
		}

		// The rest of Awake runs only for the kept instance.
		missionsDefinitions = missionsConfigFile.text.Split('\n');
		
		if(!PlayerPrefs.HasKey("Sound"))
		{
			PlayerPrefs.SetInt("Sound",1);
			PlayerPrefs.SetInt("Music",1);
		}
		billboardVisited = false;

		continuePrice = 0;
		// Lines containing "#" are skipped. The 43rd remaining line (f == 42) supplies
		// continuePrice from the text after its first '-'. The file therefore needs at least 43
		// such lines.
		string[] prices = pricesConfig.text.Split('\n');
		int f = 0;
		int u = 0;
		while ( f < 43)
		{
			if(!prices[u].Contains("#"))
			{
				string[] item = prices[u].Split('-');
				if(f == 42)
				{
					continuePrice = int.Parse(item[1]);
				}
				f++;
			}
			u++;
		}

		videoIsReady = false;
		paused = false;
        timeScale = Time.timeScale;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	/// <summary>
	/// Writes the default save string straight to PlayerPrefs and sets the statics to the same
	/// values. The segments, in order, are: version, unlocked, selected, shop, model, upgrades,
	/// facebookId, parseId, coins, points, state, continues, level scores, location, invited
	/// friends, logged-in flag, user id, rewarded friends and fb name. That makes indexes 0 to 18
	/// as LoadProgress reads them.
	/// </summary>
	public static void SetInitialize()
	{
		string playerData = string.Empty;
		playerData += appVersion.ToString() + "-";
		//unlocked mission
		playerData += "0" + "-";
		//missionSelected
		playerData += "0" + "-";
		//shop configuration
		playerData += "3,0,0,0,0,0," + "3,0,0,0,0,0,0,0,0,0,3,0,0,0,0,0" + "-";
		//model,clothes,shies
		playerData += "0,6,16" + "-";
		//upgarades configuration
		playerData += "0,0,0,0" + "-";
		//facebookId and parseId
		playerData += "none" + "-" + "none" + "-";
		//coins
		playerData += "200" + "-";
		//raw points
		playerData += "0" + "-";
		//player state
		playerData += "0" + "-";
		//continues
		playerData += "3" + "-";
		//100 levels
		string levelData = string.Empty;
		// 99 comma-terminated zeros plus the final one make 100 entries.
		for(int i = 0 ; i < 99 ; i++)
		{
			levelData += "0" + ",";
		}
		levelData += "0" + "-";
		playerData += levelData;
		//location
		playerData += "none" + "-";
		//invited friends
		playerData += "none,none" + "-";
		//WBGC_LoggedIn
		playerData += "0" + "-";
		//WBGC_userId
		playerData += "none" + "-";
		//instaled friends rewared
		playerData += "none,none" + "-";
		//fb name
		playerData += "none";




		string encodedData = XXTea.Encrypt(playerData,SecureIO.key);
		PlayerPrefs.SetString("PlayerData",encodedData);

		missionUnlocked = 0;
		missionSelected = 0;
        continues = 3;
		points = 0;
		facebookId = "none";
		parseId = "none";
		coins = 200;
		playerState = 0; 
		fbname = "none";
		invitedFriends.Clear();
		invitedFriends.Add("none");
		invitedFriends.Add("none");
		instaledFriendsRewareded.Clear();
		instaledFriendsRewareded.Add("none");
		instaledFriendsRewareded.Add("none");
		WBGCFbId = "none";
		WBGCLoggedIn = 0;
		WBGCUserId = "none";
		WBGCUserName = "none";
		location = "none";

		upgradesConfiguration[0] = 0;
		upgradesConfiguration[1] = 0;
		upgradesConfiguration[2] = 0;
		upgradesConfiguration[3] = 0;

		modelConfiguration[0] = 0;
		modelConfiguration[1] = 6;
		modelConfiguration[2] = 16;

		for(int i = 0 ; i < shopConfiguration.Length ; i++ )
		{
			shopConfiguration[i] = 0;
		}
		shopConfiguration[0] = 3;
		shopConfiguration[6] = 3;
		shopConfiguration[16] = 3;

		for(int i = 0 ; i < levelPoints.Length ; i++)
		{
			levelPoints[i] = 0;
		}

		isTutorial = true;
		PlayerPrefs.SetInt("Tutorial",1);

	}
	/// <summary>
	/// Because '-' separates segments and ',' separates list items, any saved string field
	/// containing either character would shift every later segment when loaded.
	/// </summary>
	public static void SaveProgress()
	{
		string playerData = string.Empty;
		
		playerData += appVersion.ToString() + "-";
		//unlocked mission
		playerData += missionUnlocked.ToString() + "-";
		//missionSelected
		playerData += missionSelected.ToString() + "-";
		//shop configuration
		string shopString = string.Empty;
		for(int i = 0 ; i < shopConfiguration.Length - 1 ; i ++)
		{
			shopString += shopConfiguration[i].ToString() + ",";
		}
		shopString += shopConfiguration[shopConfiguration.Length - 1].ToString();
		playerData += shopString + "-";
		//model,clothes,shies
		playerData += modelConfiguration[0].ToString() + ",";
		playerData += modelConfiguration[1].ToString() + ",";
		playerData += modelConfiguration[2].ToString() + "-";
		//upgarades configuration
		playerData += upgradesConfiguration[0].ToString() + ",";
		playerData += upgradesConfiguration[1].ToString() + ",";
		playerData += upgradesConfiguration[2].ToString() + ",";
		playerData += upgradesConfiguration[3].ToString() + "-";
		//facebookId and parseId
		playerData += facebookId + "-";
		playerData += parseId + "-";
		//coins
		playerData += coins.ToString() + "-";
		//raw points
		playerData += points.ToString() + "-";
		//player state
		playerData += playerState.ToString() + "-";
        //continues
        playerData += continues.ToString() + "-";
        //100 levels
        string levelData = string.Empty;
		for(int i = 0 ; i < 99 ; i ++)
		{
			levelData += levelPoints[i].ToString() + ",";
		}
		levelData += levelPoints[99].ToString() + "-";
		playerData += levelData;
		//location
		playerData += location + "-";
		//invited friends
		string invitedFriendsString = string.Empty;
		// Every item but the last is comma-terminated, so the list must hold at least one entry.
		for(int i = 0 ; i < invitedFriends.Count - 1 ; i ++)
		{
			invitedFriendsString += invitedFriends[i].ToString() + ",";
		}
		invitedFriendsString += invitedFriends[invitedFriends.Count-1].ToString() + "-";
		playerData += invitedFriendsString;
		//WBGC_LoggedIn
		playerData += WBGCLoggedIn.ToString() + "-";
		//WBGC_userId
		playerData += WBGCUserId.ToString() + "-";
		//instaled friends rewared
		string instaledFriendsString = string.Empty;
		for(int i = 0 ; i < instaledFriendsRewareded.Count - 1 ; i ++)
		{
			instaledFriendsString += instaledFriendsRewareded[i].ToString() + ",";
		}
		instaledFriendsString += instaledFriendsRewareded[instaledFriendsRewareded.Count-1].ToString() + "-";
		playerData += instaledFriendsString;
		//fbName
		playerData += fbname ;




		string encodedData = XXTea.Encrypt(playerData,SecureIO.key);
		string decode = XXTea.Decrypt(encodedData,SecureIO.key);
		string encodedData1 = XXTea.Encrypt(playerData,SecureIO.key);
		PlayerPrefs.SetString("PlayerData",encodedData1);
		if(isTutorial)
			PlayerPrefs.SetInt("Tutorial",1);
		else
			PlayerPrefs.SetInt("Tutorial",0);
        // Flushes PlayerPrefs to disk; SetInitialize does not call this.
        PlayerPrefs.Save();
	}
	
	public static void LoadProgress()
	{
		string encodedData = PlayerPrefs.GetString("PlayerData");
		string playerData = string.Empty;
		playerData = XXTea.Decrypt(encodedData,SecureIO.key);

		string[] data = playerData.Split('-');
		string appVersion = data[0];
		missionUnlocked = int.Parse(data[1]);
		missionSelected = int.Parse(data[2]);
		//shop
		string[] shopData = data[3].Split(',');
		// Follows the saved count, so more than 22 shop values would overrun shopConfiguration.
		for(int i = 0 ; i < shopData.Length ; i ++)
		{
			shopConfiguration[i] = int.Parse(shopData[i]);
		}
		//model
		string[] modelData = data[4].Split(',');
		modelConfiguration[0] = int.Parse(modelData[0]);
		modelConfiguration[1] = int.Parse(modelData[1]);
		modelConfiguration[2] = int.Parse(modelData[2]);
		//upgrades
		string[] upgradesData = data[5].Split(',');
		upgradesConfiguration[0] = int.Parse(upgradesData[0]);
		upgradesConfiguration[1] = int.Parse(upgradesData[1]);
		upgradesConfiguration[2] = int.Parse(upgradesData[2]);
		upgradesConfiguration[3] = int.Parse(upgradesData[3]);

		facebookId = data[6];
		parseId = data[7];
		coins = int.Parse(data[8]);
		points = int.Parse(data[9]);
		playerState = int.Parse(data[10]);
        //continues
        continues = int.Parse(data[11]);
        //levelPoints
        string[] levelData = data[12].Split(',');
		// Always reads exactly 100 scores, so the saved segment needs at least 100 items.
		for(int i = 0 ; i < 100 ; i++ )
		{
			levelPoints[i] = int.Parse(levelData[i]);
		}
		location = data[13];
		//invited friends
		string[] invitedFriendsData = data[14].Split(',');
		invitedFriends.Clear();
		for(int i = 0 ; i < invitedFriendsData.Length ; i++)
		{
			invitedFriends.Add(invitedFriendsData[i]);
		}
		//WBGC_LoggedIn
		WBGCLoggedIn = int.Parse(data[15]);

		WBGCUserId = data[16];

		instaledFriendsRewareded.Clear();
		string[] instaledFriendsRewaredData = data[17].Split(',');
		for(int i = 0 ; i < instaledFriendsRewaredData.Length ; i++)
		{
			instaledFriendsRewareded.Add(instaledFriendsRewaredData[i]);
		}
		fbname = string.Join("-", data, 18, data.Length - 18);
		// These two are not stored in the save; they are rebuilt from facebookId and fbname.
		WBGCFbId = facebookId;
		WBGCUserName = fbname;

		if(PlayerPrefs.GetInt("Tutorial") == 1)
			isTutorial = true;
		else
			isTutorial = false;
	}
	
	/// <summary>
	/// Clears only unlocked level, selection, total points and level scores; coins and the shop
	/// remain, and nothing is saved here.
	/// </summary>
	public static void ResetProgress()
	{
		missionUnlocked = 0;
		missionSelected = 0;
		points = 0;
		
		for(int i = 0 ; i < 100 ; i++)
		{
			levelPoints[i] = 0;
		}
		
		
	}
	
	/// <summary>
	/// Adds only an improvement. With levelPoints[3] = 120 and newPoints 150, the level becomes 150
	/// and points rises by 30; newPoints 100 changes nothing.
	/// </summary>
	public static void SetLevelPoints(int level , int newPoints)
	{
		int newPointsAfterCheck = newPoints - levelPoints[level];
		if(newPointsAfterCheck > 0)
		{
			levelPoints[level] += newPointsAfterCheck;
			points += newPointsAfterCheck;
		}
	}
	/// <summary>
	/// Waits until BackendManager.doingWork is false and then ends without further action.
	/// </summary>
	IEnumerator StartProcedure()
	{
		while(BackendManager.doingWork)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	void OnApplicationPause(bool status)
    {
    	// status is true when the app goes into the background; scene index 1 is the only scene
    	// where this saves.
    	if(!isTutorial && Application.loadedLevel == 1 )
    	{
			if(status)
			{
				if(!BackendManager.doingWork)
				{
                    Debug.Log("On app pause exec");
                    SaveProgress();
				
				}
			}
		}
    }

	  private void ForceFPS()
	  {
	  }
	}

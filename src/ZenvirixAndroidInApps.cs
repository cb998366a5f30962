/*
 * Handles the game's in-app purchases on Android. Status strings arrive split by '#' and '!', and
 * purchase requests go out through the current Unity activity. OnInAppLoad can enable buying, and
 * PriceForAllInApps stores price strings and can restore the ad-free state. BuyInApp forwards a
 * product ID to the activity only once canBuyInApp is set; otherwise it shows the error popup.
 * InAppBought then credits coins or ad removal by product ID, saves progress and refreshes the
 * main menu. Awake fixes the object's name and keeps it across scene loads, and Instance falls
 * back to a scene search.
 */
using System;
using UnityEngine;

public class ZenvirixAndroidInApps : MonoBehaviour {

	/// <summary>
	/// Set in Awake. If Awake has not run yet, the Instance getter searches the scene instead.
	/// </summary>
	private static ZenvirixAndroidInApps instance;
	
	/// <summary>
	/// Static and false until OnInAppLoad receives status "1". Nothing in this class sets it back
	/// to false.
	/// </summary>
	public static bool canBuyInApp;
	
	
	/// <summary>
	/// Compared with the ID field of incoming messages. An ID that matches none of these is ignored
	/// by both switches.
	/// </summary>
	public const string PACK1 = "coin_pack1";
	public const string PACK2 = "coin_pack2";
	public const string PACK3 = "coin_pack3";
	public const string REMOVE_ADS = "removeads";
	
	
	//*** Prices ***//
	public static string pack1Price = "$ 0.99";
	public static string pack2Price = "$ 3.99";
	public static string pack3Price = "$ 4.99";
	public static string removeAdsPrice = "$ 0.99";
	
	
	//*** Statuses ***//
	public static int pack1Status = -300000;
	public static int pack2Status = -30000;
	public static int pack3Status = -300000;
	public static int removeAdsStatus = -300000;
	
	//****************** in-app methods *************//
	
	
	void OnInAppLoad(string fullsg)
	{
		// Expects "status#ID". A message without '#' has no result[1], and indexing it throws.
		string[] result = fullsg.Split ('#');
		
		string status = result [0];
		string ID = result [1];
		
		
		// Any status other than "1" leaves canBuyInApp as it was.
		if(status.Equals("1"))
		{
			canBuyInApp = true;
		}
		
	}
	
	
	void InAppBought(string message)
	{
		// Expects "ID#type". Type "0" means success; any other type shows the error popup and
		// grants nothing.
		string[] result = message.Split ('#');
		
		string ID = result [0];
		string typeOfMessage = result [1];
		
		// Purchase OK
		if(typeOfMessage == "0")
		{
			switch(ID)
			{
			case PACK1:
				{
					// Example: with 500 coins, buying PACK1 gives 1500. The new total is shown in
					// coinsText and then saved.
					RunnerGameManager.coins += 1000;
					
					var soundManager = GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>();
					soundManager.BuySound();
					
					var mainMenuController = GameObject.Find("UIHolder").GetComponent<MainMenuController>();
					mainMenuController.coinsText.text = RunnerGameManager.coins.ToString();
					
					RunnerGameManager.SaveProgress();
					
					// The remote user record is updated only when playerState is above 0 and
					// FB.IsLoggedIn is true. Otherwise the purchase is saved locally only.
					if(RunnerGameManager.playerState > 0 && FB.IsLoggedIn == true)
					{
						mainMenuController.backendManager.UpdateUser();
					}
				}
				break;
				
			case PACK2:
				{
					// Same steps as PACK1 with 6000 coins; PACK3 below grants 12000.
					RunnerGameManager.coins += 6000;
					GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
					var mainMenuController = GameObject.Find("UIHolder").GetComponent<MainMenuController>();
					mainMenuController.coinsText.text = RunnerGameManager.coins.ToString();
					
					RunnerGameManager.SaveProgress();
					
					if(RunnerGameManager.playerState > 0 && FB.IsLoggedIn == true)
					{
						mainMenuController.backendManager.UpdateUser();
					}
				}
				break;
				
			case PACK3:
				{
					RunnerGameManager.coins += 12000;
					GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
					var mainMenuController = GameObject.Find("UIHolder").GetComponent<MainMenuController>();
					mainMenuController.coinsText.text = RunnerGameManager.coins.ToString();
					
					RunnerGameManager.SaveProgress();
					
					if(RunnerGameManager.playerState > 0 && FB.IsLoggedIn == true)
					{
						mainMenuController.backendManager.UpdateUser();
					}
				}
				break;
				
				
			case REMOVE_ADS:
				{
					// Grants no coins. It sets the flag, hides the remove-ads offer and stores
					// "_buy" as 1 before saving. coinsText is refreshed with an unchanged total.
					RunnerGameManager.removeAds = true;
					GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
					GameObject.Find("UIHolder").GetComponent<MainMenuController>().coinsText.text = RunnerGameManager.coins.ToString();
					
					var mainMenuController = GameObject.Find("UIHolder").GetComponent<MainMenuController>();
					mainMenuController.HideRemoveAds();
					
					PlayerPrefs.SetInt("_buy", 1);
					
					RunnerGameManager.SaveProgress();
				}
				break;
			}
		}
		else
		{
			CantBuyPopUp();
		}
	}
	
	void PriceForAllInApps(string fullmsg)
	{
		// Expects entries "ID#price#status" joined by '!'. Each entry must have all three fields,
		// or indexing temp throws.
		string[] result = fullmsg.Split ('!');
		
		for(int i = 0; i < result.Length; i++)
		{
			string[] temp = result[i].Split('#');
			
			string equalID = temp[0];
			string myInAppPrice = temp[1];
			string myInAppStatus = temp[2];
			
			switch(equalID)
			{
			case PACK1:
				{
					pack1Price = myInAppPrice;	
				}
				break;
				
			case PACK2:
				{
					pack2Price = myInAppPrice;				
				}
				break;
				
			case PACK3:
				{
					pack3Price = myInAppPrice;						
				}
				break;
				
				
			case REMOVE_ADS:
				{
					removeAdsPrice = myInAppPrice;
					
					// The status field is read only for REMOVE_ADS. "true" restores the ad-free
					// state; any other value leaves it as it was, so this never turns ads back on.
					if(myInAppStatus == "true")
					{
						removeAdsStatus = 0;
						PlayerPrefs.SetInt("_buy", 1);
						RunnerGameManager.removeAds = true;
					}
				}
				break;
			}
		}
	}
	
	private void CantBuyPopUp()
	{
		var mainMenuController = GameObject.Find("UIHolder").GetComponent<MainMenuController>();
		mainMenuController.ShowErrorMessage();
	}
	
	public void BuyInApp(string ID)
	{
		if(canBuyInApp == true)
		{
			try
			{	
				// The product ID is passed to the activity's Java method of the same name. The
				// using blocks dispose both Java references.
				using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
					{
						jo.Call ("BuyInApp", ID.ToString());
					}
				}
			}
			catch
			{
				// Exceptions are only logged, so the player gets no error popup in this case.
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
			}	
		}
		else
		{
			CantBuyPopUp();
			
			Debug.Log("Can't buy in-app! " + ID);
		}
	}
	
	
	//******** end of in-app methods ******//
	
	
	 public static ZenvirixAndroidInApps Instance {
	get{
		if(instance == null){
			// A lazy lookup, used only while no Awake has stored an instance.
			instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
		}
		return instance;
	}
	}
	 
	 //*** Functions ***//
	
	
	void Awake() {
		// Each Awake overwrites the stored instance. The fixed name lets messages addressed by
		// object name, such as Unity's native UnitySendMessage, reach this object.
		instance = this;
		transform.name = "ZenvirixAndroidInApps";
		DontDestroyOnLoad(gameObject);
	}
}

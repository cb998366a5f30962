/*
 * Connects Unity to the Android activity for ads, timing and server values. Public methods call
 * Java methods on UnityPlayer.currentActivity, passing IDs as strings. Private string handlers
 * parse the '#'-separated status messages that come back. Results go into bannerReady,
 * interstitialReady and RunnerGameManager.videoIsReady, or trigger scene effects such as the watch
 * reward, re-enabling level-select input, or quitting. Awake renames the object after its type and
 * keeps it across scene loads. SetOptionIDByButton and SetFieldIDByButton must run before
 * GetValueFromServerByButton, which sends the two stored strings.
 */
using System;
using UnityEngine;

public class ZenvirixCMS : MonoBehaviour {
	
	/// <summary>
	/// Null until the matching SetXByButton call. If either is still null,
	/// GetValueFromServerByButton throws inside its try, and the failure is only logged.
	/// </summary>
	private string optionID;
	private string fieldID;
	
	private static ZenvirixCMS instance;
	
	/// <summary>
	/// Static, and set here only by BannerStatus and only to true. "NotReady" leaves it as it was.
	/// </summary>
	public static bool bannerReady;
	/// <summary>
	/// Unlike bannerReady this is per instance. InterstitialStatus sets it true on "Ready" and
	/// false on any other message.
	/// </summary>
	public bool interstitialReady;
	
	public static bool CMSinitialized = false;
	
	
	
	
	
	//*** Functions ***//
	
	public static ZenvirixCMS Instance {
		
		get{
			if(instance == null){
				// A lazy lookup, since Awake here does not store the instance.
				instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
			}
			return instance;
		}
	}
	
	void Awake() {
		
		
		// Renames the object to its own type name. Messages addressed by object name then find it
		// however the scene object was named.
		gameObject.name = this.GetType ().Name;
		DontDestroyOnLoad (gameObject);
		
	}
	
	void Start () {	
	}
	
	//--------------------------------
	void OnCMSReady(string msg)
	
	{
		
		// Only logs. No message changes any state, including CMSinitialized.
		switch(msg)
		{
		case "true":
		{
			Debug.Log ("CMS je inicijalizovan :)");	
		}
		break;
		
		case "false":
		{
			Debug.Log ("Doslo je do greske, CMS jos uvek nije inicijalizovan!");	
		}
		break;
		
		default:
		{
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");	
		}
		break;
		}
		
	}
	
	void ShowMessage(string msg)
	{
		Debug.Log ("showMessage " + msg);
	}
	
	void ReturnedValueFromServer(string msg)
	{
		
		// Expects "value#optionID#fieldID", all three present. Only option "10" with field "83" is
		// recognised, and even that only logs the value.
		string[] result = msg.Split ('#');
		
		string value = result [0];
		string option_ID = result[1];
		string field_ID = result[2];
		
		switch(option_ID)
		{
	
		case "10":
		{
			switch(field_ID)
			{
			case "83":
			{
				Debug.Log ("Procitana vrednost sa servera je: " + value +  " , za optionID: " + option_ID +  " , za fieldID: " + field_ID);
				
				}
			break;
			
			default:
			{
				Debug.Log ("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
			}
			break;
			}
		}
		break;
		
		
		default:
		{
			Debug.Log ("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
		}
		break;
		}
	}
	
	
	
	void BannerStatus(string message) {
		
		// "Ready" is the only message that changes state.
		switch(message)
		{
		case "Ready":
		{
			Debug.Log ("BANNER READY");
			
			bannerReady = true;
		}
		break;
	
		
		case "NotReady":
		{
			Debug.Log ("BANNER UNAVAILABLE");
		}
		break;
		
		default:
		{
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
		}
		break;
		
		}
	}
	
	
	void VideoRewardStatus(string fullMessage) {
		
		// Expects "message#ID". The ID is used only in the default log.
		string[] result = fullMessage.Split ('#');
		string message = result [0];
		string ID = result[1];
		
		switch(message)
		{
		case "Ready":
		{
			RunnerGameManager.videoIsReady = true;
			
			
			Debug.Log ("VIDEO IS READY");
		}
		break;
		
		case "NotReady":
		{
			RunnerGameManager.videoIsReady = false;
			Debug.Log ("VIDEO IS NOT READY");
		}
		break;
		
		case "Started":
		{
			// "Started" also marks the video as ready. "Ended" leaves the flag untouched, and an
			// unknown message clears it.
			RunnerGameManager.videoIsReady = true;
			Debug.Log ("VIDEO AD STARTED");
		}
		break;
		
		case "Ended":
		{
			Debug.Log ("VIDEO AD ENDED");
		}
		break;
		
		case "Reward":
		{
			// Looks UIHolder up by name, so the reward only reaches a scene that has that object.
			GameObject.Find ("UIHolder").GetComponent<MainMenuController> ().RewardForWatching ();
			
			Debug.Log("Dobio si nagradu od XXX coin-a");
		}
		break;
		
		
		default:
		{
			RunnerGameManager.videoIsReady = false;
			Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + ID);
		}
		break;
		
		}
	}
	
	void ADstatus(string fullMessage) {
		
		// Logs readiness for the given ID; no flag is kept.
		string[] result = fullMessage.Split ('#');
		
		string message = result [0];
		string ID = result[1];
		
		switch(message)
		{
		case "Ready":
		{
			Debug.Log ("AD WITH ID: " + ID + " IS READY");
		}
		break;
		
		case "NotReady":
		{
			Debug.Log ("AD WITH ID: " + ID + " IS NOT READY");
		}
		break;
		
		default:
		{
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
		}
		break;
		
		}
	}
	
	void InterstitialStatus(string fullMessage) {
		
		string[] result = fullMessage.Split ('#');
		
		string message = result [0];
		string ID = result[1];
		
		switch(message)
		{
		case "Ready":
		{
			// This and the next two cases leave interstitialReady as a plain true or false
			// reflecting only the latest message.
			interstitialReady = true;
			
			
			Debug.Log ("INTERSTITIAL/VIDEO WITH ID: " + ID + " IS READY");
		}
		break;
		
		case "NotReady":
		{
			interstitialReady = false;
			
			Debug.Log ("INTERSTITIAL/VIDEO WITH ID: " + ID + " NOT READY");
		}
		break;
		
		default:
		{
			interstitialReady = false;
			
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
		}
		break;
		
		}
	}
	
	void StickeeStatus(string fullMessage) {
		
		string[] result = fullMessage.Split ('#');
		
		string message = result [0];
		string ID = result[1];
		
		// Logs only; no readiness is stored.
		switch(message)
		{
		case "Ready":
		{
			Debug.Log ("Stickee WITH ID: " + ID + " IS READY");
		}
		break;
		
		case "NotReady":
		{
			Debug.Log ("Stickee WITH ID: " + ID + " NOT READY");
		}
		break;
		
		default:
		{
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
		}
		break;
		
		}
	}
	
	void CurrentTime(string date) {
		
		// Logs the received string unchanged, without parsing it.
		Debug.Log ("Trenutno vreme na serveru je: " + date);
	}
	
	
	
	
	
	public void OnAdClosed(string ID)
	{
		// int.Parse throws on a non-numeric ID, and this method has no try. Only IDs 4 and 5 act:
		// 4 quits the application, and 5 restores level-select input. Every other number is
		// ignored.
		int adID = int.Parse (ID);
		
		switch(adID)
		{
		case 4:
		{
			Application.Quit();
		}
		break;
		
		case 5:
		{			
			// Turns swipe and touch-camera input back on, re-enables the scene controller and
			// hides blockImage. Each object must exist under these exact names.
			GameObject.Find("LEVELCamera").GetComponent<LevelSelectSwipe> ().enableInteraction = true; 
			GameObject.Find ("LEVELCamera").GetComponent<TouchCameraControl> ().enabled = true;
			
			GameObject.Find ("MainMenuSeneController").GetComponent<MainMenuSceneController> ().enableInteraction = true;
			
			GameObject.Find("UIHolder").GetComponent<MainMenuController>().blockImage.SetActive(false);
		}
		break;
		
		default:
		break;
		}
		
	}
	
	
	
	public void IsBannerAvailable(int ID)
	{
		// Every bridge call below uses the same pattern: fetch currentActivity, call the named
		// Java method with the arguments as strings, and dispose both references. Any exception is
		// only logged, so callers get no sign of failure.
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("IsBannerAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	public void ShowBanner(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("ShowBanner", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	public void HideBanner()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					// Unlike ShowBanner, this sends no ID.
					jo.Call ("HideBanner");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	public void IsInterstitialAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// Returns nothing. interstitialReady changes only when InterstitialStatus
					// runs, never as a direct result of this call.
					jo.Call("IsInterstitialAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	public void ShowInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("ShowInterstitial", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	
	public void IsVideoRewardAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					// Returns nothing. RunnerGameManager.videoIsReady changes only in
					// VideoRewardStatus.
					jo.Call ("IsVideoRewardAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	public void ShowVideoReward(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("ShowVideoReward", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	
	
	public void ShowStickeeAds(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("ShowStickeeAds", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	public void IsStickeeAdsAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("IsStickeeAdsAvailable", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	//*** CMS Methods ***//
	
	
	
	public void GetCurrentTimeFromServer()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					jo.Call ("GetCurrentTimeFromServer");
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	
	public void GetValueFromServer(int serverOptionID, int serverFieldID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					// The Java method name starts with a lowercase "g", unlike this C# method's
					// name. Both IDs go as decimal strings, e.g. 10 and 83 become "10" and "83".
					jo.Call ("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	
	public void GetValueFromServerByButton()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					// Sends the strings stored by the two setters below instead of taking
					// arguments.
					jo.Call ("getValueFromServer", optionID.ToString(), fieldID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}
	
	
	public void SetOptionIDByButton(int option_ID)
	{
		// Stored as text, e.g. 10 becomes "10", ready to be passed to Java.
		optionID = option_ID.ToString();
	}
	
	
	public void SetFieldIDByButton(int field_ID)
	{
		fieldID = field_ID.ToString();
	}
	
	
	public void IsADreadyForActionForID(int ID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
				{
					// Returns nothing here; any failure is only logged.
					jo.Call ("IsADreadyForActionForID", ID.ToString());
				}
			}
		}
		catch
		{
			Debug.Log("Error Contacting Android!");
		}
	}

}

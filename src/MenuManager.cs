using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTutorialController : MonoBehaviour
{
	public GameObject tutorialBackground;
	public Image coinsImage;
	public Image kissesImage;
	public Image pointsImage;

	public Button settingsButton;
	public Button leaerboardButton;
	public Button equipButton;
	public Button earnButton;

	public Text coinsText;
	public Text kissesText;
	public Text pointsText;

	public GameObject arrowPointer;

	//legenda

	public Button pointsPopup;
	public Button coinsPopup;
	public Button kissesPopup;
	public Button settingPopup;
	public Button leaderboardPopup;
	public Button equipPopup;
	public Button earnPopup;
	public Button messagePopup;



	public bool tutorialGoing;

	private Color originalTextColor;

	public Button hiddenButton;
	public Button hiddenPanelButton;
	public MainMenuSceneController mainMenuSceneController;

	public int lastIndex = -1;

	
	void Start()
	{

		if (RunnerGameManager.isTutorial)
		{
			StartTutorial();
		}
	}

	public void EndTutorial()
	{
		kissesText.color = originalTextColor;
		pointsText.color = originalTextColor;
		coinsText.color = originalTextColor;


		kissesImage.color = Color.white;
		pointsImage.color = Color.white;
		coinsImage.color = Color.white;

		settingsButton.image.color = Color.white;
		leaerboardButton.image.color = Color.white;
		equipButton.image.color = Color.white;
		earnButton.image.color = Color.white;


		hiddenButton.gameObject.SetActive(false);
		hiddenPanelButton.gameObject.SetActive(false);

		RunnerGameManager.isTutorial = false;
		PlayerPrefs.SetInt("Tutorial",0);
		RunnerGameManager.SaveProgress();
		mainMenuSceneController.enableInteraction = true;
	}



	public void StartTutorial()
	{
		tutorialBackground.SetActive(true);
		originalTextColor = kissesText.color;


		kissesText.color = Color.black;
		pointsText.color = Color.black;
		kissesImage.color = Color.gray;
		pointsImage.color = Color.gray;

		settingsButton.image.color = Color.gray;
		leaerboardButton.image.color = Color.gray;
		equipButton.image.color = Color.gray;
		earnButton.image.color = Color.gray;
	
		hiddenButton.gameObject.SetActive(true);
		hiddenPanelButton.gameObject.SetActive(true);

		gameObject.GetComponent<Animator>().Play("MenuCoinsMessageOpen");




	}

	public void TutorialEventHandler(int index)
	{

		Color originalTextColor = new Color();

		switch (index) {
			case 0:
			kissesText.color = this.originalTextColor;
				coinsText.color = Color.black;
				coinsImage.color = Color.gray;
				kissesImage.color = Color.white;
				gameObject.GetComponent<Animator>().Play("CoinsTutorialClose");
			lastIndex = 0;
				break;
			case 1:
			kissesText.color = Color.black;
			originalTextColor = pointsText.color;
			pointsText.color = this.originalTextColor;
				pointsImage.color = Color.white;
				kissesImage.color = Color.gray;
				gameObject.GetComponent<Animator>().Play("MenuKissesTutorialClose");
			lastIndex = 1;
			break;
			case 2:
			pointsText.color = Color.black;
			pointsImage.color = Color.gray;
			settingsButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuTutorialPointsClose");
			lastIndex = 2;
				break;
			case 3:
			settingsButton.image.color = Color.grey;
			equipButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuSettingsTutorialClose");
			lastIndex = 3;
				break;
			case 4:
			equipButton.image.color = Color.gray;
			leaerboardButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuTutorialEquipClose");
			lastIndex = 4;
			break;
			case 5:
			leaerboardButton.image.color = Color.gray;
			earnButton.image.color = Color.white;
				gameObject.GetComponent<Animator>().Play("MenuLeaderboardTutorialClose");
			lastIndex = 5;

			break;

			case 6:
			earnButton.image.color = Color.gray;
			tutorialBackground.gameObject.SetActive(false);
				gameObject.GetComponent<Animator>().Play("MenuEarnTutorialClose");
			lastIndex = 6;
			break;
		case 7:
			gameObject.GetComponent<Animator>().Play("MenuClickMIssionTutorialClose");
				lastIndex = 7;
			EndTutorial();
			break;


		}
	}

	public void HiddenButtonClick()
	{
		
		lastIndex = lastIndex + 1;
		TutorialEventHandler(lastIndex);
	}
}

public class MenuSoundManager : MonoBehaviour {

	public AudioSource mainMenuTheme;
	public AudioSource mainMenuButtonClick;
	public AudioSource buyUpgrade;
	public AudioSource showPopup;
	public AudioSource buySound;
	public AudioSource equipSound;

	public bool soundEnabled;
	public bool musicEnabled;

	void Awake () {

		if (PlayerPrefs.GetInt ("Sound") == 1) {
			soundEnabled = true;
		} else {
			soundEnabled = false;
		}

		if (PlayerPrefs.GetInt ("Music") == 1) {
			musicEnabled = true;
			mainMenuTheme.Play();
		} else {
			musicEnabled = false;
			mainMenuTheme.Stop ();
		}
	
	}
	
	public void ButtonClick(){
		if (soundEnabled) {
			mainMenuButtonClick.Play ();
		}
	}

	public void SoundToggle(){
		if (soundEnabled) {
			soundEnabled = false;
			PlayerPrefs.SetInt("Sound",0);
		} else {
			soundEnabled = true;
			PlayerPrefs.SetInt("Sound",1);
		}
	}

	public void MusicToggle(){
		if (musicEnabled) {
			musicEnabled = false;
			PlayerPrefs.SetInt("Music", 0);
			mainMenuTheme.Stop();
		} else {
			musicEnabled = true;
			PlayerPrefs.SetInt("Music", 1);
			mainMenuTheme.Play();
		}
	}

	public void ShowPopup(){
		if (soundEnabled) {
			showPopup.Play ();
		}
	}

	public void BuyUpgrade(){
		if (soundEnabled) {
			buyUpgrade.Play ();
		}
	}

	public void BuySound(){
		if (soundEnabled) {
			buySound.Play ();
		}
	}

	public void EquipSound(){
		if (soundEnabled) {
			equipSound.Play ();
		}
	}
}

public class  NotifficationsManager : MonoBehaviour {
	void Awake(){
		if (!PlayerPrefs.HasKey ("LastTime")) {
			PlayerPrefs.SetString ("LastTime", System.DateTime.Now.ToString ());
			SetNottifications ();
		} else {
			CancelNotiffications ();
			SetNottifications ();
			
		}
	}

	public static void  SetNottifications (){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("SendNotification",new object[]{"86400","Ron needs your help to escape!",11223310});
					jo.Call("SendNotification",new object[]{"259200","Don't you miss Ron? He needs your help",11223311});
					jo.Call("SendNotification",new object[]{"432000","Ron needs  your love too! Run with him!",11223312});
					jo.Call("SendNotification",new object[]{"604800","Have you forgot about Ron?",11223313});


				}
			}
	}

	public static void CancelNotiffications(){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("CancelNotification",new object[]{11223310});
				jo.Call("CancelNotification",new object[]{11223311});
				jo.Call("CancelNotification",new object[]{11223312});
				jo.Call("CancelNotification",new object[]{11223313});
					


			}
		}
	}
}

public class AndroidInApp : MonoBehaviour
{
	
	
	void Awake()
	{
		
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad(gameObject);

		
		
		
		
	}
	
	void Start () {
		
	}
	

	private static Dictionary<string,int> ax;
	
	public void  CenaInapova(string cene){
		
		string[] delovi = cene.Split(new string[] { "#" },StringSplitOptions.None);
		
		if(delovi.Length>0){
			GameObject.Find("CoinPackPrice1").GetComponent<Text>().text = delovi[0];
			GameObject.Find("CoinPackPrice2").GetComponent<Text>().text = delovi[1];
			GameObject.Find("CoinPackPrice3").GetComponent<Text>().text = delovi[2];
			GameObject.Find("RemoveAdsPrice").GetComponent<Text>().text = delovi[3];
		}
	}
	public void  KupljenInApp(string poruka){

		switch (poruka){
			
			case "RemoveAds":
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
							jo.Call("PorukaOdUnity","Kupljen RemoveAds");
						}
					}

			break;
			
			case "Coins099":
				
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
							jo.Call("PorukaOdUnity","Kupljen Coins099");
						}
					}
				RunnerGameManager.coins = RunnerGameManager.coins + 1000;
				GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
			
			
			break;
			
			case "Coins199":
			
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
							jo.Call("PorukaOdUnity","Kupljen Coins199");
						}
					}
				RunnerGameManager.coins = RunnerGameManager.coins + 6000;
				GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
			
			break;
			
			case "Coins499":
			
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
							jo.Call("PorukaOdUnity","Kupljen Coins499");
						}
					}
				RunnerGameManager.coins = RunnerGameManager.coins + 12000;
				GameObject.Find("MenuSoundManager").GetComponent<MenuSoundManager>().BuySound();
			
			break;
			
			case "Coins999":
			
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
							jo.Call("PorukaOdUnity","Kupljen Coins999");
						}
					}
			
			break;
		
		}
	}


	public void BuyInApp(string inAppName){
		using (AndroidJavaClass jc=new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				jo.Call("PorukaOdUnity",inAppName);


			}
		}
	}


	public void GetPrices(){
		using (AndroidJavaClass jc=new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				jo.Call("PorukaOdUnity","GetPrices");


			}
		}
	}
	



}

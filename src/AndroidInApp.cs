/*
 * Connects the game to the Android activity. Each outgoing call gets UnityPlayer's static
 * currentActivity and calls its PorukaOdUnity method with one string: a product name from
 * BuyInApp, "GetPrices" from GetPrices, or "Kupljen " plus the product from KupljenInApp.
 * CenaInapova and KupljenInApp each take one string. The first writes four prices into the shop's
 * text fields; the second reports the purchase back, then credits coins and plays the buy sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AndroidInApp : MonoBehaviour
{
	
	
	void Awake()
	{
		
		// The object's name becomes its class name, "AndroidInApp", so it is the same whatever the
		// scene called it. DontDestroyOnLoad then keeps it through scene changes.
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad(gameObject);

		
		
		
		
	}
	
	void Start () {
		
	}
	

	private static Dictionary<string,int> ax;
	
	public void  CenaInapova(string cene){
		
		// StringSplitOptions.None keeps empty parts, so each price keeps its position. For
		// example, "a#b#c#d" gives the three coin packs a, b and c, and RemoveAds gets d.
		string[] delovi = cene.Split(new string[] { "#" },StringSplitOptions.None);
		
		if(delovi.Length>0){
			GameObject.Find("CoinPackPrice1").GetComponent<Text>().text = delovi[0];
			GameObject.Find("CoinPackPrice2").GetComponent<Text>().text = delovi[1];
			GameObject.Find("CoinPackPrice3").GetComponent<Text>().text = delovi[2];
			GameObject.Find("RemoveAdsPrice").GetComponent<Text>().text = delovi[3];
		}
	}
	public void  KupljenInApp(string poruka){

		// Product names must match exactly, and an unmatched name does nothing. Coins099 adds 1000
		// coins, Coins199 adds 6000 and Coins499 adds 12000.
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
				// Coins are added after the activity call. The sound manager is found by object
				// name each time, so it must exist in the loaded scene.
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


	/// <summary>
	/// The product name goes through unchanged, and the using blocks dispose both Java handles
	/// after the call.
	/// </summary>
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

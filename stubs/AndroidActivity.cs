// Stand-in for the phone's activity reached through AndroidJavaClass/AndroidJavaObject (the ad
// SDK, the store's billing, the CMS, notifications). It answers as the engine's UnitySendMessage
// does, GameObject.Find(name).SendMessage(method, text), in the same frame, after Update: every ad
// is ready and shown at once, the store reports itself ready with its price list after scene 0
// starts (and sends the prices to AndroidInApp when asked with GetPrices) but answers every
// purchase as not paid, the CMS gets plain answers, notifications and messages are logged.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal static string prices = "coin_pack1#$ 0.99#false!coin_pack2#$ 3.99#false!coin_pack3#$ 4.99#false!removeads#$ 0.99#false";
		internal static string priceLabels = "$ 0.99#$ 3.99#$ 4.99#$ 0.99";

		public void Dispose() { }

		static void Answer(string target, string method, string text)
		{
			EngineHost.Schedule(Time.time, () =>
			{
				GameObject go = GameObject.Find(target);
				if (go != null) go.SendMessage(method, text);
			});
		}

		/// <summary>What the store says when a scene has loaded.</summary>
		internal static void SceneLoaded(int level)
		{
			if (level == 0)
			{
				Answer("ZenvirixCMS", "OnCMSReady", "true");
				Answer("ZenvirixAndroidInApps", "OnInAppLoad", "1#store");
				Answer("ZenvirixAndroidInApps", "PriceForAllInApps", prices);
			}
		}

		public void Call(string method, params object[] args)
		{
			string id = args.Length > 0 ? Convert.ToString(args[0]) : "";
			switch (method)
			{
				case "IsInterstitialAvailable": Answer("ZenvirixCMS", "InterstitialStatus", "Ready#" + id); break;
				case "ShowInterstitial": Debug.Log("Activity: interstitial " + id + " shown"); Answer("ZenvirixCMS", "OnAdClosed", id); break;
				case "IsVideoRewardAvailable": Answer("ZenvirixCMS", "VideoRewardStatus", "Ready#" + id); break;
				case "ShowVideoReward":
					Debug.Log("Activity: video " + id + " shown");
					Answer("ZenvirixCMS", "VideoRewardStatus", "Started#" + id);
					Answer("ZenvirixCMS", "VideoRewardStatus", "Ended#" + id);
					Answer("ZenvirixCMS", "VideoRewardStatus", "Reward#" + id);
					break;
				case "IsBannerAvailable": Answer("ZenvirixCMS", "BannerStatus", "Ready"); break;
				case "IsStickeeAdsAvailable": Answer("ZenvirixCMS", "StickeeStatus", "Ready#" + id); break;
				case "IsADreadyForActionForID": Answer("ZenvirixCMS", "ADstatus", "Ready#" + id); break;
				case "getValueFromServer": Answer("ZenvirixCMS", "ReturnedValueFromServer", "1#" + id + "#" + Convert.ToString(args[1])); break;
				case "GetCurrentTimeFromServer": Answer("ZenvirixCMS", "CurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); break;
				case "BuyInApp":
					Debug.Log("Activity: store purchase " + id + " not paid");
					Answer("ZenvirixAndroidInApps", "InAppBought", id + "#1");
					break;
				case "PorukaOdUnity":
					Debug.Log("Activity: message " + id);
					if (id == "GetPrices") Answer("AndroidInApp", "CenaInapova", priceLabels);
					break;
				case "SendNotification": Debug.Log("Activity: notification " + args[2] + " in " + args[0] + " s: " + args[1]); break;
				case "CancelNotification": Debug.Log("Activity: notification " + id + " cancelled"); break;
				default: Debug.Log("Activity: " + method + " " + string.Join(", ", args)); break;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string field) where T : class { return new AndroidJavaObject() as T; }
	}
}

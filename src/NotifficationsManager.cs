/*
 * Schedules four reminders through the Android activity on each launch. SendNotification gets a
 * numeric string, a message and an id, and CancelNotification takes the same four ids.
 */
using UnityEngine;

public class  NotifficationsManager : MonoBehaviour {
	void Awake(){
		// LastTime is written only when it is missing. Every later launch cancels the four ids
		// first and then schedules them again.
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
					// Ids 11223310 to 11223313 must stay equal to those in CancelNotiffications,
					// or the cancel calls miss them.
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

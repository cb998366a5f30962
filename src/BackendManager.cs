/*
 * Sign-in, cloud save and leaderboards, on the object "BackgroundManager" that is kept across
 * scenes. Start initialises FB and starts WBGameCenter from the saved ids. CallLogin signs the
 * player in through FB, reads the granted permissions (userPublish, userFriends) and the user's
 * id and name, finds the player's Parse "PlayerData" record by facebookId and takes its progress
 * (or makes one from the current progress), registers the player on the game center, then saves
 * and redraws the map; CallLogout signs out and clears the ids. UpdateUser and ParseUpdateUser
 * write the progress to the record. GetLeaderboard asks WBGameCenter for a period's ranking and
 * GetFriendsLeaderboard ranks the FB scores of the player and their friends: both fill scores and
 * userScore. doingWork is true while such a call runs. Parse continuations run synchronously, so
 * all of this runs on the game loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Parse;

public class BackendManager : MonoBehaviour {
	public static bool doingWork;
	public bool userPublish;
	public bool userFriends;
	public string fbid;
	public List<Score> scores;
	public Score userScore;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		FB.Init (null);
		// a sign-in kept from the last launch: the player and what they granted
		if (FB.IsLoggedIn) {
			fbid = FB.UserId;
			FB.API ("/me/permissions", HttpMethod.GET, ReadPermissions);
		}
		WBGameCenter.StartWBGameCenter ();
	}

	public bool IsUserLoggedIn ()
	{
		return FB.IsLoggedIn;
	}

	#region Login
	public void CallLogin ()
	{
		doingWork = true;
		FB.Login ("public_profile,publish_actions,user_friends", LoginCallback);
	}

	void LoginCallback (FBResult result)
	{
		if (!FB.IsLoggedIn) {
			Debug.Log ("Login failed: " + result.Error);
			doingWork = false;
			MainMenuController mainMenu = MainMenu ();
			if (mainMenu != null) {
				mainMenu.ShowErrorMessage ();
				mainMenu.Restart ();
			}
			return;
		}
		fbid = FB.UserId;
		FB.API ("/me/permissions", HttpMethod.GET, PermissionsCallback);
	}

	void PermissionsCallback (FBResult result)
	{
		ReadPermissions (result);
		FB.API ("/me?fields=id,name", HttpMethod.GET, MeCallback);
	}

	void ReadPermissions (FBResult result)
	{
		userPublish = false;
		userFriends = false;
		if (result.Error == null) {
			using (JsonDocument doc = JsonDocument.Parse (result.Text)) {
				foreach (JsonElement p in doc.RootElement.GetProperty ("data").EnumerateArray ()) {
					if (p.GetProperty ("status").GetString () != "granted")
						continue;
					if (p.GetProperty ("permission").GetString () == "publish_actions")
						userPublish = true;
					if (p.GetProperty ("permission").GetString () == "user_friends")
						userFriends = true;
				}
			}
		}
	}

	void MeCallback (FBResult result)
	{
		RunnerGameManager.facebookId = fbid;
		RunnerGameManager.playerState = 1;
		if (result.Error == null) {
			using (JsonDocument doc = JsonDocument.Parse (result.Text)) {
				RunnerGameManager.fbname = doc.RootElement.GetProperty ("name").GetString ();
			}
		}
		Debug.Log ("Logged in as " + RunnerGameManager.fbname + " (" + fbid + ")");
		FindPlayerData ();
		StartCoroutine (RegisterAndFinish ());
	}

	// Takes the progress of the player's record, or makes a record of the current progress.
	void FindPlayerData ()
	{
		ParseObject.GetQuery ("PlayerData").WhereEqualTo ("facebookId", fbid).FirstAsync ().ContinueWith (t => {
			if (t.Exception == null) {
				RunnerGameManager.parseId = t.Result.ObjectId;
				ReadProgress (t.Result);
				Debug.Log ("PlayerData found: " + RunnerGameManager.parseId);
				return;
			}
			ParseException pe = (ParseException)t.Exception.InnerExceptions [0];
			if (pe.Code != ParseException.ErrorCode.ObjectNotFound) {
				Debug.Log ("PlayerData query failed: " + pe.Message);
				return;
			}
			ParseObject record = new ParseObject ("PlayerData");
			WriteProgress (record, fbid);
			record.SaveAsync ().ContinueWith (s => {
				if (s.Exception == null) {
					RunnerGameManager.parseId = record.ObjectId;
					Debug.Log ("PlayerData made: " + RunnerGameManager.parseId);
				} else {
					Debug.Log ("PlayerData not made: " + s.Exception.InnerExceptions [0].Message);
				}
			}, TaskContinuationOptions.ExecuteSynchronously);
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	// Registers the player on the game center and waits (at most 5 s) for the answer, then saves
	// and redraws the map.
	IEnumerator RegisterAndFinish ()
	{
		WBGameCenter.RegisterFacebok (fbid, RunnerGameManager.fbname);
		float waited = 0;
		while (RunnerGameManager.WBGCLoggedIn != 1 && waited < 5f) {
			waited += Time.deltaTime;
			yield return null;
		}
		RunnerGameManager.SaveProgress ();
		doingWork = false;
		MainMenuController mainMenu = MainMenu ();
		if (mainMenu != null)
			mainMenu.Restart ();
	}

	public void CallLogout ()
	{
		FB.Logout ();
		WBGameCenter.LogOut ();
		fbid = null;
		userPublish = false;
		userFriends = false;
		RunnerGameManager.playerState = 0;
		RunnerGameManager.facebookId = "none";
		RunnerGameManager.parseId = "none";
		RunnerGameManager.fbname = "none";
		RunnerGameManager.SaveProgress ();
		Debug.Log ("Logged out");
		MainMenuController mainMenu = MainMenu ();
		if (mainMenu != null)
			mainMenu.Restart ();
	}
	#endregion

	#region CloudSave
	public void UpdateUser ()
	{
		ParseUpdateUser (RunnerGameManager.facebookId, RunnerGameManager.parseId);
	}

	public void ParseUpdateUser (string facebookId, string parseId)
	{
		doingWork = true;
		ParseObject record = ParseObject.CreateWithoutData ("PlayerData", parseId);
		WriteProgress (record, facebookId);
		record.SaveAsync ().ContinueWith (t => {
			if (t.Exception == null)
				Debug.Log ("PlayerData saved: " + parseId);
			else
				Debug.Log ("PlayerData not saved: " + t.Exception.InnerExceptions [0].Message);
			doingWork = false;
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	static void WriteProgress (ParseObject record, string facebookId)
	{
		record ["facebookId"] = facebookId;
		record ["name"] = RunnerGameManager.fbname;
		record ["missionUnlocked"] = RunnerGameManager.missionUnlocked;
		record ["missionSelected"] = RunnerGameManager.missionSelected;
		record ["coins"] = RunnerGameManager.coins;
		record ["points"] = RunnerGameManager.points;
		record ["continues"] = RunnerGameManager.continues;
		record ["shop"] = RunnerGameManager.shopConfiguration;
		record ["model"] = RunnerGameManager.modelConfiguration;
		record ["upgrades"] = RunnerGameManager.upgradesConfiguration;
		record ["levelPoints"] = RunnerGameManager.levelPoints;
		record ["invitedFriends"] = RunnerGameManager.invitedFriends;
		record ["rewardedFriends"] = RunnerGameManager.instaledFriendsRewareded;
	}

	static void ReadProgress (ParseObject record)
	{
		RunnerGameManager.missionUnlocked = record.Get<int> ("missionUnlocked");
		RunnerGameManager.missionSelected = record.Get<int> ("missionSelected");
		RunnerGameManager.coins = record.Get<int> ("coins");
		RunnerGameManager.points = record.Get<int> ("points");
		RunnerGameManager.continues = record.Get<int> ("continues");
		record.Get<int[]> ("shop").CopyTo (RunnerGameManager.shopConfiguration, 0);
		record.Get<int[]> ("model").CopyTo (RunnerGameManager.modelConfiguration, 0);
		record.Get<int[]> ("upgrades").CopyTo (RunnerGameManager.upgradesConfiguration, 0);
		record.Get<int[]> ("levelPoints").CopyTo (RunnerGameManager.levelPoints, 0);
		RunnerGameManager.invitedFriends = record.Get<List<string>> ("invitedFriends");
		RunnerGameManager.instaledFriendsRewareded = record.Get<List<string>> ("rewardedFriends");
	}
	#endregion

	#region Leaderboards
	public void PostScoreFB ()
	{
		Dictionary<string, string> form = new Dictionary<string, string> ();
		form ["score"] = RunnerGameManager.points.ToString ();
		FB.API ("/me/scores", HttpMethod.POST, result => Debug.Log (result.Error ?? "Score posted to FB: " + form ["score"]), form);
	}

	// A period of the game center: "today", "week", "month" or "alltime".
	public void GetLeaderboard (string tag)
	{
		doingWork = true;
		scores = null;
		StartCoroutine (WaitForScores (tag));
	}

	// Waits (at most 20 s) for WBGameCenter's answer: its first entry is the player's own.
	IEnumerator WaitForScores (string tag)
	{
		WBGameCenter.scoreCheck = false;
		WBGameCenter.GetScoreForTimePeriod (tag, 1);
		float waited = 0;
		while (!WBGameCenter.scoreCheck && waited < 20f) {
			waited += Time.deltaTime;
			yield return null;
		}
		if (WBGameCenter.scoreCheck) {
			userScore = WBGameCenter.scoresFromServer [0];
			scores = WBGameCenter.scoresFromServer.GetRange (1, WBGameCenter.scoresFromServer.Count - 1);
		}
		doingWork = false;
	}

	public void GetFriendsLeaderboard ()
	{
		doingWork = true;
		scores = null;
		FB.API ("/app/scores?fields=score,user", HttpMethod.GET, FriendsScoresCallback);
	}

	// The scores come highest first; the player's own entry is theirs in the list, else unranked.
	void FriendsScoresCallback (FBResult result)
	{
		if (result.Error != null) {
			Debug.Log ("Friends scores failed: " + result.Error);
			doingWork = false;
			return;
		}
		List<Score> ranked = new List<Score> ();
		userScore = null;
		using (JsonDocument doc = JsonDocument.Parse (result.Text)) {
			foreach (JsonElement entry in doc.RootElement.GetProperty ("data").EnumerateArray ()) {
				Score score = new Score ();
				score.rank = (ranked.Count + 1).ToString ();
				score.name = entry.GetProperty ("user").GetProperty ("name").GetString ();
				score.facebookId = entry.GetProperty ("user").GetProperty ("id").GetString ();
				score.score = entry.GetProperty ("score").GetRawText ();
				ranked.Add (score);
				if (score.facebookId == fbid)
					userScore = score;
			}
		}
		if (userScore == null) {
			userScore = new Score ();
			userScore.rank = "-";
			userScore.name = RunnerGameManager.fbname;
			userScore.score = "0";
			userScore.facebookId = fbid;
		}
		scores = ranked;
		doingWork = false;
	}
	#endregion

	#region Invite
	public void InvitePeople ()
	{
		FB.AppRequest ("Come and run with me!", null, InviteCallback);
	}

	// Keeps the invited ids in the save and in the player's record.
	void InviteCallback (FBResult result)
	{
		if (result.Error != null) {
			Debug.Log ("Invite failed: " + result.Error);
			return;
		}
		using (JsonDocument doc = JsonDocument.Parse (result.Text)) {
			foreach (JsonElement id in doc.RootElement.GetProperty ("to").EnumerateArray ()) {
				if (!RunnerGameManager.invitedFriends.Contains (id.GetString ()))
					RunnerGameManager.invitedFriends.Add (id.GetString ());
			}
		}
		Debug.Log ("Invited: " + string.Join (",", RunnerGameManager.invitedFriends));
		RunnerGameManager.SaveProgress ();
		UpdateUser ();
		MainMenuController mainMenu = MainMenu ();
		if (mainMenu != null)
			mainMenu.OnInviteCallback ();
	}
	#endregion

	static MainMenuController MainMenu ()
	{
		GameObject uiHolder = GameObject.Find ("UIHolder");
		return uiHolder == null ? null : uiHolder.GetComponent<MainMenuController> ();
	}
}

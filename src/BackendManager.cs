/*
 * Sign-in, cloud save and leaderboards. Only what the build needs until the backend work lands.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackendManager : MonoBehaviour {
	public static bool doingWork;
	public bool userPublish;
	public bool userFriends;
	public string fbid;
	public List<Score> scores;
	public Score userScore;

	public bool IsUserLoggedIn() { return false; }
	public void CallLogin() { }
	public void CallLogout() { }
	public void ParseUpdateUser(string facebookId, string parseId) { }
	public void UpdateUser() { }
	public void PostScoreFB() { }
	public void GetLeaderboard(string tag) { }
	public void GetFriendsLeaderboard() { }
	public void InvitePeople() { }
}

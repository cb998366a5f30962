/*
 * Talks to an online leaderboard server to register players, rename them, post scores and fetch
 * scores, each request running as a coroutine on the single surviving instance. Player identity
 * lives in static fields that are copied from RunnerGameManager and saved back to it, with the
 * string "none" meaning unset. StartWBGameCenter loads that identity, and Awake must have set
 * gameCenterSingleton before any method starts a coroutine. A failed reply is retried by starting
 * a fresh coroutine, and every request type shares one retry counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WBGameCenter : MonoBehaviour
{
    static string _userId;
    static string _faceId;
    static string _username;
	/// <summary>
	/// Uses the GAMECENTER_URL environment variable when it is set, otherwise a local default.
	/// </summary>
	static string serverBaseUrl { get { return System.Environment.GetEnvironmentVariable("GAMECENTER_URL") ?? "http://127.0.0.1:8090/GameCenter"; } }

    /// <summary>
    /// Set from a saved login flag of 1 or by a successful registration, and gates posting,
    /// fetching and renaming.
    /// </summary>
    static bool _registeredOnServer = false;
    /// <summary>
    /// Shared by all request kinds: a failure allows up to four retries, and any success resets the
    /// counter to zero.
    /// </summary>
    static int _retryCount = 0;

	public static string bundleIdentifier = "com.ultimate.runner.running.game";

    public static WBGameCenter gameCenterSingleton;

    private void Awake()
    {
        // The first instance survives scene loads and becomes the singleton, and any later
        // duplicate destroys itself, so only one object runs the coroutines.
        if (gameCenterSingleton == null)
        {
            DontDestroyOnLoad(gameObject);
            gameCenterSingleton = this;
        }
        else if (gameCenterSingleton != this)
        {
            Destroy(gameObject);
        }
    }

    public static string _link;
	public static WWW wwwObject;
	
	/// <summary>
	/// After a successful fetch, index 0 holds the requesting user's own score and the server's
	/// entries follow in the order received; a failed fetch sets this to null.
	/// </summary>
	public static List<Score> scoresFromServer = new List<Score>();

    public static bool scoreCheck = false;

    public static void StartWBGameCenter()
    {
        if (RunnerGameManager.WBGCLoggedIn == 1)
        {
            _registeredOnServer = true;
        }
        else
        {
            _registeredOnServer = false;
        }

        _userId = RunnerGameManager.WBGCUserId;
        _faceId = RunnerGameManager.WBGCFbId;
        _username = RunnerGameManager.WBGCUserName;

        Debug.Log("Finished loading WBGC!");
    }


	public static void RegisterGuest()
    {
        // Only a player with no name yet is registered, as a guest with player id "0" and an empty
        // name and face id.
        if (_username == "none")
        {
            gameCenterSingleton.StartCoroutine(RegisterPlayerWithId("0", string.Empty, string.Empty));
        }
    }

    public static void RegisterFacebok(string faceID, string username)
    {
        // Runs only when no face id is stored yet; an existing user id is sent along with it,
        // otherwise "0" is sent.
        if (_faceId == "none")
        {
            _faceId = faceID;

            RunnerGameManager.WBGCFbId = _faceId;

            if (_userId != "none")
            {
                gameCenterSingleton.StartCoroutine(RegisterPlayerWithId(_userId, faceID, username));
            }
            else
            {
                gameCenterSingleton.StartCoroutine(RegisterPlayerWithId("0", faceID, username));
            }
        }
    }

    public static IEnumerator RegisterPlayerWithId(string playerID, string faceID, string username)
    {
        // Only the username is escaped here; the face id and the player id are appended as given.
        _link = serverBaseUrl + "/register2.php?identityID=" + bundleIdentifier + "&userName=" + System.Uri.EscapeDataString(username) + "&faceID=" + faceID + "&playerID=" + playerID;

        wwwObject = new WWW(_link);
        yield return wwwObject;


        RegisterInfo registerInfo = RegisterInfo.LoadFromText(wwwObject.text);

        // On "YES", the id and name returned by the server replace the local values and are saved
        // back to RunnerGameManager with the login flag set.
        if (registerInfo.status == "YES")
        {
            _retryCount = 0;

            _registeredOnServer = true;

            RunnerGameManager.WBGCLoggedIn = 1;
            _userId = registerInfo.registeredUser.id;
            RunnerGameManager.WBGCUserId = _userId;

            _username = registerInfo.registeredUser.name;
            RunnerGameManager.WBGCUserName = _username;

			Debug.Log("Player Successfully Registered!  UserID: " + _userId + "Username: " + _username);
        }
        else
        {
            // Each failure starts a fresh coroutine with the same arguments until the shared
            // counter reaches four, after which the request is dropped without notice.
            if (_retryCount < 4)
            {
                _retryCount += 1;

                Debug.Log("Failed to register player, attempt: " + _retryCount.ToString());

                gameCenterSingleton.StartCoroutine(RegisterPlayerWithId(playerID, faceID, username));
            }
        }
    }

    public static IEnumerator WaitToGetScores(string timePeriod, int discipline)
    {
		
        // The whole URL is built first and then escaped with EscapeUriString, which leaves
        // characters such as & and = in place.
        _link = serverBaseUrl + "/getScore2.php?identityID=" + bundleIdentifier + "&disciplineID=" + discipline.ToString() + "&playerID=" + _userId + "&period=" + timePeriod;

        string escLink = System.Uri.EscapeUriString(_link);

        wwwObject = new WWW(escLink);
        
		yield return wwwObject;

        ScoreContainer scoreCollection = ScoreContainer.LoadFromText(wwwObject.text);

        if (scoreCollection.status == "YES")
        {
            _retryCount = 0;

            // This check is needed because a failed attempt sets the list to null before its retry
            // finishes.
            if (scoresFromServer == null)
            {
                scoresFromServer = new List<Score>();
            }

            scoresFromServer.Clear();
            scoresFromServer.Add(scoreCollection.userScore);

            scoresFromServer.AddRange(scoreCollection.scores);

			Debug.Log("Scores successfully returned!");

            scoreCheck = true;
        }
        else
        {
            if (_retryCount < 4)
            {
                _retryCount += 1;

                Debug.Log("Failed to return score, attempt: " + _retryCount.ToString());

                // The retry goes through GetScoreForTimePeriod, which clears scoreCheck and starts
                // a new fetch coroutine.
                GetScoreForTimePeriod(timePeriod, discipline);

                scoresFromServer = null;
            }
            else
            {
                scoresFromServer = null;
            }
        }
    }

    public static List<Score> GetScoreForTimePeriod(string timePeriod, int discipline)
    {
        // A saved login flag of 1 counts as registered even if StartWBGameCenter has not run.
        if (RunnerGameManager.WBGCLoggedIn == 1)
        {
            _registeredOnServer = true;
        }

        if (_registeredOnServer)
        {
            scoreCheck = false;

            _userId = RunnerGameManager.WBGCUserId;

            // This URL is built only for the log line, because WaitToGetScores rebuilds the same
            // URL itself.
            _link = serverBaseUrl + "/getScore2.php?identityID=" + bundleIdentifier + "&disciplineID=" + discipline.ToString() + "&playerID=" + _userId + "&period=" + timePeriod;

            Debug.Log(_link);

            gameCenterSingleton.StartCoroutine(WaitToGetScores(timePeriod, discipline));

            // Returns the list as it stands before the new fetch finishes, so it holds earlier
            // results or null; scoreCheck becomes true when the fresh results arrive.
            return scoresFromServer; 
        }
		else
		{
			return null;
		}
    }

    public static IEnumerator PostScore(int score, int disciplineId, bool setCurrentAsHighest)
    {
        if (RunnerGameManager.WBGCLoggedIn == 1)
        {
            _registeredOnServer = true;
        }

        if (_registeredOnServer)
        {
            string setAsHighestConversion;
            if (setCurrentAsHighest)
            {
                setAsHighestConversion = "YES";
            }
            else
            {
                setAsHighestConversion = "NO";
            }

            _userId = RunnerGameManager.WBGCUserId;

            _link = serverBaseUrl + "/submit2.php?identityID=" + bundleIdentifier + "&disciplineID=" + disciplineId.ToString() + "&playerID=" + _userId + "&score=" + score.ToString() + "&save=" + setAsHighestConversion;

            string escLink = System.Uri.EscapeUriString(_link);

            wwwObject = new WWW(escLink);
            yield return wwwObject;

            RecievedMessage rm = RecievedMessage.LoadFromText(wwwObject.text);

            if (rm.status == "YES")
            {
                _retryCount = 0;

				Debug.Log("Score successfully posted!");
            }
            else
            {
                if (_retryCount < 4)
                {
                    _retryCount += 1;

                    Debug.Log("Failed to post score, attempt: " + _retryCount.ToString());

                    gameCenterSingleton.StartCoroutine(PostScore(score, disciplineId, setCurrentAsHighest));
                }
            }
        }
    }

    public static string GetUsername()
    {
        return _username;
    }

    /// <summary>
    /// Resets every identity field, both local and saved, to the "none" marker that RegisterGuest
    /// and RegisterFacebok check.
    /// </summary>
    public static void LogOut()
    {
        _userId = "none";
        RunnerGameManager.WBGCUserId = "none";
        _faceId = "none";
        RunnerGameManager.WBGCFbId = "none";
        _username = "none";
        RunnerGameManager.WBGCUserName = "none";

        _registeredOnServer = false;

        RunnerGameManager.WBGCLoggedIn = 0;

    }

    /// <summary>
    /// Renames a registered player; on success only the local name is updated, and nothing is
    /// written back to RunnerGameManager.
    /// </summary>
    public static IEnumerator ChangeUsername(string username, string faceID, string playerID)
    {
        if (RunnerGameManager.WBGCLoggedIn == 1)
        {
            _registeredOnServer = true;
        }

        if (_registeredOnServer)
        {
            _link = serverBaseUrl + "/changeUsername.php?identityID=" + bundleIdentifier + "&userName=" + System.Uri.EscapeDataString(username) + "&faceID=" + faceID + "&playerID=" + playerID;

            wwwObject = new WWW(_link);
            yield return wwwObject;


            RegisterInfo registerInfo = RegisterInfo.LoadFromText(wwwObject.text);

            if (registerInfo.status == "YES")
            {
                _retryCount = 0;

                _registeredOnServer = true;
                _username = registerInfo.registeredUser.name;

                Debug.Log("Player Successfully Changed Username!  UserID: " + _userId + "Username: " + _username);
            }
            else
            {
                if (_retryCount < 4)
                {
                    _retryCount += 1;

                    Debug.Log("Failed to register player, attempt: " + _retryCount.ToString());

                    gameCenterSingleton.StartCoroutine(ChangeUsername(username, faceID, playerID));
                }
            }

        }
    }
}

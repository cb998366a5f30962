/*
 * Runs one lookup against the Parse backend at startup: Start calls ParseCheckUser, which sends an
 * asynchronous PlayerData query, and its continuation logs a found record, no match, or a failure.
 */
using UnityEngine;
using Parse;
using System;

public class BackendTestScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ParseCheckUser("d");
	}

	// Update is called once per frame
	void Update () {
		
	}


	private void ParseCheckUser(string facebookId)
	{
		Debug.Log ("Creating Parse object/Checking its existence within DB");
		ParseObject pobj = null;
		// Filters PlayerData on a fixed facebookId value, so the lookup's outcome does not depend
		// on the argument passed in.
		ParseQuery<ParseObject> query = ParseObject.GetQuery ("PlayerData").WhereEqualTo ("facebookId", "100000000000001");
		query.FirstAsync ().ContinueWith (t => {

			if (t.Exception != null)
			{
				// Log the exception.
				foreach (Exception e in t.Exception.InnerExceptions)
				{
					ParseException pe = (ParseException)e;
					Debug.Log("Error message " + pe.Message);
					Debug.Log("Error code: " + pe.Code);
					// An ObjectNotFound code is treated as the no-match outcome, not as a query
					// failure.
					if (pe.Code == ParseException.ErrorCode.ObjectNotFound)
					{
						Debug.Log("WE have determined there is no mtching objects");
					}
				}
			} 
			else if (t.IsCompleted)
			{
				// This branch runs only when the task ended without an exception, so Result holds
				// the first matching record.
				Debug.Log("task completed ");
				// Query succeeded.
				pobj = t.Result;
			}
			else if (t.IsFaulted || t.IsCanceled)
			{
				// The query failed.
				Debug.Log("task failed ");
			}

		});
	}
}

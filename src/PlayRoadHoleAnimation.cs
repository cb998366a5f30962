/*
 * Plays the parent's legacy animation when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class PlayRoadHoleAnimation : MonoBehaviour 
{
	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player")
		{
			gameObject.transform.parent.gameObject.animation.Play();
		}
	}
}

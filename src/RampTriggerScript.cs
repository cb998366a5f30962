/*
 * When the player enters, the parent's name picks the left or right ramp clip. That clip's speed
 * is multiplied by LevelManager.gameSpeed, and the parent's animation plays.
 */
using UnityEngine;

public class RampTriggerScript : MonoBehaviour 
{
	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player")
		{
			if(transform.parent.name == "RampaLeft")
			{
				// For example, a clip at speed 1 with a game speed of 1.5 plays at 1.5.
				transform.parent.gameObject.animation["RampLeftAnimation"].speed = transform.parent.gameObject.animation["RampLeftAnimation"].speed*LevelManager.gameSpeed;
			}

			if(transform.parent.name == "RampaRight")
			{
				transform.parent.gameObject.animation["RampRightAnimation"].speed = transform.parent.gameObject.animation["RampRightAnimation"].speed*LevelManager.gameSpeed;
			}

			transform.parent.gameObject.animation.Play();

		}
	}
}

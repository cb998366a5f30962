/*
 * When the player enters this trigger, sibling objects under the same parent start moving:
 * obstacle scripts are enabled and car animations play.
 */
using UnityEngine;

public class ActivateCars : MonoBehaviour
{
	void OnTriggerEnter(Collider coll)
	{
		
		if(coll.tag == "Player")
		{

			foreach(Transform child in transform.parent.transform)
			{		
				
				if(child.gameObject.GetComponent<ObstaclesMovementScript>() != null)
				{
					child.gameObject.GetComponent<ObstaclesMovementScript>().enabled = true;

				}
				if(child.tag == "CarAnimation")
				{

					// Multiplies the clip's current speed by gameSpeed, so a speed of 1 becomes
					// 1.5 when gameSpeed is 1.5.
					child.gameObject.animation[child.gameObject.animation.clip.name].speed = child.gameObject.animation[child.gameObject.animation.clip.name].speed * LevelManager.gameSpeed;

					child.gameObject.animation.Play();

				}
				
				
			}
		}
	}
}

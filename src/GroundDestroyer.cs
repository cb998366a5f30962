/*
 * Logs a debug message whenever this object collides with anything tagged Ground.
 */
using UnityEngine;

public class GroundDestroyer : MonoBehaviour
{
	void OnCollisionEnter(Collision coll)
	{
		if(coll.gameObject.tag == "Ground")
		{
			Debug.Log("jeeeeeeeeej");
		}
	}

}

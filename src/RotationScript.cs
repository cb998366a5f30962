/*
 * Spins the object about its Y axis at speed degrees per second.
 */
using UnityEngine;

public class RotationScript : MonoBehaviour {

	public float speed;
	
	void FixedUpdate () {
		transform.Rotate (0,Time.deltaTime * speed,0);
	}
}

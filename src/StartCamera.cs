/*
 * Keeps this object turned toward the object named "Player", aiming once in Awake and then every
 * frame.
 */
using UnityEngine;

public class StartCamera : MonoBehaviour {

	private GameObject player;
	public float smooth;

	void Awake () {
		player = GameObject.Find ("Player");
		transform.LookAt (player.transform);
	}
	void Update () {
		transform.LookAt (player.transform);
	}
}

using UnityEngine;

public class GroundFollowPlayer : MonoBehaviour {

	private GameObject player;

	void Awake(){
		player=GameObject.Find ("Player");
	}

	// Update is called once per frame
	void Update () {
		transform.position=new Vector3(transform.position.x,transform.position.y,player.transform.position.z);
	}
}

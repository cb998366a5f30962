/*
 * Sets magnet to true on a Collectable-tagged collider's CollectableScript both when it enters and
 * when it exits this trigger.
 */
using UnityEngine;

public class MagnetPlayerScript : MonoBehaviour {

	void OnTriggerEnter(Collider coll){

		if(coll.tag == "Collectable"){
			coll.GetComponent<CollectableScript>().magnet = true;
		}
	}

	void OnTriggerExit(Collider coll){
		
		if(coll.tag == "Collectable"){
			coll.GetComponent<CollectableScript>().magnet = true;
		}
	}
}

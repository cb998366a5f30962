/*
 * When this trigger meets the loop collider, its parent moves to the shared road start, which then
 * advances by one road length.
 */
using UnityEngine;

public class GroundTranslator : MonoBehaviour
{
	
	public int  groundType;

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "GroundLoopCollider")
		{
			collider.enabled = false;
			
			transform.parent.transform.position = LevelManager.roadStartVector;
			
			collider.enabled = true;
			
			LevelManager.roadStartVector += new Vector3(0, 0, LevelManager.roadSize);
		}
	}
}

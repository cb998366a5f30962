/*
 * Sets the MenuOpen bool on the first child's Animator, which is cached in Awake.
 */
using UnityEngine;

public class PlayMenuAnimation : MonoBehaviour {
	private Animator anim;
		
	void Awake () {
		anim = transform.GetChild (0).gameObject.GetComponent<Animator> ();
	}
	
	public void PlayOpeningAnimation(){
		anim.SetBool ("MenuOpen", true);
	}

	public void PlayClosingAnimation(){
		anim.SetBool ("MenuOpen", false);
	}
}

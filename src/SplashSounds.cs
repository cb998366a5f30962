/*
 * Plays the logo or chasing audio clip when either method is called.
 */
using UnityEngine;

public class SplashSounds : MonoBehaviour {
	
	public AudioSource logoSound;
	public AudioSource chasingSound;

	public void PlayLogoSound(){
		logoSound.Play ();
	}
	
	public void PlayChasingSound(){
		chasingSound.Play ();
	}

}

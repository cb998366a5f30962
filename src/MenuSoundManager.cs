/*
 * Plays the main-menu sounds behind two switches saved in PlayerPrefs. soundEnabled gates every
 * effect, and musicEnabled starts or stops the theme. Both are read in Awake and written back
 * whenever a toggle flips them.
 */
using UnityEngine;

public class MenuSoundManager : MonoBehaviour {

	public AudioSource mainMenuTheme;
	public AudioSource mainMenuButtonClick;
	public AudioSource buyUpgrade;
	public AudioSource showPopup;
	public AudioSource buySound;
	public AudioSource equipSound;

	public bool soundEnabled;
	public bool musicEnabled;

	void Awake () {

		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first launch both sound and
		// music start off.
		if (PlayerPrefs.GetInt ("Sound") == 1) {
			soundEnabled = true;
		} else {
			soundEnabled = false;
		}

		if (PlayerPrefs.GetInt ("Music") == 1) {
			musicEnabled = true;
			mainMenuTheme.Play();
		} else {
			musicEnabled = false;
			mainMenuTheme.Stop ();
		}
	
	}
	
	public void ButtonClick(){
		if (soundEnabled) {
			mainMenuButtonClick.Play ();
		}
	}

	public void SoundToggle(){
		if (soundEnabled) {
			soundEnabled = false;
			PlayerPrefs.SetInt("Sound",0);
		} else {
			soundEnabled = true;
			PlayerPrefs.SetInt("Sound",1);
		}
	}

	/// <summary>
	/// Unlike SoundToggle, this acts on the theme at once as well as saving the switch.
	/// </summary>
	public void MusicToggle(){
		if (musicEnabled) {
			musicEnabled = false;
			PlayerPrefs.SetInt("Music", 0);
			mainMenuTheme.Stop();
		} else {
			musicEnabled = true;
			PlayerPrefs.SetInt("Music", 1);
			mainMenuTheme.Play();
		}
	}

	public void ShowPopup(){
		if (soundEnabled) {
			showPopup.Play ();
		}
	}

	public void BuyUpgrade(){
		if (soundEnabled) {
			buyUpgrade.Play ();
		}
	}

	public void BuySound(){
		if (soundEnabled) {
			buySound.Play ();
		}
	}

	public void EquipSound(){
		if (soundEnabled) {
			equipSound.Play ();
		}
	}
}

/*
 * Keeps a settings panel's sound and music toggle sprites and its login label in step with a
 * MenuSoundManager. Awake and DecoratePanel copy the manager's soundEnabled and musicEnabled into
 * this panel's own fields and choose the matching sprites. The click handlers then flip only these
 * local fields and sprites, so the manager's flags stay as they were. DecoratePanel also sets the
 * label from FB.IsInitialized and FB.IsLoggedIn.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;

public class SettingsPanelController : MonoBehaviour {

	public Sprite musicOn, musicOff, soundOn, soundOff;
	public Button buttonSound;
	public Button buttonMusic;
	public Text loginButtonText;

	public MenuSoundManager menuSoundManager;
	public bool musicEnabled;
	public bool soundEnabled;

	void Awake () {

		if (menuSoundManager.soundEnabled) {
			this.buttonSound.image.overrideSprite = soundOn;
			soundEnabled = true;
		} else {
			this.buttonSound.image.overrideSprite = soundOff;
			soundEnabled = false;
		}
		if (menuSoundManager.musicEnabled) {
			this.buttonMusic.image.overrideSprite = musicOn;
			musicEnabled = true;
		} else {
			this.buttonMusic.image.overrideSprite = musicOff;
			musicEnabled = false;
		}
		
	}

	/// <summary>
	/// Flips only the local music flag and its sprite; menuSoundManager.musicEnabled is not written
	/// here.
	/// </summary>
	public void MusicClick()
	{
		if(musicEnabled)
		{
			this.buttonMusic.image.overrideSprite = musicOff;
			musicEnabled = false;
		}
		else
		{
			this.buttonMusic.image.overrideSprite = musicOn;
			musicEnabled = true;
		}
	}
	
	/// <summary>
	/// Like MusicClick: only the local flag and sprite change.
	/// </summary>
	public void SoundClick()
	{
		if(soundEnabled)
		{
			this.buttonSound.image.overrideSprite = soundOff;
			soundEnabled = false;
		}
		else
		{
			this.buttonSound.image.overrideSprite = soundOn;

			soundEnabled = true;
		}
	}

	/// <summary>
	/// isLogOut is not read. Each call reloads both flags from the manager, so any local toggles
	/// made by the click handlers are overwritten.
	/// </summary>
	public void DecoratePanel (bool isLogOut) {
		if (menuSoundManager.soundEnabled) {
			this.buttonSound.image.overrideSprite = soundOn;
			soundEnabled = true;
		} else {
			this.buttonSound.image.overrideSprite = soundOff;
			soundEnabled = false;
		}
		if (menuSoundManager.musicEnabled) {
			this.buttonMusic.image.overrideSprite = musicOn;
			musicEnabled = true;
		} else {
			this.buttonMusic.image.overrideSprite = musicOff;
			musicEnabled = false;
		}
		// Starts from "Log in" so the label is set even when FB.IsInitialized is false.
		loginButtonText.text = "Log in";
		if (FB.IsInitialized) {
			if (FB.IsLoggedIn) {
				loginButtonText.text = "Log out";
			} else {
				loginButtonText.text = "Log in";
			}
		} 
	}
}

/*
 * Toggles the music on or off, saving the choice under the "Music" PlayerPrefs key (0 off, 1 on)
 * and showing the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleMusicButton : MonoBehaviour {

	public Sprite musicOn,musicOff;

	void Awake(){
		// GetInt returns 0 for a missing key, so a first run shows the off sprite.
		if(PlayerPrefs.GetInt ("Music") == 0)
			this.GetComponent<Image>().sprite=musicOff;
		else
			this.GetComponent<Image>().sprite=musicOn;
	}

	public void MusicButtonPressed(){
		if(LevelManager.music){
			if(LevelManager.sound)
				SoundManager.buttonClick.Play();
			LevelManager.music = false;
			PlayerPrefs.SetInt ("Music" , 0);
			// Muting sets the volume to 0 and does not stop the theme.
			SoundManager.mainTheme.volume = 0f;
			this.GetComponent<Image>().sprite=musicOff;
		} else {
			if(LevelManager.sound)
				SoundManager.buttonClick.Play();
			LevelManager.music = true;
			PlayerPrefs.SetInt ("Music" , 1);
			// A theme still playing at volume 0 is raised to 0.27. Otherwise the theme is started
			// at its current volume.
			if(SoundManager.mainTheme.isPlaying)
				SoundManager.mainTheme.volume = 0.27f;
			else
				SoundManager.mainTheme.Play();
			this.GetComponent<Image>().sprite=musicOn;
		}
	}
}

/*
 * Pauses the game through three routes: the application pause message, the PauseGame button
 * handler and the Escape key. Each route sets LevelManager.gamePaused, shows the pause menu in
 * place of the menu holding this button, sets timeScale to 0, stops the running sound and lowers
 * the theme volume. Each also stops the audio of children tagged "Car" or named "StreetWell2"
 * under the obstacles pool. UnpauseGameButton undoes these steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour {
	public MenuManager menuManager;
	public GameObject menu; 

	void OnApplicationPause() {
		// Skipped when the game is already paused, has not started, or the tutorial is open.
		if(!LevelManager.gamePaused && LevelManager.gameStarted && !LevelManager.tutorialOpened){
			// Forces a full garbage collection while gameplay is about to freeze.
			System.GC.Collect();
			LevelManager.gamePaused = true;
			if(LevelManager.gamePaused){
				menuManager.ShowMenu(menu);
				// The menu being closed is the Menu on this button's parent.
				menuManager.CloseMenu(transform.parent.gameObject.GetComponent<Menu>());
				if(LevelManager.sound)
					SoundManager.showPopup.Play();
				// Scaled deltaTime becomes 0 and FixedUpdate stops, so camera tracking and coin
				// magnet movement halt.
				Time.timeScale = 0;
				if(SoundManager.runningSound.isPlaying)
					SoundManager.runningSound.Stop();
				if(SoundManager.mainTheme.isPlaying && LevelManager.music)
					SoundManager.mainTheme.volume = 0.12f;

				if(LevelManager.sound){
					// Walks each child of obstaclesPool and then that child's own children,
					// stopping only audio sources that are enabled.
					foreach(Transform enemy in LevelManager.levelManager.obstaclesPool.transform){
						foreach(Transform child in enemy.transform){
							if(child.gameObject.tag == "Car" && child.gameObject.GetComponent<AudioSource>().enabled)
								child.gameObject.GetComponent<AudioSource>().Stop();
							else if(child.gameObject.name == "StreetWell2" && child.gameObject.GetComponent<AudioSource>().enabled)
								child.gameObject.GetComponent<AudioSource>().Stop();
						}
					}
				}
			}
		}
	}

	public void PauseGame(){
		// Unlike the other two routes, this one does not check gamePaused, so calling it while
		// paused repeats the steps.
		if(LevelManager.gameStarted && !LevelManager.tutorialOpened){
			System.GC.Collect();
			LevelManager.gamePaused = true;
			if(LevelManager.gamePaused){
				menuManager.ShowMenu(menu);
				menuManager.CloseMenu(transform.parent.gameObject.GetComponent<Menu>());
				if(LevelManager.sound)
					SoundManager.showPopup.Play();
				Time.timeScale = 0;
				if(SoundManager.runningSound.isPlaying)
					SoundManager.runningSound.Stop();
				if(SoundManager.mainTheme.isPlaying && LevelManager.music)
					SoundManager.mainTheme.volume = 0.12f;

				if(LevelManager.sound){
					foreach(Transform enemy in LevelManager.levelManager.obstaclesPool.transform){
						foreach(Transform child in enemy.transform){
							if(child.gameObject.tag == "Car" && child.gameObject.GetComponent<AudioSource>().enabled)
								child.gameObject.GetComponent<AudioSource>().Stop();
							else if(child.gameObject.name == "StreetWell2" && child.gameObject.GetComponent<AudioSource>().enabled)
								child.gameObject.GetComponent<AudioSource>().Stop();
							}
						}
					}
				}
			}
		}

	void Update(){
		// The Escape route does not force a collection and stops the obstacle audio sources
		// without checking whether they are enabled.
		if (Input.GetKeyDown(KeyCode.Escape) && !LevelManager.gamePaused && LevelManager.gameStarted && !LevelManager.tutorialOpened){
			LevelManager.gamePaused = true;
			menuManager.ShowMenu(menu);
			menuManager.CloseMenu(transform.parent.gameObject.GetComponent<Menu>());
			if(LevelManager.sound)
				SoundManager.showPopup.Play();
			Time.timeScale = 0;
			if(SoundManager.runningSound.isPlaying)
				SoundManager.runningSound.Stop();
			if(SoundManager.mainTheme.isPlaying && LevelManager.music)
				SoundManager.mainTheme.volume = 0.12f;

			if(LevelManager.sound){
				foreach(Transform enemy in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform child in enemy.transform){
						if(child.gameObject.tag == "Car")
							child.gameObject.GetComponent<AudioSource>().Stop();
						else if(child.gameObject.name == "StreetWell2")
							child.gameObject.GetComponent<AudioSource>().Stop();
					}
				}
			}
		}
	}
}

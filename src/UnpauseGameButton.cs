/*
 * Labels the pause menu with the selected mission and resumes the game from a button press or
 * Escape. Resuming undoes PauseButton's steps: it clears gamePaused, swaps the menus, restarts the
 * running and obstacle sounds, raises the theme volume and sets timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnpauseGameButton : MonoBehaviour {

	public MenuManager menuManager;
	public GameObject menu;
	public Text levelTextShade,levelText;

	void Awake(){
		// missionSelected 0 shows "Tutorial", 99 shows "Endless", and any other value n shows
		// "Level n", so 3 gives "Level 3".
		if (RunnerGameManager.missionSelected == 0) {
			levelText.text = "Tutorial";
			levelTextShade.text = "Tutorial";
		} else if (RunnerGameManager.missionSelected == 99) {
			levelText.text = "Endless";
			levelTextShade.text = "Endless";
		} else {
			levelText.text = "Level " + RunnerGameManager.missionSelected.ToString();
			levelTextShade.text = "Level " + RunnerGameManager.missionSelected.ToString();
		}
	}

	public void UnpauseGame(){
		LevelManager.gamePaused = false;
		if(!LevelManager.gamePaused){
			if(LevelManager.sound)
				SoundManager.buttonClick.Play();
			menuManager.ShowMenu(menu);
			menuManager.CloseMenu(transform.parent.gameObject.GetComponent<Menu>());
			if(LevelManager.sound)
				SoundManager.hidePopup.Play();
			if(LevelManager.sound)
				SoundManager.runningSound.Play();
			if(SoundManager.mainTheme.isPlaying && LevelManager.music)
				SoundManager.mainTheme.volume = 0.4f;

			if(LevelManager.sound){
				// Only enabled sources under the obstacles pool that are tagged "Car" or named
				// "StreetWell2" are restarted, the same set PauseButton stops.
				foreach(Transform enemy in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform child in enemy.transform){
						if(child.gameObject.tag == "Car" && child.gameObject.GetComponent<AudioSource>().enabled)
							child.gameObject.GetComponent<AudioSource>().Play();
						else if(child.gameObject.name == "StreetWell2" && child.gameObject.GetComponent<AudioSource>().enabled)
							child.gameObject.GetComponent<AudioSource>().Play();
					}
				}
			}
			// Time resumes only after the menus and sounds have been restored.
			Time.timeScale = 1;
		}
	}

	void Update(){
		// Escape resumes the game only while it is paused and after the game has started.
		if (Input.GetKeyDown(KeyCode.Escape) && LevelManager.gamePaused && LevelManager.gameStarted){
			UnpauseGame();
		}
	}
}

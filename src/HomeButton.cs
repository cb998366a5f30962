/*
 * Returns from a run to scene index 1. Collected coins are banked only if the player died, and
 * endless mode records distance×2 plus points (distance 300, points 50 gives 650).
 */
using UnityEngine;

public class HomeButton : MonoBehaviour {

	public void GoBackToMainMenu(){

		RunnerGameManager.menuDirection = true;
		if(LevelManager.sound){
			SoundManager.buttonClick.Play();
		}
		if(LevelManager.gamePaused){
			Time.timeScale = 1;
		}
		if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().dead) {
			RunnerGameManager.coins = RunnerGameManager.coins + LevelManager.coinsCollected;		
		}
		
		if (LevelManager.endless) {
			RunnerGameManager.SetLevelPoints(RunnerGameManager.missionSelected,(LevelManager.distance*2) + LevelManager.points);	
		}
		LoadingCanvasController.instance.GetComponent<Canvas>().enabled = true;
		LoadingCanvasController.instance.ShowLoadingCanvas ();

		Application.LoadLevel (1);
	}
}

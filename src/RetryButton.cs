/*
 * Restarts a run from its button: plays the click if sound is on, banks coins if the player died,
 * saves the endless score, clears pause and time scale, then reloads the Level scene.
 */
using UnityEngine;

public class RetryButton : MonoBehaviour {


	public void RestartGame () {

        if (LevelManager.sound)
        {
            SoundManager.buttonClick.Play();
        }


        // So that the countdown text doesn't appear when the Level is loaded.
        LevelManager.gameStarted = false;

        // Coins collected
        if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().dead)
        {
            RunnerGameManager.coins += LevelManager.coinsCollected;
        }
        // Saved score is distance doubled plus points, so distance 100 and points 30 record 230.
        if (LevelManager.endless)
        {
            // Save the points of the mission we are currently playing.
            RunnerGameManager.SetLevelPoints(RunnerGameManager.missionSelected, LevelManager.distance*2 + LevelManager.points);
        }

        LevelManager.gamePaused = false;
        LevelManager.canStartRun = true;
        // A paused game may have scale 0; resetting it before loading keeps the new run moving.
        Time.timeScale = 1;

        RunnerGameManager.lastLevel = Application.loadedLevel;
        Application.LoadLevel("Level");

	}
}

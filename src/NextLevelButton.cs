/*
 * Ends a mission and returns to scene 1 with the mission menu shown. The next mission unlocks only
 * when the selected one is the highest unlocked, and distance×2 plus points is saved.
 */
using UnityEngine;

public class NextLevelButton : MonoBehaviour {

	public void NextLevelClicked(){		

		if (RunnerGameManager.missionSelected == RunnerGameManager.missionUnlocked) {
			RunnerGameManager.missionUnlocked++;
		}
		if(LevelManager.sound){
			SoundManager.buttonClick.Play();
		}
		RunnerGameManager.SetLevelPoints (RunnerGameManager.missionSelected, (LevelManager.distance*2) + LevelManager.points);
		RunnerGameManager.menuDirection = true;
		RunnerGameManager.showMissionMenu = true;
		LoadingCanvasController.instance.ShowLoadingCanvas ();
		Application.LoadLevel (1);
	}

}

/*
 * Pauses the game when the player enters this trigger and shows the power-ups tutorial panel. The
 * next press of mouse button 0 hides it, plays the fade animation and sets both Time.timeScale and
 * LevelManager.timescale back to 1.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld.Example;
public class DoubleCoinsTutorial : MonoBehaviour
{
    bool doubleCoinsTutVisible;
    private void DoubleCoinsTutorialShow() {
        LevelManager.tutorialOpened = true;
        LevelManager.levelManager.tutorialPowerUps.SetActive(true);
        LevelManager.levelManager.gamePanelAnimator.Play("PowerUpsTutorial");
        LevelManager.timescale = 0f;
        Time.timeScale = 0f;
        doubleCoinsTutVisible = true;
    }

    private void DoubleCoinsTutorialHide() {
        doubleCoinsTutVisible = false;
        LevelManager.timescale = 1f;
        Time.timeScale = 1f;
        LevelManager.levelManager.tutorialPowerUps.SetActive(false);
        LevelManager.levelManager.gamePanelAnimator.Play("FadeFromBlack");
        LevelManager.tutorialOpened = false;
    }
    private void OnTriggerEnter(Collider coll) {
        // The visible check stops a repeat entry from replaying the panel animation while the
        // panel is already open.
        if (coll.tag == "Player" && !doubleCoinsTutVisible) {

            DoubleCoinsTutorialShow();

        }
    }
    private void Update() {
        if (Input.GetMouseButtonDown(0) && doubleCoinsTutVisible) {
            DoubleCoinsTutorialHide();

        }
    }
}

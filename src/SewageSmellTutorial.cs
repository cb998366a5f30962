/*
 * Pauses the game when the player enters this trigger and shows the sewage smell tutorial panel.
 * The next press of mouse button 0 hides it, plays the fade animation and sets both Time.timeScale
 * and LevelManager.timescale back to 1.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld.Example;
public class SewageSmellTutorial : MonoBehaviour
{
    bool sewageSmellVisible;
    private void SewageSmellTutorialShow() {
        LevelManager.tutorialOpened = true;
        LevelManager.levelManager.tutorialSewageSmell.SetActive(true);
        LevelManager.levelManager.gamePanelAnimator.Play("SewageSmellTutorial");
        LevelManager.timescale = 0f;
        Time.timeScale = 0f;
        sewageSmellVisible = true;
    }

    private void SewageSmellTutorialHide() {
        sewageSmellVisible = false;
        LevelManager.timescale = 1f;
        Time.timeScale = 1f;
        LevelManager.levelManager.tutorialSewageSmell.SetActive(false);
        LevelManager.levelManager.gamePanelAnimator.Play("FadeFromBlack");
        LevelManager.tutorialOpened = false;
    }
    private void OnTriggerEnter(Collider coll) {
        // The visible check stops a repeat entry from replaying the panel animation while the
        // panel is already open.
        if (coll.tag == "Player" && !sewageSmellVisible) {

            SewageSmellTutorialShow();

        }
    }
    private void Update() {
        if (Input.GetMouseButtonDown(0) && sewageSmellVisible) {
            SewageSmellTutorialHide();

        }
    }
}

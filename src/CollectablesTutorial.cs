/*
 * Pauses the game when the player enters this trigger and shows the outfit tutorial panel, then
 * resumes on the next press of mouse button 0. Show sets both Time.timeScale and the shared
 * LevelManager.timescale to 0 and raises LevelManager.tutorialOpened. Hide puts both scales back
 * to 1, hides the panel, plays the fade animation and empties the shared tutorial text and its
 * shade.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld.Example;

public class CollectablesTutorial : MonoBehaviour
{

    /// <summary>
    /// Set only by Show and cleared by Hide, so Update ignores clicks unless this panel is up.
    /// </summary>
    bool collectablesTutVisible;
    private void CollectablesTutorialShow() {
        Time.timeScale = 0f;
        LevelManager.timescale = 0f;
        collectablesTutVisible = true;
        LevelManager.levelManager.tutorialOutfit.SetActive(true);
        LevelManager.tutorialOpened = true;
        LevelManager.levelManager.gamePanelAnimator.Play("OutfitTutorial");
    }
    private void CollectablesTutorialHide() {
        collectablesTutVisible = false;
        Time.timeScale = 1f;
        LevelManager.timescale = 1f;
        LevelManager.levelManager.tutorialOutfit.SetActive(false);
        LevelManager.levelManager.gamePanelAnimator.Play("FadeFromBlack");
        LevelManager.tutorialOpened = false;
        LevelManager.levelManager.tutorialText.text = string.Empty;
        LevelManager.levelManager.tutorialTextShade.text = string.Empty;
    }
    private void OnTriggerEnter(Collider coll) {
        if (coll.tag == "Player") {

            CollectablesTutorialShow();             

		}
	}
    private void Update() {
        if (Input.GetMouseButtonDown(0) && collectablesTutVisible) {
            CollectablesTutorialHide(); 
        }
    }
}

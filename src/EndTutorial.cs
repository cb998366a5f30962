/*
 * Freezes Time.timeScale when the player enters this trigger. On the next press of mouse button 0
 * it sets both time scales back to 1 and clears the tutorial flag on the Player object's
 * PlayerControlls.
 */
using UnityEngine;


public class EndTutorial : MonoBehaviour
{
    bool endTutorialTutVisible;

    private void EndTutorialShow() {
        endTutorialTutVisible = true;
        Time.timeScale = 0f;
    }

    private void EndTutorialHide() {
        endTutorialTutVisible = false;
        Time.timeScale = 1f;
        LevelManager.timescale = 1f;
        GameObject.Find("Player").GetComponent<PlayerControlls>().tutorial = false;
    }
    private void OnTriggerEnter(Collider coll) {
        if (coll.tag == "Player") {

            EndTutorialShow();


        }
    }
    private void Update() {
        if (Input.GetMouseButtonDown(0) && endTutorialTutVisible) {
            EndTutorialHide();
        }
    }
}

/*
 * Teaches the down swipe. Entering the trigger disables it, shows the hand, the trail and a hint
 * worded by invertedControlsActive, sets LevelManager.timescale to 0 and arms canSlide. Update
 * follows each press of mouse button 0. A downward swipe slides the player, or jumps when controls
 * are inverted, then restores both time scales and hides the tutorial UI.
 */
using UnityEngine;

public class SlideTutorial : MonoBehaviour
{
	float fingerStartTime = 0.0f;
	Vector3 fingerStartPos = Vector3.zero;
	bool isSwipe = false;
	/// <summary>
	/// Distances are in ControlsCamera world units and times in scaled Time.time, so while
	/// Time.timeScale is 0 only the distance limit can reject a swipe.
	/// </summary>
	float minSwipeDist = 0.5f;
	float maxSwipeTime = 0.7f;
	GameObject player;
	bool canSlide;
	Camera controlsCamera;
	void Awake()
	{
		player = GameObject.Find("Player");
		controlsCamera = GameObject.Find("ControlsCamera").camera;
	}
	void OnTriggerEnter(Collider coll) {
		if (coll.tag == "Player") {
			// A disabled collider raises no trigger events, so the tutorial runs only once.
			collider.enabled = false;
            if (!LevelManager.levelManager.player.GetComponent<PlayerControlls>().invertedControlsActive) {
                LevelManager.levelManager.gamePanelAnimator.SetTrigger("SlideTutorial");
                LevelManager.levelManager.tutorialHand.SetActive(true);
                LevelManager.levelManager.tutorialSwipeTrail.SetActive(true);
                LevelManager.levelManager.tutorialText.text = "Swipe down to slide";
                LevelManager.levelManager.tutorialTextShade.text = "Swipe down to slide";
            }
            else {
                LevelManager.levelManager.gamePanelAnimator.SetTrigger("SlideTutorial");
                LevelManager.levelManager.tutorialHand.SetActive(true);
                LevelManager.levelManager.tutorialSwipeTrail.SetActive(true);
                LevelManager.levelManager.tutorialText.text = "Swipe down to jump";
                LevelManager.levelManager.tutorialTextShade.text = "Swipe down to jump";
            }
			LevelManager.tutorialOpened = true;
			LevelManager.timescale = 0f;
            canSlide = true;
		}
	}
	void Update()
	{
        if (Input.GetMouseButtonDown(0)) {
            isSwipe = true;
            fingerStartTime = Time.time;
            fingerStartPos = controlsCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        if (Input.GetMouseButton(0) && isSwipe && canSlide) {

            float gestureTime = Time.time - fingerStartTime;
            float gestureDist = (controlsCamera.ScreenToWorldPoint(Input.mousePosition) - fingerStartPos).magnitude;
            // If the game has not started or the player is dead, isSwipe stays true and later
            // frames keep rechecking the same press.
            if (gestureTime < maxSwipeTime && gestureDist > minSwipeDist && LevelManager.gameStarted && !player.GetComponent<PlayerControlls>().dead) {

                // The Vector2 drops z and the larger axis wins: (0.1, -0.7) gives (0, -1), a down
                // swipe, and a tie counts as vertical.
                Vector2 direction = controlsCamera.ScreenToWorldPoint(Input.mousePosition) - fingerStartPos;

                Vector2 swipeType = Vector2.zero;

                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
                    swipeType = Vector2.right * Mathf.Sign(direction.x);
                }
                else {
                    swipeType = Vector2.up * Mathf.Sign(direction.y);
                }
                if (swipeType.y != 0) {
                    // Only a downward swipe ends the tutorial; up and sideways swipes leave
                    // canSlide set.
                    if (swipeType.y < 0) {
                        // Both scales go back to 1 before either branch, so the slide or the jump
                        // starts at normal speed.
                        Time.timeScale = 1f;
                        LevelManager.timescale = 1f;
                        if (!LevelManager.levelManager.player.GetComponent<PlayerControlls>().invertedControlsActive) {
                            LevelManager.slidesNumber++;
                            // The slide swaps the normal collider for the sliding one and records
                            // when the slide began.
                            player.GetComponent<PlayerControlls>().slideStartTime = Time.time;
                            player.GetComponent<PlayerControlls>().playerCollider.SetActive(false);
                            player.GetComponent<PlayerControlls>().slidingCollider.SetActive(true);
                            player.GetComponent<PlayerControlls>().anim.SetTrigger("Slide");
                            StartCoroutine(LevelManager.levelManager.player.GetComponent<PlayerControlls>().ChaserAction("D"));
                        }
                        else {
                            // With inverted controls the down swipe jumps instead: the added -vy +
                            // jumpStrength leaves vertical velocity at exactly jumpStrength.
                            player.rigidbody.velocity += new Vector3(0, -player.rigidbody.velocity.y + player.GetComponent<PlayerControlls>().jumpStrength, 0);

                            player.GetComponent<PlayerControlls>().anim.SetBool("Sliding", false);
                            player.GetComponent<PlayerControlls>().anim.SetTrigger("Jump");
                            isSwipe = false;
                            LevelManager.jumpsNumber++;
                            StartCoroutine(LevelManager.levelManager.player.GetComponent<PlayerControlls>().ChaserAction("U"));
                        }
                        // Clearing isSwipe for both branches means the press that fired the action
                        // cannot fire it a second time.
                        isSwipe = false;
                        canSlide = false;
                        player.GetComponent<PlayerControlls>().PlaySlideSound();
                        LevelManager.levelManager.tutorialText.text = string.Empty;
                        LevelManager.levelManager.tutorialTextShade.text = string.Empty;
                        LevelManager.tutorialOpened = false;
                        LevelManager.levelManager.tutorialHand.SetActive(false);
                        LevelManager.levelManager.tutorialSwipeTrail.SetActive(false);
                        LevelManager.levelManager.gamePanelAnimator.SetTrigger("BackFromTutorial");
                    }
                }
            }
            // While armed and held, maps lane -1 or lower to -lanesDistance, lane 0 to 0 and any
            // lane above 0 to +lanesDistance.
            if (player.GetComponent<PlayerControlls>().currentLane <= -1) {
                player.GetComponent<PlayerControlls>().xPosition = -player.GetComponent<PlayerControlls>().lanesDistance;
            }
            else if (player.GetComponent<PlayerControlls>().currentLane == 0) {
                player.GetComponent<PlayerControlls>().xPosition = 0;
            }
            else {
                player.GetComponent<PlayerControlls>().xPosition = player.GetComponent<PlayerControlls>().lanesDistance;
            }
        }


	}
}

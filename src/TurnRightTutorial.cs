/*
 * Pauses play when the player reaches this trigger and shows a "swipe right" prompt. The prompt's
 * text depends on whether inverted controls are active. It then waits for a rightward swipe, which
 * moves the player one lane and resumes play. OnTriggerEnter arms the gesture through
 * canSwipeRight and sets LevelManager.timescale to 0. Update times each press from mouse-down
 * against the controls camera. Once a fast, long enough right swipe is seen, Update changes the
 * lane, restores both time scales, clears the prompt and disarms itself so later swipes are
 * ignored here.
 */
using UnityEngine;

public class TurnRightTutorial : MonoBehaviour
{

		/// <summary>
		/// A swipe only counts if it covers minSwipeDist within this many seconds of the press.
		/// </summary>
		private float maxSwipeTime = 0.7f;

		/// <summary>
		/// Measured in world units through the controls camera's ScreenToWorldPoint, not in screen
		/// pixels.
		/// </summary>
		private float minSwipeDist = 0.5f;


		private Vector3 fingerStartPos = Vector3.zero;


		private float fingerStartTime;


		private bool isSwipe;


		private GameObject player;


		private Camera controlsCamera;


		/// <summary>
		/// True only between entering the trigger and completing the swipe. While it is false,
		/// Update never looks at the drag, so ordinary swipes elsewhere are left to other input
		/// code.
		/// </summary>
		private bool canSwipeRight;


		private void Awake ()
		{
				// Both objects must exist under these exact names when Awake runs. GameObject.Find
				// returns null otherwise.
				player = GameObject.Find ("Player");	
				controlsCamera = GameObject.Find ("ControlsCamera").camera;
		}

		private void OnTriggerEnter (Collider coll)
		{
				// Both branches fire the same animator trigger and show the same hand and trail.
				// Only the prompt text differs.
				if (coll.tag == "Player") {
						if (LevelManager.levelManager.player.GetComponent<PlayerControlls> ().invertedControlsActive == false) {
								LevelManager.levelManager.gamePanelAnimator.SetTrigger ("TurnRightTutorial");
								LevelManager.levelManager.tutorialHand.SetActive (true);
								LevelManager.levelManager.tutorialSwipeTrail.SetActive (true);

								LevelManager.levelManager.tutorialText.text = "Swipe right to change side";
								LevelManager.levelManager.tutorialTextShade.text = "Swipe right to change side";
						} else {
								LevelManager.levelManager.gamePanelAnimator.SetTrigger ("TurnRightTutorial");
								LevelManager.levelManager.tutorialHand.SetActive (true);
								LevelManager.levelManager.tutorialSwipeTrail.SetActive (true);

								LevelManager.levelManager.tutorialText.text = "Swipe right to go left";
								LevelManager.levelManager.tutorialTextShade.text = "Swipe right to go left";
						}

						// Update puts these static values back to false and 1 once the swipe
						// succeeds.
						LevelManager.tutorialOpened = true;
						LevelManager.timescale = 0f;

						canSwipeRight = true;
				}
		}

		private void Update ()
		{
				// Every press resets the timer and start point, even before the tutorial is armed,
				// so each gesture is measured from its own press.
				if (Input.GetMouseButtonDown (0)) {
						isSwipe = true;
						fingerStartTime = Time.time;
						fingerStartPos = controlsCamera.ScreenToWorldPoint (Input.mousePosition);
				}
		
				// Checked on every frame the button is held, so the swipe is recognised mid-drag
				// as soon as it qualifies rather than on release.
				if (Input.GetMouseButton (0) && isSwipe == true && canSwipeRight == true) {
					
						float gestureTime = Time.time - fingerStartTime;
						// Example: press at t = 2.0, now t = 2.4, moved 0.8 units. 0.4 < 0.7 and
						// 0.8 > 0.5, so the gesture qualifies.
						float gestureDist = (controlsCamera.ScreenToWorldPoint (Input.mousePosition) - fingerStartPos).magnitude;
			
						if (gestureTime < maxSwipeTime && gestureDist > minSwipeDist && LevelManager.gameStarted == true && player.GetComponent<PlayerControlls> ().dead == false) {
								// The implicit Vector3 to Vector2 conversion drops z.
								Vector2 direction = controlsCamera.ScreenToWorldPoint (Input.mousePosition) - fingerStartPos;

								Vector2 swipeType = Vector2.zero;

								// The dominant axis wins. A direction of (0.8, 0.3) gives
								// swipeType (1, 0). An exact tie counts as vertical.
								if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) {
										swipeType = Vector2.right * Mathf.Sign (direction.x);		
								} else {
										swipeType = Vector2.up * Mathf.Sign (direction.y);
								}

								// Only a rightward horizontal swipe ends the tutorial. Left, up or
								// down swipes leave canSwipeRight true and the prompt open.
								if (swipeType.x != 0) {
										if (swipeType.x > 0) {
											
												if (player.GetComponent<PlayerControlls> ().invertedControlsActive == false) {
														// Lanes run from -1 to 1. At lane 1 the lane does
														// not change, but the lane-change animation still
														// fires when grounded. With inverted controls, the
														// same right swipe moves the player left instead.
														if (player.GetComponent<PlayerControlls> ().currentLane < 1) {
																player.GetComponent<PlayerControlls> ().currentLane++;
																StartCoroutine (LevelManager.levelManager.player.GetComponent<PlayerControlls> ().ChaserAction ("R"));
														}

														if (player.GetComponent<PlayerControlls> ().grounded) {
																player.GetComponent<PlayerControlls> ().anim.SetTrigger ("ChangeLaneRight");
														}
												} else {
														if (player.GetComponent<PlayerControlls> ().currentLane > -1) {
																player.GetComponent<PlayerControlls> ().currentLane--;
																StartCoroutine (LevelManager.levelManager.player.GetComponent<PlayerControlls> ().ChaserAction ("L"));
														}

														if (player.GetComponent<PlayerControlls> ().grounded) {
																player.GetComponent<PlayerControlls> ().anim.SetTrigger ("ChangeLaneLeft");
														}
												}

												// Clearing isSwipe forces a new press before any
												// further gesture. Clearing canSwipeRight stops this
												// block from running again.
												isSwipe = false;
												canSwipeRight = false;
											
												Time.timeScale = 1f;
												LevelManager.timescale = 1f;

												LevelManager.levelManager.tutorialText.text = string.Empty;
												LevelManager.levelManager.tutorialTextShade.text = string.Empty;

												LevelManager.tutorialOpened = false;

												LevelManager.levelManager.gamePanelAnimator.SetTrigger ("BackFromTutorial");

												LevelManager.levelManager.tutorialHand.SetActive (false);
												LevelManager.levelManager.tutorialSwipeTrail.SetActive (false);
										} 
								}	
						}

						// Maps the lane to a horizontal position: -1 gives -lanesDistance, 0 gives
						// 0, 1 gives +lanesDistance. It also runs on the frame the swipe
						// completes, so xPosition matches the new lane.
						if (player.GetComponent<PlayerControlls> ().currentLane <= -1) {
								player.GetComponent<PlayerControlls> ().xPosition = -player.GetComponent<PlayerControlls> ().lanesDistance;
						} else if (player.GetComponent<PlayerControlls> ().currentLane == 0) {
								player.GetComponent<PlayerControlls> ().xPosition = 0f;
						} else {
								player.GetComponent<PlayerControlls> ().xPosition = player.GetComponent<PlayerControlls> ().lanesDistance;
						}
				}
		}


}

/*
 * Teaches the left swipe. Entering the trigger shows the hand, the trail and a hint worded by
 * invertedControlsActive, sets LevelManager.timescale to 0 and arms canSwipeLeft. Update follows
 * each press of mouse button 0. A leftward swipe moves the player one lane left, or right when
 * controls are inverted, then restores the time scales and hides the tutorial UI. At the end of
 * every frame, armed or not, Time.timeScale is eased toward LevelManager.timescale.
 */
using UnityEngine;

public class TurnLeftTutorial : MonoBehaviour
{
	float fingerStartTime = 0.0f;
	Vector3 fingerStartPos = Vector3.zero;
	bool isSwipe = false;
	float minSwipeDist = 0.5f;
	/// <summary>
	/// Distances are in ControlsCamera world units and times in scaled Time.time, so once the
	/// easing has reached 0 only the distance limit can reject a swipe.
	/// </summary>
	float maxSwipeTime = 0.7f;
	bool canSwipeLeft;
	Camera controlsCamera;
	void Awake()
	{
		controlsCamera = GameObject.Find("ControlsCamera").camera;
	}
	void OnTriggerEnter(Collider coll)
	{		

		if (coll.tag == "Player")
		{
			if (!LevelManager.levelManager.player.GetComponent<PlayerControlls>().invertedControlsActive)
			{
				LevelManager.levelManager.gamePanelAnimator.SetTrigger("TurnLeftTutorial");
				LevelManager.levelManager.tutorialHand.SetActive(true);
				LevelManager.levelManager.tutorialSwipeTrail.SetActive(true);
				LevelManager.levelManager.tutorialText.text = "Swipe left to change side";
				LevelManager.levelManager.tutorialTextShade.text = "Swipe left to change side";
			}
			else {
				LevelManager.levelManager.gamePanelAnimator.SetTrigger("TurnLeftTutorial");
				LevelManager.levelManager.tutorialHand.SetActive(true);
				LevelManager.levelManager.tutorialSwipeTrail.SetActive(true);
				LevelManager.levelManager.tutorialText.text = "Swipe left to go right";
				LevelManager.levelManager.tutorialTextShade.text = "Swipe left to go right";
			}
			// Only the shared target drops to 0; the easing at the end of Update then pulls
			// Time.timeScale down frame by frame.
			LevelManager.timescale = 0f;
			LevelManager.tutorialOpened = true;
			canSwipeLeft = true;   
		}

	}
	void Update()
	{
		if (Input.GetMouseButtonDown(0)) {
			isSwipe = true;
			fingerStartTime = Time.time;
			fingerStartPos = controlsCamera.ScreenToWorldPoint(Input.mousePosition);
		}
		
		if (Input.GetMouseButton(0) && isSwipe && canSwipeLeft) {
			
			float gestureTime = Time.time - fingerStartTime;
			float gestureDist = (controlsCamera.ScreenToWorldPoint(Input.mousePosition) - fingerStartPos).magnitude;
			if (gestureTime < maxSwipeTime && gestureDist > minSwipeDist && LevelManager.gameStarted && !LevelManager.levelManager.player.GetComponent<PlayerControlls>().dead) {
				
				Vector2 direction = controlsCamera.ScreenToWorldPoint(Input.mousePosition) - fingerStartPos;
				
				Vector2 swipeType = Vector2.zero;
				
				// The larger axis wins: (-0.8, 0.3) gives (-1, 0), a left swipe. A tie counts as
				// vertical and is ignored here.
				if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
					swipeType = Vector2.right * Mathf.Sign(direction.x);
				}
				else {
					swipeType = Vector2.up * Mathf.Sign(direction.y);
				}
				// Only a leftward swipe ends the tutorial; right, up and down swipes leave
				// canSwipeLeft set.
				if (swipeType.x != 0) {
					if (swipeType.x < 0) {
						if (!LevelManager.levelManager.player.GetComponent <PlayerControlls>().invertedControlsActive) {
                            // Lanes run from -1 to 1. At -1 the guard blocks the move and starts
                            // no ChaserAction, but the swipe still ends the tutorial.
                            if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane > -1)
                            {
                                LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane--;
                                StartCoroutine(LevelManager.levelManager.player.GetComponent<PlayerControlls>().ChaserAction("L"));
                            }
							// The lane-change animation plays only while grounded; the lane number
							// changes either way.
							if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().grounded)
							{
								LevelManager.levelManager.player.GetComponent<PlayerControlls>().anim.SetTrigger("ChangeLaneLeft");
							}
						}
                        else {
                            // With inverted controls the left swipe moves right, stopping at lane
                            // 1.
                            if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane < 1)
                            {
                                LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane++;
                                StartCoroutine(LevelManager.levelManager.player.GetComponent<PlayerControlls>().ChaserAction("R"));
                            }
                            if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().grounded) {
                                LevelManager.levelManager.player.GetComponent<PlayerControlls>().anim.SetTrigger("ChangeLaneRight");
                            }
                        }
                        isSwipe = false;
                        canSwipeLeft = false;
                        // Time.timeScale is set straight to 1 because the easing cannot leave 0:
                        // at scale 0, Time.deltaTime is 0, so the lerp factor is 0.
                        Time.timeScale = 1f;
                        LevelManager.timescale = 1f;
                        LevelManager.levelManager.tutorialText.text = string.Empty;
                        LevelManager.levelManager.tutorialTextShade.text = string.Empty;
                        LevelManager.tutorialOpened = false;
                        LevelManager.levelManager.gamePanelAnimator.SetTrigger("BackFromTutorial");
                        LevelManager.levelManager.tutorialHand.SetActive(false);
                        LevelManager.levelManager.tutorialSwipeTrail.SetActive(false);
					}
				}
			}
			// While armed and held, maps lane -1 or lower to -lanesDistance, lane 0 to 0 and any
			// lane above 0 to +lanesDistance.
			if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane <= -1) {
				LevelManager.levelManager.player.GetComponent<PlayerControlls>().xPosition = -LevelManager.levelManager.player.GetComponent<PlayerControlls>().lanesDistance;
			}
			else if (LevelManager.levelManager.player.GetComponent<PlayerControlls>().currentLane == 0) {
				LevelManager.levelManager.player.GetComponent<PlayerControlls>().xPosition = 0;
			}
			else {
				LevelManager.levelManager.player.GetComponent<PlayerControlls>().xPosition = LevelManager.levelManager.player.GetComponent<PlayerControlls>().lanesDistance;
			}
		}
		// Each frame moves Time.timeScale 5·deltaTime of the way to the target. At scale 1 with a
		// 0.016 s frame that is 8%, so 1 becomes 0.92. Because deltaTime shrinks with the scale,
		// the approach slows, so the snap at 0.17 finishes it at 0.
		Time.timeScale = Mathf.Lerp(Time.timeScale, LevelManager.timescale, 5 * Time.deltaTime);
		if (Time.timeScale < 0.17f) {
			Time.timeScale = 0f;
		}
	}
}

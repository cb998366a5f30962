/*
 * Drives a runner across three lanes from swipe input and physics. Update reads a mouse or touch
 * press as a swipe in ControlsCamera world space, turning horizontal swipes into lane changes and
 * vertical ones into jumps or slides, with directions reversed while inverted controls are active;
 * each action is replayed on the chaser 0.17 s later through ChaserAction. Update also starts the
 * run, expires timed power-ups, ramps the shared LevelManager.gameSpeed and caps vertical
 * velocity, while FixedUpdate sets forward velocity and ground state and MovePlayer eases x toward
 * the lane. Start must pick the chaser and camera before the other methods use them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerControlls : MonoBehaviour 
{
	/// <summary>
	/// Press position in ControlsCamera world units, so minSwipeDist below is measured in those
	/// units rather than in pixels.
	/// </summary>
	Vector3 fingerStartPos = Vector3.zero;	
	private float fingerStartTime;
	
	/// <summary>
	/// True from a press until a gesture is acted on; a jump swipe while airborne or a slide swipe
	/// during the cooldown leaves it set, so the same press can still act on later frames within
	/// maxSwipeTime.
	/// </summary>
	private bool isSwipe;
	
	/// <summary>
	/// Swipe thresholds: minimum travel in world units and maximum seconds since the press; both
	/// are checked every frame while the button is held, so a swipe fires mid-drag, not on release.
	/// </summary>
	private float minSwipeDist = 0.2f;
	private float maxSwipeTime = 0.7f;

	public float lanesDistance = 3;
	public float jumpStrength = 24;
	public float changeLaneHopStrength = 4;
	private bool pressed;
	/// <summary>
	/// Lane index kept in -1..1 by the swipe handlers; MovePlayer maps it to -lanesDistance, 0 or
	/// lanesDistance.
	/// </summary>
	public int currentLane;
	/// <summary>
	/// lastLane keeps the lane before a change until Update copies currentLane into it 0.17 s after
	/// lastLaneCounter; the counter then parks at 200000 so the copy happens once per change, and
	/// Start's 10000 keeps it from firing before any swipe.
	/// </summary>
	public int lastLane;
	public float lastLaneCounter;
	public float smooth;
	public float xPosition;
	public bool grounded = true;
	/// <summary>
	/// Starting at -0.8 makes Time.time &gt; slideStartTime + 0.7 true on the first Update, so the
	/// slide reset runs once and then parks slideStartTime 2000 s ahead.
	/// </summary>
	public float slideStartTime = -0.8f;

	private Camera controlsCamera;

	public GameObject groundCheckObject;
	public float overLapRadius;

	public float moveSpeed;
	public bool dead;
	/// <summary>
	/// Speed ramp: every updateSpeedTime whole seconds gameSpeed is multiplied by speedUpdateSpeed
	/// while it is at or below maxSpeed; speedUpdated latches so each period multiplies only once.
	/// </summary>
	public int updateSpeedTime;
	public bool speedUpdated;
	public float speedUpdateSpeed;
	public float maxSpeed;

	private bool canSlide;

	public GameObject speedUpParticle;

	public GameObject magnetCollider;
	public GameObject magnetObject;
	/// <summary>
	/// Magnet duration and start time; Update ends the magnet once Time.timeSinceLevelLoad passes
	/// their sum, and the springs, shield, double-coins, inverted-controls and speed-up fields
	/// below work the same way with their active flags.
	/// </summary>
	public float magnetTime;
	public float magnetStartTime;

	public float springsTime;
	public float springsStartTime;
	public bool springsActive;

	public float shieldTime;
	public float shieldStartTime;
	public bool shieldActive;
	public GameObject shieldObject;

	public float doubleCoinsTime;
	public float doubleCoinsStartTime;
	public bool doubleCoinsActive;

	public float invertedControlsTime;
	public float invertedControlsStartTime;
	public bool invertedControlsActive;

	public float speedUpTime;
	public float speedUpStartTime;
	public bool speedUpActive;

	public Animator anim;	
	public GameObject playerCollider;
	public GameObject slidingCollider;

	public GameObject chaser;
	public GameObject shadowObject;

	public bool tutorial;

	public GameObject puffObject;

	private string chaserActionString;

	public AudioSource jumpSound;
	public AudioSource highJumpSound;
	public AudioSource slideSound;
	public AudioSource changeLaneSound;

	/// <summary>
	/// Plays the shared running loop only when sound is on; the Stop methods run regardless of that
	/// setting.
	/// </summary>
	public void PlayRunningSound(){

		if(LevelManager.sound){
			SoundManager.runningSound.Play();
		}

	}

	public void StopRunningSound(){
		SoundManager.runningSound.Stop();
	}

	/// <summary>
	/// Stops the running and slide sounds even when sound is off, so neither keeps playing once the
	/// player leaves the ground.
	/// </summary>
	public void PlayJumpSound(){
		
		if(LevelManager.sound){
			jumpSound.Play();
		}
		
		SoundManager.runningSound.Stop();
		slideSound.Stop();
		
	}

	/// <summary>
	/// Same as PlayJumpSound but with the clip for spring-boosted jumps.
	/// </summary>
	public void PlayHighJumpSound(){
		
		if(LevelManager.sound){
			highJumpSound.Play();
		}
		
		SoundManager.runningSound.Stop();
		slideSound.Stop();
		
	}

	public void PlayChangeLaneSound(){
		if(LevelManager.sound){
			changeLaneSound.Play();
		}
	}
	
	public void StopJumpSound(){
		jumpSound.Stop();
		highJumpSound.Stop();
	}

	/// <summary>
	/// The isPlaying check keeps repeated slides from restarting the clip; running and both jump
	/// sounds are silenced either way.
	/// </summary>
	public void PlaySlideSound(){

		if(!slideSound.isPlaying){
			if(LevelManager.sound){
				slideSound.Play();
			}
		}

		SoundManager.runningSound.Stop();
		StopJumpSound();

	}

	public void StopSlideSound(){
		slideSound.Stop();
	}
	
	
	/// <summary>
	/// Resets run state and wires scene objects; Update, FixedUpdate and ChaserAction rely on
	/// controlsCamera and chaser being set here.
	/// </summary>
	void Start ()
	{
		dead = false;

		anim = GetComponent<Animator> ();
		
		currentLane = 0;
		lastLane = 0;
		lastLaneCounter = 10000;

		// Uses the legacy camera property of the object named ControlsCamera; all swipe positions
		// are projected through this camera.
		controlsCamera = GameObject.Find ("ControlsCamera").camera;

		xPosition = 0;

		speedUpdated = false;

		springsActive = false;
		shieldActive = false;
		doubleCoinsActive = false;
		invertedControlsActive = false;
		speedUpActive = false;

		canSlide = true;

		speedUpParticle.SetActive (false);

		playerCollider.SetActive (true);
		slidingCollider.SetActive (false);

		// Missions 0 and 40 set tutorial, which makes Update skip swipe handling entirely.
		if(RunnerGameManager.missionSelected == 0 || RunnerGameManager.missionSelected == 40){
			tutorial = true;
		}
		else {
			tutorial = false;
		}

		// chaserType 0 selects chaserGirl, 1 chaserMan and any other value chaserGirl2; each gets
		// a solid, non-trigger collider.
		if(LevelManager.chaserType == 0){
			chaser = LevelManager.levelManager.chaserGirl;
			chaser.collider.isTrigger = false;
		}
		else if(LevelManager.chaserType == 1){
			chaser = LevelManager.levelManager.chaserMan;
			chaser.collider.isTrigger = false;
		}
		else {
			chaser = LevelManager.levelManager.chaserGirl2;
			chaser.collider.isTrigger = false;
		}

	}
	
	/// <summary>
	/// Eases x toward the lane centre with t = smooth * deltaTime: with x 0, target 3, smooth 10
	/// and deltaTime 0.02, t is 0.2 and x becomes 0.6 this frame. Lerp clamps t at 1, so very large
	/// smooth values jump straight to the lane.
	/// </summary>
	void MovePlayer()
	{
		if(currentLane <= -1) {
			xPosition = -lanesDistance;
		} else if(currentLane == 0) {
			xPosition = 0;
		} else {
			xPosition = lanesDistance;
		}
		
		float movementX = Mathf.Lerp (transform.position.x, xPosition, smooth * Time.deltaTime);

		Vector3 pos = transform.position;
		pos.x = movementX;
		transform.position = pos;
		
		// In an outer lane past ±8.2, x is set to ±8.3; otherwise any x within 0.1 of centre snaps
		// to exactly 0, in every lane, and the next Lerp moves on from there. The distance uses
		// the same y and z, so only x counts.
		if(currentLane == -1 && transform.position.x < -8.2f){
			transform.position = new Vector3 (-8.3f,transform.position.y,transform.position.z);
		}
		else if(currentLane == 1 && transform.position.x > 8.2f){
			transform.position = new Vector3 (8.3f,transform.position.y,transform.position.z);
		}

		else {
			if(Vector3.Distance(transform.position,new Vector3(0,transform.position.y,transform.position.z)) < 0.1f){
				transform.position = new Vector3 (0,transform.position.y,transform.position.z);
			}
		}

	}

	void ChangeLastLane(){
		lastLane = currentLane;
	}
	
	/// <summary>
	/// Waits 0.17 s, then maps L, R, D, U and UU to the chaser's move methods; any other code does
	/// nothing. Each call is its own coroutine, so several can be pending at once.
	/// </summary>
	public IEnumerator ChaserAction(string s){

		yield return new WaitForSeconds (0.17f);

		switch (s){

		case "L":
			chaser.GetComponent<ChaserControls>().MoveLeft();
			break;
		
		case "R":
			chaser.GetComponent<ChaserControls>().MoveRight();
			break;

		case "D":
			chaser.GetComponent<ChaserControls>().MoveDown();
			break;
		
		case "U":
			chaser.GetComponent<ChaserControls>().MoveUp();
			break;
		
		case "UU":
			chaser.GetComponent<ChaserControls>().MoveUpSprings();
			break;
		}

	}
	
	/// <summary>
	/// Forward speed is moveSpeed * gameSpeed, or (moveSpeed + 60) * gameSpeed during speed-up: 20
	/// and 1.5 give 30, or 120 boosted. x and y velocity are left to physics and Update.
	/// </summary>
	void FixedUpdate ()
	{
		if(LevelManager.gameStarted && !dead && !speedUpActive){
			rigidbody.velocity = new Vector3 (rigidbody.velocity.x,rigidbody.velocity.y,moveSpeed * LevelManager.gameSpeed);
		}
		else if(LevelManager.gameStarted && !dead && speedUpActive){
			rigidbody.velocity = new Vector3 (rigidbody.velocity.x,rigidbody.velocity.y,(moveSpeed+60) * LevelManager.gameSpeed);
		}

		if(LevelManager.gameStarted){
			// Counts colliders in a sphere at groundCheckObject; with the magnet collider active
			// one extra overlap is required, so a single overlap then does not count as ground.
			// Landing from the air calls PlayRunningSound.
			if (Physics.OverlapSphere (groundCheckObject.transform.position, overLapRadius).Length > 0 && !magnetCollider.activeSelf) {
				
				if(!grounded){
					PlayRunningSound();
				}
				
				grounded = true;	
				shadowObject.SetActive(true);
				
			}
			
			else if(Physics.OverlapSphere (groundCheckObject.transform.position, overLapRadius).Length > 1 && magnetCollider.activeSelf) {			
				
				if(!grounded){
					PlayRunningSound();
				}
				
				grounded = true;	
				shadowObject.SetActive(true);
			}
			else {
				grounded = false;
				shadowObject.SetActive(false);
				
			}
		}

		// Below y -10 the player is put back at y -6.8, keeping x and z.
		if(transform.position.y < -10){
			transform.position = new Vector3(transform.position.x,-6.8f,transform.position.z);
		}

		// The animator reads Grounded and vertical speed on every physics step.
		anim.SetBool ("Grounded", grounded);
		anim.SetFloat ("vSpeed", rigidbody.velocity.y);

	}

	void Update()
	{
		// A press starts a possible swipe even in the tutorial or while paused; time and distance
		// are measured from here.
		if (Input.GetMouseButtonDown(0))
		{
			isSwipe = true;
			fingerStartTime = Time.time;
			fingerStartPos = controlsCamera.ScreenToWorldPoint (Input.mousePosition);
		}		

		if (Input.GetMouseButton(0) && isSwipe && !tutorial && !LevelManager.gamePaused)
		{
			float gestureTime = Time.time - fingerStartTime;
			Vector3 gestureDist = controlsCamera.ScreenToWorldPoint (Input.mousePosition) - fingerStartPos;
			float gestureDistCm = gestureDist.magnitude;

			if (gestureTime < maxSwipeTime && gestureDistCm > minSwipeDist && LevelManager.gameStarted && !dead)
			{
				// Converting to Vector2 drops z; the larger of |x| and |y| picks the axis, so
				// (0.5, -0.3) is a right swipe and (0.2, -0.4) a down swipe, and ties count as
				// vertical.
				Vector2 direction = controlsCamera.ScreenToWorldPoint (Input.mousePosition) - fingerStartPos;

				Vector2 swipeType = Vector2.zero;

				if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {					

					swipeType = Vector2.right * Mathf.Sign(direction.x);
				}
				else {			
					swipeType = Vector2.up * Mathf.Sign(direction.y);
				}
				
				if (swipeType.x != 0)
				{
					// Right swipe: moves right, or left with inverted controls, stopping at lanes
					// 1 and -1. The lane-change animation plays only when grounded, and the chaser
					// gets the direction even when the player is already at the edge lane.
					if(swipeType.x > 0)
					{
						lastLane = currentLane;
						
						if(!invertedControlsActive){
							if(currentLane < 1){
								currentLane++;
							}
							
							if(grounded){
								anim.SetTrigger ("ChangeLaneRight");
							}

							StartCoroutine(ChaserAction("R"));
							
						}
						else{
							if(currentLane > -1){
								currentLane--;
							}
							
							if(grounded){
								anim.SetTrigger ("ChangeLaneLeft");
							}

							StartCoroutine(ChaserAction("L"));
						}


                        PlayChangeLaneSound();
						
					}
					
					else
					{
						if(!invertedControlsActive){
							
							lastLane = currentLane;
							
							if(currentLane > -1){
								currentLane--;
							}
							
							if(grounded){
								anim.SetTrigger ("ChangeLaneLeft");
							}

							StartCoroutine(ChaserAction("L"));

						}
						else{
							if(currentLane < 1){
								currentLane++;
							}
							
							if(grounded){
								anim.SetTrigger ("ChangeLaneRight");
							}
							
							StartCoroutine(ChaserAction("R"));
						}

                        PlayChangeLaneSound();						
					}
					
					// Starts the 0.17 s delay before lastLane catches up, and ends this press so
					// it changes lane only once.
					lastLaneCounter = Time.timeSinceLevelLoad;

					isSwipe = false;
				} 
				
				if (swipeType.y != 0)
				{
					// Up swipe jumps, or slides when inverted; the down-swipe branch below does
					// the reverse.
					if(swipeType.y > 0)
					{	
						if(!invertedControlsActive){
							if(grounded){
								
								// Adding -vy + strength sets vertical speed to exactly
								// jumpStrength * 1.4 with springs (33.6 for the default 24) or
								// jumpStrength without, whatever the fall speed was.
								if(springsActive){
									rigidbody.velocity += new Vector3 (0,-rigidbody.velocity.y + jumpStrength*1.4f,0);
                                    PlayHighJumpSound();
									StartCoroutine(ChaserAction("UU"));
								}
								else{
									rigidbody.velocity += new Vector3 (0,-rigidbody.velocity.y + jumpStrength,0);
                                    PlayJumpSound();
									StartCoroutine(ChaserAction("U"));
								}
								
								anim.SetTrigger ("Jump");
								
								isSwipe = false;
								
								// A jump cancels any slide: sliding is allowed again and the
								// standing collider is restored.
								canSlide = true;
								
								playerCollider.SetActive(true);
								slidingCollider.SetActive(false);

								// Shows jumps left, e.g. mission 10 after 7 jumps shows 3. At
								// exactly zero it shows 0, renames the text after the 1, 2 or 3 in
								// its parent's name and plays the parent's animation; past zero
								// the text no longer changes.
								LevelManager.jumpsNumber++;
								
								if(LevelManager.jumpsMissionText != null && LevelManager.jumpsNumberMission - LevelManager.jumpsNumber > 0){
									LevelManager.jumpsMissionText.GetComponent<Text>().text = (LevelManager.jumpsNumberMission - LevelManager.jumpsNumber).ToString();
								}
								else if(LevelManager.jumpsMissionText != null && LevelManager.jumpsNumberMission - LevelManager.jumpsNumber == 0){
									LevelManager.jumpsMissionText.GetComponent<Text>().text = "0";							
									
									if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("1")){
										LevelManager.jumpsMissionText.name = "MissionPanelText1";	
									}
									else if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("2")){
										LevelManager.jumpsMissionText.name = "MissionPanelText2";	
									}
									else if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("3")){
										LevelManager.jumpsMissionText.name = "MissionPanelText3";	
									}
									
									LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.animation.Play();
									
								}	
								

								
								// Outside endless mode every counted jump can complete the mission
								// and finish the level.
								if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed()){
									
									LevelManager.LevelFinished();
								}

							}
						}
						else{
							// Blocked until the reset in Update 0.7 s later; swaps to the sliding
							// collider and clears the lane-change animator bools before triggering
							// Slide.
							if(canSlide){
								canSlide = false;
								
								slideStartTime = Time.time;
								
								playerCollider.SetActive(false);
								slidingCollider.SetActive(true);
								
								anim.SetBool ("ChangeLaneLeft", false);
								anim.SetBool ("ChangeLaneRight", false);
								anim.SetTrigger ("Slide");
								
								
								// In the air, subtracting vy + 2 * jumpStrength sets vertical
								// speed to -2 * jumpStrength, e.g. -48, which the cap at the end
								// of Update limits to -34.8 in the same frame.
								if(!grounded){
									rigidbody.velocity -= new Vector3(0,rigidbody.velocity.y+jumpStrength*2,0);
								}

								StartCoroutine(ChaserAction("D"));

								// Slide counter follows the same remaining-count rules as the jump
								// counter.
								LevelManager.slidesNumber++;
								
								if(LevelManager.slidesMissionText != null && LevelManager.slidesNumberMission - LevelManager.slidesNumber > 0){
									LevelManager.slidesMissionText.GetComponent<Text>().text = (LevelManager.slidesNumberMission - LevelManager.slidesNumber).ToString();
								}
								else if(LevelManager.slidesMissionText != null && LevelManager.slidesNumberMission - LevelManager.slidesNumber == 0){
									LevelManager.slidesMissionText.GetComponent<Text>().text = "0";					
									if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("1")){
										LevelManager.slidesMissionText.name = "MissionPanelText1";	
									}
									else if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("2")){
										LevelManager.slidesMissionText.name = "MissionPanelText2";	
									}
									else if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("3")){
										LevelManager.slidesMissionText.name = "MissionPanelText3";	
									}
									
									LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.animation.Play();
								}	
								

								
								if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed()){
									
									LevelManager.LevelFinished();
								}

								PlaySlideSound();
								isSwipe = false;

							}
						}
						
						// After any vertical swipe, animator layer 1 is switched off if its weight
						// is above 0.9.
						if(anim.GetLayerWeight(1)>0.9f){
							anim.SetLayerWeight(1,0);
						}
						
					} 
					else 
					{
						// Down swipe: slide normally, jump when inverted, with the same effects as
						// the up-swipe branches.
						if(!invertedControlsActive){
							if(canSlide){
								canSlide = false;
								
								slideStartTime = Time.time;
								
								playerCollider.SetActive(false);
								slidingCollider.SetActive(true);
								
								anim.SetBool ("ChangeLaneLeft", false);
								anim.SetBool ("ChangeLaneRight", false);
								anim.SetTrigger ("Slide");
								
								if(!grounded){
									rigidbody.velocity -= new Vector3(0,rigidbody.velocity.y+jumpStrength*2,0);
								}

								StartCoroutine(ChaserAction("D"));

								LevelManager.slidesNumber++;
								
								if(LevelManager.slidesMissionText != null && LevelManager.slidesNumberMission - LevelManager.slidesNumber > 0){
									LevelManager.slidesMissionText.GetComponent<Text>().text = (LevelManager.slidesNumberMission - LevelManager.slidesNumber).ToString();
								}
								else if(LevelManager.slidesMissionText != null && LevelManager.slidesNumberMission - LevelManager.slidesNumber == 0){
									LevelManager.slidesMissionText.GetComponent<Text>().text = "0";				
									
									if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("1")){
										LevelManager.slidesMissionText.name = "MissionPanelText1";	
									}
									else if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("2")){
										LevelManager.slidesMissionText.name = "MissionPanelText2";	
									}
									else if(LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.name.Contains("3")){
										LevelManager.slidesMissionText.name = "MissionPanelText3";	
									}
									
									LevelManager.slidesMissionText.gameObject.transform.parent.gameObject.animation.Play();
								}	
								

								
								if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed()){
									
									LevelManager.LevelFinished();
								}

								PlaySlideSound();
								isSwipe = false;

							}
						}
						else{
							if(grounded){
								
								if(springsActive){
									rigidbody.velocity += new Vector3 (0,-rigidbody.velocity.y + jumpStrength*1.4f,0);
                                    PlayHighJumpSound();
									StartCoroutine(ChaserAction("UU"));
								}
								else{
									rigidbody.velocity += new Vector3 (0,-rigidbody.velocity.y + jumpStrength,0);
                                    PlayJumpSound();
									StartCoroutine(ChaserAction("U"));
								}
								
								anim.SetTrigger ("Jump");
								
								isSwipe = false;
								
								canSlide = true;
								
								playerCollider.SetActive(true);
								slidingCollider.SetActive(false);

								LevelManager.jumpsNumber++;
								
								if(LevelManager.jumpsMissionText != null && LevelManager.jumpsNumberMission - LevelManager.jumpsNumber > 0){
									LevelManager.jumpsMissionText.GetComponent<Text>().text = (LevelManager.jumpsNumberMission - LevelManager.jumpsNumber).ToString();
								}
								else if(LevelManager.jumpsMissionText != null && LevelManager.jumpsNumberMission - LevelManager.jumpsNumber == 0){
									LevelManager.jumpsMissionText.GetComponent<Text>().text = "0";							
									
									if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("1")){
										LevelManager.jumpsMissionText.name = "MissionPanelText1";	
									}
									else if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("2")){
										LevelManager.jumpsMissionText.name = "MissionPanelText2";	
									}
									else if(LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.name.Contains("3")){
										LevelManager.jumpsMissionText.name = "MissionPanelText3";	
									}
									
									LevelManager.jumpsMissionText.gameObject.transform.parent.gameObject.animation.Play();
									
								}	
								
								
								if(!LevelManager.endless && LevelManager.CheckIfMissionIsPassed()){
									
									LevelManager.LevelFinished();
								}

							}
						}
						
						if(anim.GetLayerWeight(1)>0.9f){
							anim.SetLayerWeight(1,0);
						}
						
					} 
				}
			}
			
			if(currentLane <= -1) {
				xPosition = -lanesDistance;
			} else if(currentLane == 0) {
				xPosition = 0;
			} else {
				xPosition = lanesDistance;
			}
		}
		
		MovePlayer ();

		// Space arms the run start; the run itself begins on the next mouse release below.
		if(Input.GetKeyDown(KeyCode.Space)){
			LevelManager.canStartRun = true;
		}

		// Runs once per arming because canStartRun is cleared. The chaser closes in now, then
		// GetCloser fires at 8 s and every 16 s and GoAway at 16 s and every 16 s, so from 8 s on
		// the two alternate every 8 s.
		if (Input.GetMouseButtonUp (0) && !LevelManager.gameStarted && !dead && LevelManager.canStartRun) {

			LevelManager.canStartRun = false;

			LevelManager.gameStarted = true;

			chaser.GetComponent<ChaserControls>().GetCloser();
			chaser.GetComponent<ChaserControls>().InvokeRepeating("GetCloser",8,16);
			chaser.GetComponent<ChaserControls>().InvokeRepeating("GoAway",16,16);

			// Outside tutorial missions, RoadHole children of the first obstacle-pool child play
			// their animation when that child's name contains _2_, _3_ or _4_.
			if(RunnerGameManager.missionSelected != 0  && RunnerGameManager.missionSelected != 40){
				if(LevelManager.levelManager.obstaclesPool.transform.GetChild(0).gameObject.name.Contains("_2_") || LevelManager.levelManager.obstaclesPool.transform.GetChild(0).gameObject.name.Contains("_3_") || LevelManager.levelManager.obstaclesPool.transform.GetChild(0).gameObject.name.Contains("_4_")){
					foreach(Transform c in LevelManager.levelManager.obstaclesPool.transform.GetChild(0)){
						if(c.name == "RoadHole"){
							c.gameObject.animation.Play();
						}
					}
				}
			}

			LevelManager.levelManager.tapToStartImage.SetActive(false);
			LevelManager.levelManager.currentLevelTextShade.SetActive(false);

			PlayRunningSound();

			anim.SetTrigger("Start");
		
		}

		// Each power-up ends once Time.timeSinceLevelLoad passes its start plus duration; the
		// magnet also hides its object and clears the animator flag.
		if(magnetCollider.activeSelf){
			if(Time.timeSinceLevelLoad > magnetStartTime + magnetTime){
				magnetCollider.SetActive(false);
				magnetObject.SetActive(false);
				anim.SetBool("Magnet",false);
			}
		}
		
		if(springsActive){
			if(Time.timeSinceLevelLoad > springsStartTime + springsTime){
				springsActive = false;
			}
		}
		// Shield expiry hides the shield and plays a pop when sound is on.
		if(shieldActive){
			if(Time.timeSinceLevelLoad > shieldStartTime + shieldTime){
				shieldActive = false;
				shieldObject.SetActive(false);
				
				if(LevelManager.sound){
					SoundManager.shieldPopSound.Play();
				}
				
			}
		}
		if(doubleCoinsActive){
			if(Time.timeSinceLevelLoad > doubleCoinsStartTime + doubleCoinsTime){
				doubleCoinsActive = false;
			}
		}
		
		// Inverted controls end by hiding the smoke overlay image.
		if(invertedControlsActive){
			if(Time.timeSinceLevelLoad > invertedControlsStartTime + invertedControlsTime){
				invertedControlsActive = false;
				LevelManager.levelManager.smokeSpriteObject.GetComponent<Image>().enabled = false;
			}
		}
		
		if(speedUpActive){
			if(Time.timeSinceLevelLoad > speedUpStartTime + speedUpTime){
				speedUpActive = false;
				speedUpParticle.SetActive (false);
			}
		}

		// Fires 0.17 s after the last lane change, the same delay ChaserAction uses.
		if(Time.timeSinceLevelLoad > lastLaneCounter + 0.17f){
			ChangeLastLane();
			lastLaneCounter = 200000;
		}

		// 0.7 s after a slide begins: allow sliding, restore the standing collider and park
		// slideStartTime 2000 s ahead so this runs once per slide; running sound resumes if
		// grounded and the run has started.
		if(Time.time > slideStartTime + 0.7f){
			canSlide = true;			
			playerCollider.SetActive(true);
			slidingCollider.SetActive(false);
			
			slideStartTime = Time.time + 2000;

			if(LevelManager.sound && grounded && !SoundManager.runningSound.isPlaying && LevelManager.gameStarted){
				PlayRunningSound();
			}
		}

		if(LevelManager.gameStarted){
			// CeilToInt makes the whole interval (9, 10] count as second 10 when updateSpeedTime
			// is 10, and speedUpdated allows one multiply there, cleared once the ceiling moves
			// on. maxSpeed is checked before multiplying, so gameSpeed can end one step above it.
			// updateSpeedTime must be nonzero for the integer modulo.
			if(LevelManager.gameSpeed <= maxSpeed && Mathf.CeilToInt(Time.timeSinceLevelLoad) % updateSpeedTime == 0 && !speedUpdated){
				LevelManager.gameSpeed *= speedUpdateSpeed;
				speedUpdated = true;
			}
			else if(Mathf.CeilToInt(Time.timeSinceLevelLoad) % updateSpeedTime != 0){
				speedUpdated = false;
			}
		}

		// Above 1.45 * jumpStrength (34.8 for 24) vertical speed is zeroed; below the negative of
		// that it is clamped to it.
		if(rigidbody.velocity.y > jumpStrength * 1.45f){
			rigidbody.velocity = new Vector3(rigidbody.velocity.x,0,rigidbody.velocity.z);
		}		
		else if(rigidbody.velocity.y < -jumpStrength * 1.45f){
			rigidbody.velocity = new Vector3(rigidbody.velocity.x,-jumpStrength*1.45f,rigidbody.velocity.z);
		}

		
		// Rising speed is then capped at 1.4 * jumpStrength with springs, or jumpStrength without,
		// matching the jump impulses.
		if(springsActive){
			if(rigidbody.velocity.y > jumpStrength * 1.4f){
				rigidbody.velocity = new Vector3(rigidbody.velocity.x,jumpStrength * 1.4f,rigidbody.velocity.z);
			}
		}
		
		
		if(!springsActive){
			if(rigidbody.velocity.y > jumpStrength){
				rigidbody.velocity = new Vector3(rigidbody.velocity.x,jumpStrength,rigidbody.velocity.z);
			}
		}
		
	}
}

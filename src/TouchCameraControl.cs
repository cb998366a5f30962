/*
 * Scrolls the main camera along z with one-finger vertical drags, while steering its x along a
 * path of waypoints. Update finds the waypoint pair around the camera's z and interpolates the x
 * there. It then moves the camera on drags and, when no finger is down and velocity remains,
 * applies fading inertia. LateUpdate pins x to that value, holds y, and clamps z between zero and
 * a limit that grows with RunnerGameManager.missionUnlocked. Separately, this object's own
 * transform eases toward lerpNewPosition, and an Ended touch snaps the camera onto it.
 */
using UnityEngine;

public class TouchCameraControl : MonoBehaviour {

	// Scrolling Related Variables
	public float moveSensitivityX = 1.0f;
	public float moveSensitivityY;
	public bool updateZoomSensitivity = true;
	public float orthoZoomSpeed = 0.05f;
	public float minZoom = 1f;
	public float maxZoom = 20f;
	public float mapWidth = 60f;
	public float mapHeight = 40f;
	public float scrollSpeed = 7.0f;
	public float inertiaDuration = 1.0f;
	Vector2 scrollDirection = Vector2.zero;
	public bool invertMoveX;
	public bool invertMoveY;
	public GameObject[] waypoints;
	public GameObject waypoint_1;
	public GameObject waypoint_2;
	Camera _camera;

	float cameraXPosition;
	// Map Extents
	float minX, maxX;
	float minY, maxY;
	float horizontalExtent;
	float verticalExtent;

	public float scrollVelocity;
	float timeTouchPhaseEnded;

	public float maxCameraDistance;

	public MainMenuSceneController mainMenuSceneController;
	public bool touchGoing;
	public Vector3 lerpNewPosition;
	public float lerpingStartTime;
	float lerpingTime =1.0f;
	public GameObject playerModel;

	void Awake () {
		// Example: missionUnlocked = 10 gives 50 + 10 * 11.27 = 162.7. At 94 the formula gives
		// 1109.38, and above 94 the limit is fixed at 1120.
		if (RunnerGameManager.missionUnlocked > 94) {
			maxCameraDistance = 1120;
		} else {
			maxCameraDistance = 50 + (RunnerGameManager.missionUnlocked) * 11.27f;
		}
		// Scales drag distance by screen density, so a device at 441 dpi gets exactly 1. Unity
		// reports 0 dpi when it can't read it, which leaves this at 0.
		moveSensitivityY = Screen.dpi / 441f;
	}
	void Start ()
	{
		_camera = Camera.main;
		// Set orthographic camera bounds to match map size
		maxZoom = 0.5f * (mapWidth / (_camera.aspect));
		if (mapWidth > mapHeight) {
			maxZoom = 0.5f * mapHeight;
		}
		if (_camera.orthographicSize > maxZoom) {
			_camera.orthographicSize = maxZoom;
		}
		// waypoints must hold at least two entries; this first segment is used until Update finds
		// the pair around the camera.
		waypoint_1 = waypoints [0];
		waypoint_2 = waypoints [1];
		CalculateLevelBounds();
		touchGoing = false;
		lerpNewPosition = playerModel.transform.position;
		lerpingStartTime=0;
	}

	// Update is called once per frame
	void Update ()
	{
		if (mainMenuSceneController.enableInteraction && !RunnerGameManager.isTutorial) {
		
			if (updateZoomSensitivity) {
				// Ties horizontal sensitivity to zoom: an orthographic size of 10 gives 2.
				moveSensitivityX = _camera.orthographicSize / 5.0f;
			}
			Touch[] touches = Input.touches;
			// Picks the first waypoint whose z lies beyond the camera's, paired with the one
			// before it. If none does, the previous pair is kept.
			for (int i = 1; i < waypoints.Length; i ++) {
				if (_camera.transform.position.z < waypoints [i].transform.position.z) {
					waypoint_2 = waypoints [i];
					waypoint_1 = waypoints [i - 1];
					break;
				}
			}
			// Linear interpolation of x by z. Example: waypoints at z 0 and 100 with x 0 and 20
			// give x = 10 for a camera at z 50. A pair with equal z divides by zero.
			this.cameraXPosition = waypoint_1.transform.position.x + ((waypoint_2.transform.position.x - waypoint_1.transform.position.x) * (_camera.transform.position.z - waypoint_1.transform.position.z) / (waypoint_2.transform.position.z - waypoint_1.transform.position.z));
			// Handle Touches
			if (touches.Length < 1) {
				if (scrollVelocity != 0.0f) {
					// slow down over time
					float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
					float frameVelocity = Mathf.Lerp (scrollVelocity, 0.0f, t);
					// The x and y parts of this step are undone in LateUpdate, so in effect only z
					// moves: by minus the drag direction's y, times 5% of the current velocity,
					// per second.
					_camera.transform.position += new Vector3 (cameraXPosition, _camera.transform.position.y, -scrollDirection.normalized.y) * (frameVelocity * 0.05f) * Time.deltaTime;
	
					if (t >= 1.0f) {
						scrollVelocity = 0.0f;
					}
				}
			}
			if (touches.Length > 0) {
				if (touches.Length == 1) {
					if (touches [0].phase == TouchPhase.Began) {
						scrollVelocity = 0f;
						touchGoing = true;
					} else if (touches [0].phase == TouchPhase.Ended) {
						// Releasing the finger snaps the camera to this object and clears
						// velocity, so no inertia follows an Ended touch.
						_camera.transform.position = this.transform.position;
						scrollVelocity = 0f;
						touchGoing = false;
					} else if (touches [0].phase == TouchPhase.Moved) {
						touchGoing = true;
						Vector2 pos = touches [0].deltaPosition;
						// Example: pos.y = 20, sensitivity 1, 60 fps and scrollSpeed 7 give 20 *
						// (1/60) * 7 ≈ 2.33, negated unless invertMoveY is set.
						float diffZ = pos.y * moveSensitivityY * Time.deltaTime * scrollSpeed;
						diffZ = invertMoveY ? diffZ : diffZ * -1;
						_camera.transform.position += new Vector3 (cameraXPosition, _camera.transform.position.y, diffZ);
						scrollDirection = touches [0].deltaPosition.normalized;
						// Pixels per second. Drags at or below 100 leave no velocity for inertia.
						scrollVelocity = touches [0].deltaPosition.magnitude / touches [0].deltaTime;
						if(scrollVelocity<=100)
						{
							scrollVelocity=0;
						}
					} else if (touches [0].phase == TouchPhase.Canceled) {
						timeTouchPhaseEnded = Time.time;
						touchGoing = false;
					}
				}
			}
		}
		// Runs every frame, even when interaction is off or during the tutorial.
		MoveCameraAcordingToPlayer ();
	}
	void MoveCameraAcordingToPlayer ()
	{
		if (Time.time < lerpingStartTime + lerpingTime) {
			// Within lerpingTime seconds of lerpingStartTime, each frame covers 20% of the
			// remaining distance to a point 10 units behind lerpNewPosition in z. Because
			// lerpingStartTime starts at 0, this first runs during the first second of play.
			transform.position = Vector3.Lerp (transform.position, lerpNewPosition - new Vector3 (0, 0, 10), 0.2f);
		}
	}
	// Set Max/Min Bounds For Map Size
	void CalculateLevelBounds ()
	{
		// Calculate initial viewport and bounds values.
		verticalExtent = _camera.orthographicSize;
		// minY and maxY both take the camera's current y, so LateUpdate holds y fixed at the value
		// captured here.
		horizontalExtent = _camera.orthographicSize * Screen.width / Screen.height;
		minX = maxX = _camera.transform.position.x;
		minY = maxY = _camera.transform.position.y;
	}

	// Keep the Camera within the level bounds
	void LateUpdate() {
		// Constrain the camera's position so it doesn't leave the level bounds.
		Vector3 pos = _camera.transform.position;
		// Min and max are both cameraXPosition, so x is set straight to the path value. z stays
		// within 0 to maxCameraDistance.
		pos.x = Mathf.Clamp(pos.x, cameraXPosition, cameraXPosition);
		pos.y = Mathf.Clamp(pos.y, minY, maxY);
		pos.z = Mathf.Clamp (pos.z, 0, maxCameraDistance);
		_camera.transform.position = pos;

	}

	void OnDrawGizmos ()
	{
		// Draws the map size as a wire box at the world origin in the editor.
		Gizmos.DrawWireCube(Vector3.zero, new Vector3(mapWidth, mapHeight, 0));
	}

	/// <summary>
	/// Recomputes the z limit from the current missionUnlocked and recaptures y bounds from where
	/// the camera is now.
	/// </summary>
	public void Reset()
	{
		if (RunnerGameManager.missionUnlocked > 94) {
			maxCameraDistance = 1120;
		} else {
			maxCameraDistance = 50 + (RunnerGameManager.missionUnlocked) * 11.27f;
		}
		CalculateLevelBounds();
		touchGoing = false;
	}
}

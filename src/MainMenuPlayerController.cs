/*
 * Walks the main menu character between mission markers along a fixed chain of waypoints. Start
 * places it at RunnerGameManager's selected mission. MovePlayer then runs Move, which maps the
 * start and target missions to waypoint indexes by matching z. Move steps the character one
 * waypoint at a time until the target index is reached, then idles it and hides the scene
 * controller's mission marker.
 */
using UnityEngine;
using System.Collections;

public class MainMenuPlayerController : MonoBehaviour {

	public GameObject mainCamera;
	public Transform[] missionPositions;
	public Transform[] waypoints;
	public bool moving;
	public float speed;
	Vector3 newPosition;
	Vector3 oldPosition;
	Vector3 inertionStart;

	public int targetPosition;
	public int currentPosition; 
	public int missionSelected;


	public bool enableInteraction;

	private Animator anim;

	// Use this for initialization
	void Start () {
		missionPositions = mainCamera.GetComponent<MainMenuSceneController> ().missionPossitions;
		missionSelected = RunnerGameManager.missionSelected;
		// Only x and z come from the mission marker; the character keeps its own height.
		transform.position = new Vector3 (missionPositions [missionSelected].position.x, transform.position.y, missionPositions [missionSelected].position.z);
		moving = false;
		enableInteraction = true;

		anim = GetComponent<Animator> ();
	}

	// Update is called once per frame
	void Update () {
	}

	IEnumerator Move (int fromMission, int toMission) 
	{
		yield return new WaitForSeconds (1.0f);
		moving = true;
		if (anim != null && fromMission != toMission) {
			anim.Play ("Running");
		}
		if (fromMission > toMission) {
			transform.rotation = Quaternion.Euler (0, 180, 0);
		} else if (fromMission < toMission) {
			transform.rotation = Quaternion.Euler (0, 0, 0);
		}
		// Speed is 16 divided by the z gap between the two missions, and one segment takes up to
		// speed seconds. Longer trips therefore move faster per segment: a z gap of 32 gives 0.5
		// s, and a gap of 8 gives 2 s.
		speed = 16f / Mathf.Abs(missionPositions [fromMission].position.z - missionPositions [toMission].position.z);

		// Indexes 0 to 110 are scanned, so waypoints needs at least 111 entries. If several
		// waypoints share a z, the last one wins; if none matches, the index keeps its earlier
		// value.
		for (int i = 0; i < 111; i++) {
			if (missionPositions [toMission].position.z == waypoints [i].position.z) {
				targetPosition = i;
			}
			if (missionPositions [fromMission].position.z == waypoints [i].position.z) {
				currentPosition = i;
			}
		}

		Vector3 newPos = new Vector3 ();
		newPos = waypoints [currentPosition].position;
		float t = 0;
		do {
			if (currentPosition > targetPosition) {
				if (waypoints[currentPosition - 1].position.z != transform.position.z) {
					// Each frame lerps from the current position, not the segment start, and
					// Mathf.Lerp clamps t at 1. The step ends only when the character's z matches
					// the waypoint's z, which sends the loop to the else branch.
					t += (1.0f / (speed))*Time.deltaTime;
					newPos.x = Mathf.Lerp( transform.position.x, waypoints[currentPosition - 1].position.x, t);
					newPos.y = transform.position.y;
					newPos.z = Mathf.Lerp( transform.position.z, waypoints[currentPosition - 1].position.z, t);
				} else {
					currentPosition--;
					// With t reset to 0 the Lerp returns the current position, so the frame that
					// advances the index leaves the character in place.
					t = 0;
					if(currentPosition - 1 > 0) {
						newPos.x = Mathf.Lerp( transform.position.x, waypoints[currentPosition - 1].position.x, t);
						newPos.y = transform.position.y;
						newPos.z = Mathf.Lerp( transform.position.z, waypoints[currentPosition - 1].position.z, t);
					} else {
						newPos.x = Mathf.Lerp( transform.position.x, waypoints[0].position.x, t);
						newPos.y = transform.position.y;
						newPos.z = Mathf.Lerp( transform.position.z, waypoints[0].position.z, t);
					}
				}
			} else if (currentPosition < targetPosition) {
				t += (1.0f / (speed))*Time.deltaTime;
				if (waypoints[currentPosition + 1].position.z > transform.position.z) {
					newPos.x = Mathf.Lerp( transform.position.x, waypoints[currentPosition + 1].position.x, t);
					newPos.y = transform.position.y;
					newPos.z = Mathf.Lerp( transform.position.z, waypoints[currentPosition + 1].position.z, t);
				} else {
					currentPosition++;
					t = 0;
					if(currentPosition + 1 < 110) {
						newPos.x = Mathf.Lerp( transform.position.x, waypoints[currentPosition + 1].position.x, t);
						newPos.y = transform.position.y;
						newPos.z = Mathf.Lerp( transform.position.z, waypoints[currentPosition + 1].position.z, t);
					} else {
						newPos.x = Mathf.Lerp( transform.position.x, waypoints[110].position.x, t);
						newPos.y = transform.position.y;
						newPos.z = Mathf.Lerp( transform.position.z, waypoints[110].position.z, t);
					}
				}
			}
			transform.position = newPos;
			yield return null;
		} while (currentPosition != targetPosition);
        yield return new WaitForEndOfFrame();
        if (anim != null) {
			anim.Play ("Idle");
		}
		missionSelected = toMission;
		moving = false;
		mainCamera.GetComponent<MainMenuSceneController> ().missionMarker.gameObject.SetActive (false);
	}

	public void MovePlayer(int index, bool dummy)
	{
		StartCoroutine (Move (missionSelected, index));
	}
}

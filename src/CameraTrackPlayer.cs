/*
 * Eases the camera toward the object named "Player" on each physics step, but only on an axis
 * where the gap is larger than that axis's margin. The result is clamped into the
 * minXAndY–maxXAndY rectangle, and the camera stays zOffset behind the player in depth. Awake
 * finds the player and FixedUpdate drives TrackPlayer.
 */
using UnityEngine;

public class CameraTrackPlayer : MonoBehaviour {
	public float xMargin = 1f, yMargin = 1f;
	public float xSmooth = 8f;
	public float ySmooth = 8f;
	public Vector2 maxXAndY, minXAndY;
	public float zOffset;
	public float upperY;

	public Transform player;

	void Awake ()
	{
		player = GameObject.Find("Player").transform;
	}
	
	bool CheckXMargin()
	{	
		return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
	}
	
	bool CheckYMargin()
	{
		// The vertical gap is measured against the player's height plus 10.6, which is the same
		// offset TrackPlayer uses as its low target.
		return Mathf.Abs(transform.position.y - player.position.y + 10.6f) > yMargin;	
	}
	
	void FixedUpdate ()
	{
		if(player != null)
			TrackPlayer();
	}
	
	void TrackPlayer ()
	{
		float targetX = transform.position.x;
		float targetY = transform.position.y;
		
		if (CheckXMargin())
			targetX = Mathf.Lerp(transform.position.x, player.position.x, xSmooth * Time.deltaTime);
		
		if (CheckYMargin()){
			// Above a player height of 3.5, upperY replaces the 10.6 offset.
			if(player.position.y > 3.5f)
				targetY = Mathf.Lerp(transform.position.y, player.position.y + upperY, ySmooth * Time.deltaTime);
			else
				targetY = Mathf.Lerp(transform.position.y, player.position.y + 10.6f, ySmooth * Time.deltaTime);
		}
		
		targetX = Mathf.Clamp(targetX,minXAndY.x, maxXAndY.x);
		targetY = Mathf.Clamp(targetY,minXAndY.y, maxXAndY.y);
		
		transform.position = new Vector3(targetX,targetY, player.transform.position.z - zOffset);
	}
	
	void ChangeCameraToFrontOfThePlayer(){
	}
}

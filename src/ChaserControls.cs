/*
 * Moves a chaser that follows the player across three lanes and repeats the player's jumps, slides
 * and lane changes with its own rigidbody and animator. Start copies the jump strength,
 * ground-check radius and lane spacing from the player's PlayerControlls. Update then eases the
 * chaser toward its lane and toward a target distance behind the player, and GetCloser and GoAway
 * change that distance. FixedUpdate refreshes the grounded flag that gates jumps and lane-change
 * animations.
 */
using UnityEngine;

public class ChaserControls : MonoBehaviour {
	public GameObject player;
	public float zOffset;
	public float newzOffset;
	public float smooth;
	public float offsetSmooth;
	public int chaserCurrentLane;
	private float lanesDistance;
	private float xPosition;

	public GameObject groundCheckObject;
	public GameObject shadowObject;
	public bool grounded;
	private float overlapRadius;
	
	public Animator anim;
	
	private float jumpStrength;
	
	// Use this for initialization
	void Start () {
		player = LevelManager.levelManager.player;
		jumpStrength = ((PlayerControlls)player.GetComponent("PlayerControlls")).jumpStrength;
		overlapRadius = ((PlayerControlls)player.GetComponent("PlayerControlls")).overLapRadius;
		anim = GetComponent<Animator>();
		chaserCurrentLane = 0;
		lanesDistance = ((PlayerControlls)player.GetComponent("PlayerControlls")).lanesDistance;
		xPosition = 0f;
	}
	


	/// <summary>
	/// Lane -1 maps to -lanesDistance, 0 to the centre and 1 to +lanesDistance. Each frame, x and
	/// the offset cover smooth*deltaTime (or offsetSmooth*deltaTime) of the remaining gap: smooth
	/// 10 at 0.02 s per frame moves 20% of the way. z is set from the player every frame.
	/// </summary>
	void MoveChaser()
	{
		if(chaserCurrentLane <= -1){
			xPosition = -lanesDistance;

		}else if(chaserCurrentLane == 0){
			xPosition = 0;
		}else{
			xPosition = lanesDistance;
		}
		float xMovement = Mathf.Lerp(transform.position.x,xPosition,smooth*Time.deltaTime);
		zOffset = Mathf.Lerp(zOffset,newzOffset,offsetSmooth*Time.deltaTime);
		transform.position = new Vector3(xMovement,transform.position.y,player.transform.position.z - zOffset);
	}
	
	public void GetCloser()
	{
		player.GetComponent<Animator>().SetTrigger("TurnBack");
		newzOffset = 7;
		// The 7-unit offset is reached gradually through MoveChaser, but the height snaps at once
		// to 0.1 above the player.
		transform.position = new Vector3(transform.position.x,player.transform.position.y + 0.1f,transform.position.z);
		gameObject.layer = 0;  // when going closer, enable collisions with obstacles

		if(LevelManager.sound)
		{
			if(LevelManager.chaserType == 0 || LevelManager.chaserType == 2)
			{
				// The integer Random.Range excludes its upper bound, so this gives 0 to 5 and
				// every one of the six clips can play. Types 0 and 2 use these six clips, and any
				// other type uses the three below.
				int randomNumber = Random.Range(0,6);
				
				switch(randomNumber)
				{
				case 0:
					SoundManager.girlSound1.Play();
					break;
				case 1:
					SoundManager.girlSound2.Play();
					break;
				case 2:
					SoundManager.girlSound3.Play();
					break;
				case 3:
					SoundManager.girlSound4.Play();
					break;
				case 4:
					SoundManager.girlSound5.Play();
					break;
				case 5:
					SoundManager.girlSound6.Play();
					break;
				default:
					break;
				}
			}
			else
			{
				int randomNumber = Random.Range(0,3);
				
				switch(randomNumber)
				{
				case 0:
					SoundManager.manSound1.Play();
					break;
				case 1:
					SoundManager.manSound2.Play();
					break;
				case 2:
					SoundManager.manSound3.Play();
					break;
				default:
					break;
				}
			}

		}

	}
	
	public void GoAway()
	{
		// MoveChaser eases the chaser back toward the new 30-unit offset. This line sets the
		// player's animator layer 1 to full weight.
		player.GetComponent<Animator>().SetLayerWeight(1,1f);
		gameObject.layer = 8; //enable collisions only with power-ups , 8- Power-ups layer
		
		newzOffset = 30;
	}
	
	public void MoveLeft()
	{

		// Lanes stay within -1..1. The lane changes even in the air, and only the animation
		// trigger needs grounding.
		if(chaserCurrentLane > -1){
			chaserCurrentLane --;
		}
		if(grounded)
		{
			anim.SetTrigger("ChangeLaneLeft");
		}
	}
	public void MoveRight()
	{

		if(chaserCurrentLane < 1){
			chaserCurrentLane ++;
		}
		if(grounded)
		{
			anim.SetTrigger("ChangeLaneRight");
		}
	}
	
	public  void MoveDown()
	{
		if(!anim.GetBool("Sliding"))
		{
			anim.SetBool("Sliding" , true);
		}
		if(!anim.GetNextAnimatorStateInfo(0).IsName("Slide") && !grounded)
		{
			// Subtracting vy + 2j from vy leaves a vertical speed of exactly -2*jumpStrength. This
			// happens only in the air and only when the animator is not already heading into
			// Slide.
			rigidbody.velocity -= new Vector3(0,rigidbody.velocity.y+jumpStrength*2,0);
		}
		
	}
	
	public void MoveUp()
	{
		if(grounded)
		{
			// Adding -vy + jumpStrength sets the vertical speed to exactly jumpStrength, whatever
			// it was before.
			rigidbody.velocity += new Vector3(0,-rigidbody.velocity.y+jumpStrength,0);
			
			anim.SetBool("Sliding",false);
			anim.SetTrigger("Jump");
		}
	}

	public void MoveUpSprings()
	{
		if(grounded)
		{
			rigidbody.velocity += new Vector3(0,-rigidbody.velocity.y+jumpStrength*1.4f,0);
			
			anim.SetBool("Sliding",false);
			anim.SetTrigger("Jump");
		}
	}
	
	void FixedUpdate()
	{
		// While the player's magnet collider is active, two or more colliders must overlap the
		// sphere for the chaser to count as grounded. Otherwise one collider is enough.
		if(Physics.OverlapSphere(groundCheckObject.transform.position,overlapRadius).Length > 0 && !player.GetComponent<PlayerControlls>().magnetCollider.activeInHierarchy)
		{
			grounded = true;
			shadowObject.SetActive(true);
			
		}	
		else if(player.GetComponent<PlayerControlls>().magnetCollider.activeInHierarchy && Physics.OverlapSphere(groundCheckObject.transform.position,overlapRadius).Length > 1)
		{
			grounded = true;
			shadowObject.SetActive(true);
		}
		else
		{
			grounded = false;
			shadowObject.SetActive(false);
		}
		anim.SetBool("Grounded",grounded);
		anim.SetFloat("vSpeed",rigidbody.velocity.y);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		MoveChaser();

		// Sliding acts as a one-shot request and is cleared once the animator starts moving to
		// Slide.
		if(anim.GetNextAnimatorStateInfo(0).IsName("Slide"))
		{
			anim.SetBool("Sliding" , false);
		}

	}
}

/*
 * Keeps the curved world's vertical bend wandering: a timer picks a random target in [-1, 1] every
 * directionChangeTime seconds, and running frames ease the global bend toward it.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CurveDirectionChanging : MonoBehaviour 
{
	public float directionChangeTime;
	public float changeDirSmooth;
	
	private float yDir;
	
	private void ChangeDirection() {
		
		yDir=Random.Range(-1f,1f);
		
	}
	// Use this for initialization
	void Start () {
		InvokeRepeating("ChangeDirection", directionChangeTime, directionChangeTime);
		
		CurvedWorld_GlobalController.get._V_CW_X_Bend_Size_GLOBAL=-0.17f;
	}
	
	private void SlowlyChangingDirection() {
	
	
		// Each frame closes changeDirSmooth*deltaTime of the remaining gap, e.g. 2 × 0.02 s moves
		// the bend 4% closer to yDir.
		CurvedWorld_GlobalController.get._V_CW_Y_Bend_Size_GLOBAL=Mathf.Lerp(CurvedWorld_GlobalController.get._V_CW_Y_Bend_Size_GLOBAL, yDir,(changeDirSmooth*Time.deltaTime));
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if (LevelManager.gameStarted==true  && !LevelManager.gamePaused)
		{
			SlowlyChangingDirection();
		}
	}
}

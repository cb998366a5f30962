/*
 * Holds run-wide static values; each Awake resets score to zero and copies continues, coins and
 * points from RunnerGameManager.
 */
using UnityEngine;

public class GlobalVariables : MonoBehaviour {
	
	public static GlobalVariables globalVariables;
	
	public static float speed;
	public static int score;
	public static int numberOfContinues;
	public static int numberOfCoins;
	public static int globalPoints;
	
	void Awake(){
		score=0;
		numberOfContinues=RunnerGameManager.continues;
		numberOfCoins=RunnerGameManager.coins;
		globalPoints=RunnerGameManager.points;
	}
}

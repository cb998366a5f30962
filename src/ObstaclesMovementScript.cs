/*
 * Drives each obstacle toward the player along negative z while the game runs unpaused.
 */
using UnityEngine;

public class ObstaclesMovementScript : MonoBehaviour {
    public float movementSpeed;
    // Ground Loop Collider
    public GameObject groundColliderRigidbody;

    void Awake() {
    }
 
	void FixedUpdate() {
        if(LevelManager.gameStarted && !LevelManager.gamePaused) {
            // Velocity scales with the global game speed, so speed 10 at gameSpeed 1.5 moves 15
            // units per second.
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -movementSpeed * LevelManager.gameSpeed);
        }
	}
}

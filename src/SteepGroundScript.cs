/*
 * Holds the player and chaser at a steady forward speed with no vertical motion while they touch a
 * slope.
 */
using UnityEngine;

public class SteepGroundScript : MonoBehaviour {
    void OnCollisionStay(Collision coll) {
        // While the player is not jumping, vertical velocity is zeroed and forward speed set to
        // moveSpeed times gameSpeed, so slopes neither slow nor launch it.
        if (coll.gameObject.tag == "Player" && !coll.gameObject.GetComponent<Animator>().GetBool("Jump")) {
            coll.rigidbody.velocity = new Vector3(coll.rigidbody.velocity.x, 0, coll.gameObject.GetComponent<PlayerControlls>().moveSpeed * LevelManager.gameSpeed);
        }

        if (coll.gameObject.tag == "Chaser") {
            // The chaser copies the player's forward speed, so the gap between them stays fixed on
            // the slope.
            coll.rigidbody.velocity = new Vector3(coll.rigidbody.velocity.x, 0, coll.gameObject.GetComponent<ChaserControls>().player.rigidbody.velocity.z);
        }
    }
}

/*
 * Destroys the object it is attached to whenever DestroyGameObject is invoked.
 */
using UnityEngine;

public class DestroyPowerUpObject : MonoBehaviour {

	void DestroyGameObject(){
		Destroy (gameObject);
	}
}

using UnityEngine;

public class DestroyPowerUpObject : MonoBehaviour {

	public DestroyPowerUpObject(){
	}

	void DestroyGameObject(){
		Destroy (gameObject);
	}
}

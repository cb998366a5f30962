/*
 * Deactivates its own GameObject whenever something invokes its TurnOffObject method.
 */
using UnityEngine;

public class TurnOffPowerUpIndicator : MonoBehaviour {
    public int powerUpType;

    void TurnOffObject() {
        gameObject.SetActive(false);
    }
}

/*
 * Replaces this spawner with one of nine car prefabs chosen at random in Awake. The clone takes
 * the spawner's position, the prefab's rotation and the configured speed. It joins the spawner's
 * parent, so it scrolls and is removed with that obstacle sequence. The spawner then destroys
 * itself, leaving only the car.
 */
using UnityEngine;

public class CarSpawnerScript : MonoBehaviour {
    public GameObject car1;
    public GameObject car2;
    public GameObject car3;
    public GameObject car4;
    public GameObject car5;
    public GameObject car6;
    public GameObject car7;
    public GameObject car8;
    public GameObject car9;

    public float carSpeed;

    void Awake () {
        // The integer Random.Range excludes its upper bound, so rand is 0 to 8, one case per car
        // field, each picked with a one-in-nine chance.
        int rand = Random.Range(0, 9);
        GameObject car;

	    switch(rand) {
            case 0:
                car = Instantiate(car1, transform.position, car1.transform.rotation) as GameObject;
                // The clone's ObstaclesMovementScript uses this spawner's carSpeed, so cars from
                // one spawner all move alike whichever model appears.
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                // Taking the spawner's parent keeps the car inside its sequence, which the sound
                // settings scan and the pool holds.
                car.transform.parent = transform.parent;
                // Destroy takes effect after this frame, so the reparenting above still sees a
                // valid transform.
                Destroy(gameObject);
                break;
            case 1:
                car = Instantiate(car2, transform.position, car2.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 2:
                car = Instantiate(car3, transform.position, car3.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 3:
                car = Instantiate(car4, transform.position, car4.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 4:
                car = Instantiate(car5, transform.position, car5.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 5:
                car = Instantiate(car6, transform.position, car6.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 6:
                car = Instantiate(car7, transform.position, car7.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 7:
                car = Instantiate(car8, transform.position, car8.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            case 8:
                car = Instantiate(car9, transform.position, car9.transform.rotation) as GameObject;
                car.GetComponent<ObstaclesMovementScript>().movementSpeed = carSpeed;
                car.transform.parent = transform.parent;
                Destroy(gameObject);
                break;
            default:
                break;
        }
	}

}

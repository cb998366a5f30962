/*
 * Moves the level-select object along z as the finger drags vertically, then lets it glide after
 * release. Press resets the drag, hold applies each frame's move, and release starts the glide.
 */
using UnityEngine;

public class LevelSelectSwipe3 : MonoBehaviour {

    Vector3 newPosition;
    Vector3 oldPosition;
    bool lerping;
    public Vector3 fingerStartPosition;
    float xDeg, yDeg;

    public int speed = 2;
    public float friction = 0.8f;

    Vector3 velocity;

    public float lerpingSpeed = 2.0f;
    float startTime;

    void Awake() {
        lerping = false;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            lerping = false;
            fingerStartPosition = Input.mousePosition;
            yDeg = 0;
        }

        if (Input.GetMouseButton(0)) {
            // The offset is measured from the last frame's finger, so a finger 100 pixels below
            // the press point with speed 2 has moved the object 50 units, and holding still stops it.
            yDeg = fingerStartPosition.y - Input.mousePosition.y;
            oldPosition = transform.position;
            newPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z - (yDeg) / speed);
            transform.position = newPosition;
            fingerStartPosition = Input.mousePosition;
            velocity = Input.mousePosition + new Vector3(0, 2.0f, 0);
        }

        if (Input.GetMouseButtonUp(0)) {
            lerping = true;
            startTime = Time.time;
        }

        // The glide lasts 1 / lerpingSpeed seconds after release, and each frame it covers deltaTime
        // times lerpingSpeed of the way toward z minus yDeg, so it carries the last frame's yDeg on
        // in either direction.
        if (lerping && startTime + 1 / lerpingSpeed > Time.time) {
            oldPosition = transform.position;
            newPosition = new Vector3(transform.position.x, transform.position.y, (transform.position.z - (yDeg)));
            transform.position = Vector3.Lerp(oldPosition, newPosition, Time.deltaTime * lerpingSpeed);
        } else {
            lerping = false;
        }
    }
}

/*
 * While lerping is true, Update eases the object each frame toward x 0 and z −yDeg at its current
 * height. Each frame covers a lerpingSpeed × deltaTime fraction of the remaining distance; Awake
 * starts with lerping off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LevelSelectSwipe2 : MonoBehaviour {

    public int speed = 2;
    public float friction = 0.8f;
    public float lerpingSpeed = 2f;
    private Vector3 newPosition;
    private Vector3 oldPosition;

    bool lerping;
    private float xDeg = 0;
    private float yDeg = 0;
    // Use this for initialization
    void Awake()
    {
       
        lerping = false;
    }

    void Update()
    {
        if (lerping)
        {
            oldPosition = transform.position;
            newPosition = new Vector3(0, transform.position.y, -yDeg);
            transform.position = Vector3.Lerp(oldPosition, newPosition, Time.deltaTime * lerpingSpeed);
         
        }
       
    }
}

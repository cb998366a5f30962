/*
 * Scrolls the main texture vertically by 0.3 per second, wrapping the offset back to zero at minus
 * one.
 */
using UnityEngine;

public class MaterialOffset : MonoBehaviour {
    public Renderer rend;
    private float offset;
    private float speed;

    void Awake() {
        rend = GetComponent<Renderer>();

        speed = -0.3f;
        offset = 0;
    }

    void FixedUpdate () {
        offset += Time.deltaTime * speed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
	
        // At speed 0.3 the offset reaches -1 after about 3.3 seconds; resetting to 0 shows the
        // same image and keeps the value small.
        if(offset <= -1) {
            offset = 0;
        }
	}
}

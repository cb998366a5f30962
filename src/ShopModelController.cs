/*
 * Spins a shop model around its vertical axis while the shop panel is open. Each frame adds a
 * steady spin, and a single-finger horizontal drag adds a yaw offset on top of it. Drags are
 * ignored while the scroll rect is moving vertically faster than 0.3, so scrolling the list and
 * turning the model don't react to the same gesture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopModelController : MonoBehaviour {

	public float speed = 2f;
	public float lerpSpeed = 10f;
	public float moveSensitivityY = 12f;

	public float scrollSpeed = 12f;
	float xDeg;
	Quaternion fromRotation;
	Quaternion toRotation;
	Vector2 scrollDirection = Vector2.zero;
	Vector3 fingerStartPosition;
	public float scrollVelocity;
	public bool invertMoveY;

	public MainMenuController equipPanelScrpit;

	public ScrollRect scrollRect;
	public bool doMove = true;

	// Update is called once per frame
	void Update () {
		Touch[] touches = Input.touches;

		// doMove is recomputed every frame, so it turns back on as soon as the list settles.
		if (Mathf.Abs (scrollRect.velocity.y) > 0.300f) {
			doMove = false;
		} else {
			doMove = true;
		}
		if (touches.Length > 0) {

			if (equipPanelScrpit.shopPanelOpen && doMove && touches.Length == 1) {
				if (touches [0].phase == TouchPhase.Began) {
					scrollVelocity = 0;
				} else if (touches [0].phase == TouchPhase.Ended) {
					toRotation = this.transform.rotation;
					scrollVelocity = 0;
				} else if (touches [0].phase == TouchPhase.Moved) {
					Vector2 pos = touches[0].deltaPosition;
					// Example with the defaults at 60 fps: deltaPosition.x = 10 gives 10 * 12 *
					// (1/60) * 12 = 24 degrees, negated unless invertMoveY is set.
					float diffX = pos.x * moveSensitivityY * Time.deltaTime * scrollSpeed;
					diffX = invertMoveY ? diffX: diffX * -1;
			
			
					fromRotation = this.transform.rotation;
					fromRotation.eulerAngles += new Vector3(0, diffX, 0);
					this.transform.rotation = fromRotation;

					scrollDirection = touches [0].deltaPosition.normalized;
					// Drag speed in pixels per second. Speeds at or below 100 are set to zero.
					scrollVelocity = touches [0].deltaPosition.magnitude / touches [0].deltaTime;

					if (scrollVelocity <= 100) {
						scrollVelocity = 0;
					}
				}
			}
		}
		if (equipPanelScrpit.shopPanelOpen) {
			// The idle spin also runs during drags, at speed degrees per second around the world y
			// axis.
			transform.Rotate (0, 1 * speed * Time.deltaTime, 0);
		}

	}
}

/*
 * Keeps one loading-screen object alive across scene loads and exposes its animator and the fade
 * and background objects through static fields.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
    public static GameObject blackTexture;
    public static GameObject loadingScreenBackground;
    public static Animator anim;

    public static LoadingScreen loadingScreen = null;

    void Awake() {
        // The first instance persists through scene changes; any later copy is destroyed so only
        // one loading screen stays, and leaves the static fields to the first.
        if (loadingScreen == null) {
            DontDestroyOnLoad(gameObject);
            loadingScreen = this;
        }
        else if (loadingScreen != this) {
            Destroy(gameObject);
            return;
        }

        anim = GetComponent<Animator>();
        blackTexture = GameObject.Find("FadingBlackTexture");
        loadingScreenBackground = GameObject.Find("LoadingScreen");
    }

    void Start() {
        // Clearing the Loading flag when the scene starts lets the animator leave the loading
        // state.
        anim.SetBool("Loading", false);
    }
}

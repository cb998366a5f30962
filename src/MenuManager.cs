/*
 * Switches between menus by setting their IsOpen flag, toggles panels through animator bools and
 * triggers, and loads scenes by name. CurrentMenu tracks the menu on screen and openObject the
 * open panel animator. Objects listed in disabledObjects are hidden at Awake; entries 9 and 10 are
 * the map-bottom and story menus.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {
    // Current dispklayed menu. Should be hooked up via inspector
    public Menu CurrentMenu;
    [HideInInspector]
    public Animator openObject;
    public GameObject[] disabledObjects;
    public Animator menuAnimator;

    private void Awake() {
        // Hides every listed object before any Start runs; the array then needs at least 11
        // entries for the map-bottom and story menus.
        if (disabledObjects != null) {
            for (int i = 0; i < disabledObjects.Length; i++)
                disabledObjects[i].SetActive(false);
        }
    }

    private void Start() {
        // Outside the "Menu" scene the inspector-set CurrentMenu opens at start, so it must be
        // assigned there.
        if (Application.loadedLevelName != "Menu") {
            ShowMenu(CurrentMenu.gameObject);
        }
    }

    public void EnableObject(GameObject gameObject) {
        // Only an existing, inactive object is changed; null or already active input does nothing.
        if (gameObject != null && gameObject.activeSelf == false) {
            gameObject.SetActive(true);
            return;
        }
    }

    public void DisableObject(GameObject gameObject) {
        if (gameObject != null && gameObject.activeSelf == true) {
            gameObject.SetActive(false);
            return;
        }
    }

    public void PlayAnimation(string stateName) {
        menuAnimator.SetTrigger(stateName);
    }

    public void LoadScene(string levelName) {
        // An empty name is logged instead of loaded, and load exceptions are caught and logged.
        if (levelName != string.Empty) {
            try {
                Application.LoadLevel(levelName);
            }
            catch (System.Exception ex) {
                Debug.Log("Can't load scene: " + ex.Message);
            }
        }
        else {
            Debug.Log("Can't load scene: Level name to set");
        }
    }

    public void LoadSceneAsync(string levelName) {
        if (levelName != string.Empty) {
            try {
                Application.LoadLevelAsync(levelName);
            }
            catch (System.Exception ex) {
                Debug.Log("Can't load scene: " + ex.Message);
            }
        }
        else {
            Debug.Log("Can't load scene: Level name to set");
        }
    }

    /// <summary>
    /// The previous menu is closed through IsOpen but stays active, while the new one is activated
    /// first so its Menu component can open.
    /// </summary>
    public void ShowMenu(GameObject menu) {
        if (CurrentMenu != null) {
            CurrentMenu.IsOpen = false;
        }

        menu.gameObject.SetActive(true);
        CurrentMenu = menu.GetComponent<Menu>();
        CurrentMenu.IsOpen = true;
    }

    public void CloseMenu(Menu menu) {
        if (menu != null) {
            menu.IsOpen = false;
        }
    }

    /// <summary>
    /// Unlike ShowMenu, the previous menu is deactivated outright rather than closed.
    /// </summary>
    public void ShowMenuMapBottom() {
        if (CurrentMenu != null) {
            CurrentMenu.gameObject.SetActive(false);
        }

        CurrentMenu = disabledObjects[9].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    public void ShowMenuStory() {
        if (CurrentMenu != null) {
            CurrentMenu.IsOpen = false;
        }

        // The story menu is activated but IsOpen is not set here.
        CurrentMenu = disabledObjects[10].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
    }

    public void PlayOpenAnimation(Animator animator) {
        Debug.Log("Animator " + animator.gameObject.name);
        if (openObject)
            Debug.Log("Animator " + openObject.gameObject.name);
        if (!animator.gameObject.activeSelf)
            animator.gameObject.SetActive(true);
        // Acts as a toggle: the same animator twice closes it, while a different one closes the
        // open panel first and then opens itself.
        if (openObject != animator) {
            if (openObject != null)
                PlayStopAnimation(openObject);
            animator.SetBool("IsOpen", true);
            openObject = animator;
        }
        else {
            PlayStopAnimation(openObject);
        }
    }

    public void PlayStopAnimation(Animator animator) {
        // Clearing openObject means the next PlayOpenAnimation call on this animator opens it
        // again.
        openObject = null;
        animator.SetBool("IsOpen", false);
    }
}

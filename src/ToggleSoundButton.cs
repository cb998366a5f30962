/*
 * Keeps three things in step: the static LevelManager.sound flag, the saved "Sound" preference and
 * the button's sprite. Awake reads the saved value to pick the sprite, and each press flips the
 * flag, saves 0 or 1, and stops or plays obstacle audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSoundButton : MonoBehaviour {

    public Sprite soundOn;
    public Sprite soundOff;

    void Awake()
    {
        // GetInt returns 0 for a missing key, so a first launch shows the off sprite.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            GetComponent<Image>().sprite = soundOff;
        }
        else
        {
            GetComponent<Image>().sprite = soundOn;
        }
    }

    public void SoundButtonPressed()
    {
        if (LevelManager.sound)
        {
            LevelManager.sound = false;
            // Saving sound option.
            PlayerPrefs.SetInt("Sound", 0);

            // Cars sounds.
            foreach (Transform child in LevelManager.levelManager.obstaclesPool.transform)
            {
                // Only the pool's children and their direct children are searched; deeper objects
                // are not reached.
                foreach (Transform child2 in child.transform)
                {
                    // Each match needs an AudioSource, since GetComponent returns null when there
                    // is none.
                    if (child2.gameObject.tag == "Car")
                    {
                        child2.gameObject.GetComponent<AudioSource>().Stop();
                    }
                    else if (child2.gameObject.name == "StreetWell2")
                    {
                        child2.gameObject.GetComponent<AudioSource>().Stop();
                    }
                }
            }

            GetComponent<Image>().sprite = soundOff;
        }
        else
        {
            LevelManager.sound = true;
            // Saving sound option.
            PlayerPrefs.SetInt("Sound", 1);

            if (LevelManager.sound)
            {
                // The click sounds when switching on, but the off branch plays none.
                SoundManager.buttonClick.Play();
            }
            // Cars sounds.
            foreach (Transform child in LevelManager.levelManager.obstaclesPool.transform)
            {
                foreach (Transform child2 in child.transform)
                {
                    if (child2.gameObject.tag == "Car")
                    {
                        child2.gameObject.GetComponent<AudioSource>().Play();
                    }
                    else if (child2.gameObject.name == "StreetWell2")
                    {
                        child2.gameObject.GetComponent<AudioSource>().Play();
                    }
                }
            }

            GetComponent<Image>().sprite = soundOn;
        }
    }
}

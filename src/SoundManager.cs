/*
 * Copies inspector-assigned audio sources into static fields in Awake, so other scripts play them
 * through the class name once Awake has run. It also turns the saved Music and Sound settings into
 * the LevelManager flags and starts the theme. In Start it silences cars and street wells in the
 * obstacle pool when sound is off. The static on/off methods persist the Sound setting; turning off
 * also stops a fixed group of sources.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour {
    public AudioSource mc, sc, shc, dcc, rs, ds1, ds2, ds3, go, cc, sp, hp;
    public AudioSource lc;

    public AudioSource gs1, gs2, gs3, gs4, gs5, gs6;
    public AudioSource ms1, ms2, ms3;

    public AudioSource csk, su, es, bc, sps;
    public AudioSource mainT;

    public static AudioSource magnetCollectedSound, springCollectedSound, shieldCollectedSound, doubleCoinsCollectedSound, runningSound, deathSound1, deathSound2, deathSound3, gameOver, coinCollected, levelCompleted, hidePopup, showPopup, mainTheme;
    public static AudioSource girlSound1, girlSound2, girlSound3, girlSound4, girlSound5, girlSound6, manSound1, manSound2, manSound3;
    public static AudioSource continueShieldKissSound, speedUpSound, explosionSound, buttonClick, shieldPopSound;

    public static SoundManager soundManager;

    void Awake() {
        soundManager = this;
        magnetCollectedSound = mc; springCollectedSound = sc; shieldCollectedSound = shc; doubleCoinsCollectedSound = dcc;
        runningSound = rs; deathSound1 = ds1; deathSound2 = ds2; deathSound3 = ds3; gameOver = go; coinCollected = cc; levelCompleted = lc;
        hidePopup = hp; showPopup = sp;

        girlSound1 = gs1; girlSound2 = gs2; girlSound3 = gs3; girlSound4 = gs4; girlSound5 = gs5; girlSound6 = gs6;
        manSound1 = ms1; manSound2 = ms2; manSound3 = ms3;

        continueShieldKissSound = csk; speedUpSound = su; explosionSound = es; buttonClick = bc; shieldPopSound = sps;

        mainTheme = mainT;

        // A missing key is written as 1, so a first launch starts with music on and later reads
        // find the key; any stored value other than 0 also counts as on.
        if (!PlayerPrefs.HasKey("Music")) {
            PlayerPrefs.SetInt("Music", 1);
            LevelManager.music = true;
        }
        else if (PlayerPrefs.GetInt("Music") == 0) {
            LevelManager.music = false;
        }
        else {
            LevelManager.music = true;
        }

        if (!PlayerPrefs.HasKey("Sound")) {
            PlayerPrefs.SetInt("Sound", 1);
            LevelManager.sound = true;
        }
        else if (PlayerPrefs.GetInt("Sound") == 0) {
            LevelManager.sound = false;
        }
        else {
            LevelManager.sound = true;
        }

        // The key is always present by this point, so only a stored 1 starts the theme, and an
        // already playing theme is not restarted.
        if(!mainTheme.isPlaying && PlayerPrefs.GetInt("Music") == 1)
            mainTheme.Play();
    }

    void Start() {
        //Wycisz wysep muzyke i auto jezeli dzwiek wyciszony
        if (PlayerPrefs.GetInt("Sound") == 0) {
            // Only two levels are scanned: each sequence in the pool and its direct children, so
            // deeper car or well objects keep playing.
            foreach (Transform child in LevelManager.levelManager.obstaclesPool.transform) {
                foreach (Transform child2 in child.transform) {
                    if (child2.gameObject.tag == "Car") {
                        child2.gameObject.GetComponent<AudioSource>().Stop();
                    }
                    else if (child2.gameObject.name == "StreetWell2") {
                        child2.gameObject.GetComponent<AudioSource>().Stop();
                    }
                }
            }
        }
    }

    public static void PlayDeathSound() {
        if (LevelManager.sound) {
            // The integer overload excludes the upper bound, giving 0, 1 or 2, one per death
            // sound.
            int rand = Random.Range(0, 3);
            // The running loop is cut before a death sound plays, and nothing plays at all when
            // sound is off.
            SoundManager.runningSound.Stop();
            switch (rand) {
                case 0:
                    SoundManager.deathSound1.Play();
                    break;
                case 1:
                    SoundManager.deathSound2.Play();
                    break;
                case 2:
                    SoundManager.deathSound3.Play();
                    break;
                default:
                    SoundManager.deathSound1.Play();
                    break;
            }
        }
    }

    public static void TurnOffAllSounds() {
        // The setting is saved, so the next Awake reads 0 and keeps sound off; only the magnet,
        // spring, running and death sources are stopped.
        PlayerPrefs.SetInt("Sound", 0);
        LevelManager.sound = false;
        magnetCollectedSound.Stop(); 
        springCollectedSound.Stop(); runningSound.Stop(); 
        deathSound1.Stop(); deathSound2.Stop(); deathSound3.Stop();
    }

    public static void TurnOnAllSounds() {
        PlayerPrefs.SetInt("Sound", 1);
        LevelManager.sound = true;
        // Only sets the flag back on; PlayerControlls starts the running loop again on the ground.
    }
}

/*
 * When the player enters this trigger during a run, starts a timed speed-up by setting the flag
 * and start time and showing the particles. The pickup also counts toward the speed-up mission,
 * using the same remaining-count text and zero handling as the sewer count, and it can finish the
 * level outside endless mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpScript : MonoBehaviour {
	GameObject suc;

	// Use this for initialization
	void Start () {
		suc = GameObject.Find("SpeedUpsCollected");
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "Player" && LevelManager.gameStarted)
		{
			coll.transform.parent.gameObject.GetComponent<PlayerControlls>().speedUpActive = true;
			coll.transform.parent.gameObject.GetComponent<PlayerControlls>().speedUpStartTime = Time.timeSinceLevelLoad;
			coll.transform.parent.gameObject.GetComponent<PlayerControlls>().speedUpParticle.SetActive(true);

			if (LevelManager.sound)
			{
				SoundManager.speedUpSound.Play();
			}


			LevelManager.speedUpsNumber++;

			// With a target of 4, the first pickup shows "3". At exactly 0 the text is renamed and
			// animated, and below 0 it stays unchanged.
			if(suc != null && LevelManager.speedUpsNumberMission - LevelManager.speedUpsNumber > 0)
			{
				suc.GetComponent<Text>().text = (LevelManager.speedUpsNumberMission - LevelManager.speedUpsNumber).ToString();

			}
			else if(suc != null && LevelManager.speedUpsNumberMission - LevelManager.speedUpsNumber == 0)
			{
				suc.GetComponent<Text>().text = "0";

				if(suc.gameObject.transform.parent.gameObject.name.Contains("1"))
				{
					suc.name = "MissionPanelText1";
				}
				else if(suc.gameObject.transform.parent.gameObject.name.Contains("2")) 
				{
					suc.name = "MissionPanelText2";
				}
				else if(suc.gameObject.transform.parent.gameObject.name.Contains("3")) 
				{
					suc.name = "MissionPanelText3";
				}
				suc.gameObject.transform.parent.gameObject.animation.Play();

			}
			
			if (!LevelManager.endless)
			{
				if(LevelManager.CheckIfMissionIsPassed())
				{
					LevelManager.LevelFinished();
				}
			}

			// play some effect that player is going faster
			LevelManager.levelManager.mainCamera.animation["HighSpeedCamera"].normalizedTime = 0f;
			// Together with resetting normalizedTime, this restarts the camera clip from its start
			// on every pickup.
			LevelManager.levelManager.mainCamera.animation.Play("HighSpeedCamera");
		}

	}
}

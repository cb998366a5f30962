/*
 * Picks a screen resolution from the measured frame rate and the aspect ratio on the first run,
 * and reapplies the saved choice on later runs. Awake stores the starting screen size once under
 * RRWidth and RRHeight. If GPHeight is absent it starts FpsCount, otherwise
 * ChangeResolutionFromPrefs. FpsCount waits two seconds while Update smooths the frame time, then
 * picks one of two sizing paths. Each path saves GPWidth and GPHeight when it chooses a size, then
 * destroys this object two seconds later.
 */
using UnityEngine;
using System.Collections;

public class PhoneSpecificationCheck : MonoBehaviour {
	float deltatime;
	float fps;
	int times;
	void Awake()
	{
		if (!PlayerPrefs.HasKey("RRHeight"))
		{
			PlayerPrefs.SetInt("RRHeight" , Screen.height);
		}
		if (!PlayerPrefs.HasKey("RRWidth"))
		{
			PlayerPrefs.SetInt("RRWidth" , Screen.width);
		}
		if (!PlayerPrefs.HasKey("GPHeight"))
		{
			StartCoroutine(FpsCount());

		}
		else
		{
			StartCoroutine(ChangeResolutionFromPrefs());
			
		}
	}
	IEnumerator ChangeResolutionFromPrefs()
	{
		yield return new WaitForSeconds(2f);
		// GetInt returns 0 for a missing key; every branch that saves GPHeight also saves GPWidth.
		Screen.SetResolution(PlayerPrefs.GetInt("GPWidth") , PlayerPrefs.GetInt("GPHeight") , true);
		Destroy(gameObject);
	}
	IEnumerator FpsCount()
	{
		yield return new WaitForSeconds(2f);
		// deltatime is the smoothed frame time, so a value of 0.025 s gives 40 fps, which is below
		// 48 and takes the lower-resolution path.
		fps = 1.0f / deltatime;
		
		if (fps < 48)
		{
			StartCoroutine(ChangeResolutionToLower());

		}
		else
		{
            StartCoroutine(ChangeResolutionToLoverIfFullHD());
            
		}
	}
	IEnumerator ChangeResolutionToLoverIfFullHD()
	{
		// Camera.main.aspect is width over height, so a 720 x 1280 portrait screen gives 0.5625
		// and falls in this band. Only this band can shrink here; every other aspect saves the
		// current size.
		if (Camera.main.aspect > 0.5f && Camera.main.aspect < 0.572f)
		{
			if (Screen.width > 1000)
			{
				Screen.SetResolution(720 , 1280 , true);
				PlayerPrefs.SetInt("GPWidth" , 720);
				PlayerPrefs.SetInt("GPHeight" , 1280);
			}
			else
			{
				PlayerPrefs.SetInt("GPWidth" , Screen.width);
				PlayerPrefs.SetInt("GPHeight" , Screen.height);
			}
			
		}
		else
		{
			PlayerPrefs.SetInt("GPWidth" , Screen.width);
			PlayerPrefs.SetInt("GPHeight" , Screen.height);
		}
		yield return new WaitForSeconds(2f);
        Destroy(gameObject);
	}
	IEnumerator ChangeResolutionToLower()
	{
		// If no branch matches, nothing is saved and GPHeight stays absent, so the next launch
		// measures again. This happens when the aspect is 0.5 or below or 0.9 or above, or when
		// the width is too small in the first or last band.
		if (Camera.main.aspect > 0.5f && Camera.main.aspect < 0.572f)
		{
			if (Screen.width > 1000)
			{
				Screen.SetResolution(720 , 1280 , true);
				PlayerPrefs.SetInt("GPWidth" , 720);
				PlayerPrefs.SetInt("GPHeight" , 1280);
			}
			else if (Screen.width > 700)
			{
				Screen.SetResolution(480 , 800 , true);
				PlayerPrefs.SetInt("GPWidth" , 480);
				PlayerPrefs.SetInt("GPHeight" , 800);
			}
			else if (Screen.width > 520)
			{
				Screen.SetResolution(405 , 720 , true);
				PlayerPrefs.SetInt("GPWidth" , 405);
				PlayerPrefs.SetInt("GPHeight" , 720);
			}
			else if (Screen.width > 450)
			{
				Screen.SetResolution(405 , 720, true);
				PlayerPrefs.SetInt("GPWidth" , 405);
				PlayerPrefs.SetInt("GPHeight" , 720);
			}

		}
		 else if(Camera.main.aspect >= 0.572f && Camera.main.aspect < 0.59f)
		{
			Screen.SetResolution(500 , 854, true);
			PlayerPrefs.SetInt("GPWidth" , 500);
			PlayerPrefs.SetInt("GPHeight" , 854);
		}
		else if (Camera.main.aspect >= 0.59f && Camera.main.aspect < 0.7f)
		{
			if(Screen.width > 750)
			{
				Screen.SetResolution(480 , 800 , true);
				PlayerPrefs.SetInt("GPWidth" , 480);
				PlayerPrefs.SetInt("GPHeight" , 800);
			}
			else
			{
				Screen.SetResolution(400 , 640 , true);
				PlayerPrefs.SetInt("GPWidth" , 400);
				PlayerPrefs.SetInt("GPHeight" , 640);
			}
				
		}
		else if (Camera.main.aspect >= 0.7f && Camera.main.aspect < 0.9f)
		{
			 if (Screen.width > 1400)
			{
				Screen.SetResolution(1050 , 1400 , true);
				PlayerPrefs.SetInt("GPWidth" , 1050);
				PlayerPrefs.SetInt("GPHeight" , 1400);
			}
			 else if (Screen.width > 1000)
			{
				Screen.SetResolution(600 , 800 , true);
				PlayerPrefs.SetInt("GPWidth" , 600);
				PlayerPrefs.SetInt("GPHeight" , 800);
			}
			 else if (Screen.width > 700)
			{
				Screen.SetResolution(480 , 640 , true);
				PlayerPrefs.SetInt("GPWidth" , 480);
				PlayerPrefs.SetInt("GPHeight" , 640);
			}
		}
		yield return new WaitForSeconds(2f);
        Destroy(gameObject);
	}
	void Update()
	{
			// Each frame moves the average 10% of the way to the latest Time.deltaTime. Starting
			// at 0 with 0.02 s frames, it gives 0.002, then 0.0038, and settles near 0.02.
			deltatime += (Time.deltaTime - deltatime) * 0.1f;
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class Intro : MonoBehaviour
{
	//Load this scene when intro has finished
	public String nextScene = null;
	//Time that activates automatically when the user has not chosen yet
	public int timeShowingIntro = 5;

	void Awake(){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		try{
			// Quality is only lowered on devices without shadow support; 854 pixels wide is the
			// cutoff between level 0 and level 1.
			if(!SystemInfo.supportsShadows){
				if(Screen.width <= 854)
					QualitySettings.SetQualityLevel(0); //change to SD
				else
					QualitySettings.SetQualityLevel(1); //change to HD
			}
		}catch{
			Debug.LogWarning("Can't set quality settings");
		}
	}

	//Show the intro when the application started
	void Start ()
	{
		StartCoroutine (ShowNextScene ());
	}

	//Show the intro for certain time and Load next scene
	private IEnumerator ShowNextScene ()
	{
		yield return new WaitForSeconds (timeShowingIntro);
		
		// The shadow flag is stored and saved before the scene changes so the next scene can read
		// it from saved data.
		if (nextScene != null)
		{
			GameManager.Data.SupportsShadow = SystemInfo.supportsShadows;
			DataManager.Save ();
			SceneManager.LoadSceneAsync (nextScene);
		} else
		{
			Debug.LogWarning ("Don't have write Scene name to load.");
		}
	}
}

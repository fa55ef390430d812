/*
 * Builds the level-select screen for the current stage. Start labels each button in levels and
 * looks up its LevelProps entry by the name "Level-{stageID}-{index}". It creates an unlocked
 * entry for level 1 when there is none, and for level 2 once level 1 is complete and the stage is
 * unlocked. It then sets icons and click handlers from each entry. Clicking an open level stores
 * its name and IDs in GameManager.Data and loads the stage's world scene. Back and Escape return
 * to World; both routes go through LoadSceneAsync, which saves data before switching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class LevelSelectManager : MonoBehaviour
{
	public List<Transform> levels;
	public Button back;
	public Text stageName;
	public GameObject loading;
	public List<Sprite> backSprite;
	public Image background;
	/// <summary>
	/// Set when a scene load starts and not cleared in this class; LoadLevel and Escape check it so
	/// a second load is not started, while the back button is hidden by LoadSceneAsync instead.
	/// </summary>
	private bool isLoading = false;

	[Serializable]
	public class LevelIcons
	{
		public Sprite unlock;
		public Sprite cleared;
		public Sprite star1;
		public Sprite star2;
		public Sprite star3;
	}

	public LevelIcons icons = new LevelIcons();

	public void Awake()
	{
		if (this.enabled)
		{
			GUIAnimSystem.Instance.m_AutoAnimation = false;
			GUIAnimSystem.Instance.m_GUISpeed = 4f;
		}
		// Awake runs before Start, so Start reads GameManager.Data after this load.
		DataManager.Load ();
	}

	void Start ()
	{
		// IdWorld is counted from 1, so world 1 uses backSprite[0]; backSprite needs one sprite
		// per world.
		background.sprite = backSprite[GameManager.Data.Stages[GameManager.Data.CurrentStageID].IdWorld - 1];
		loading.SetActive(false);
		stageName.text = ScriptLocalization.Get("Stage") + " " + GameManager.Data.Stages[GameManager.Data.CurrentStageID].Name;

		// Index of the stage's first level in LevelProps, or -1. It is taken before the loop, so
		// an entry created for level 1 below is not seen here; a new entry is not complete anyway.
		int idFirstLevel = GameManager.Data.LevelProps.FindIndex ((item) => item.Name.Equals (("Level-" + GameManager.Data.CurrentStageID + "-1")));

		for (int i = 0; i < levels.Count; i++)
		{
			// Button i maps to level i + 1, e.g. stage 2 with i = 0 gives "Level-2-1".
			string currentLevelName = "Level-" + GameManager.Data.CurrentStageID + "-" + (i + 1);
			
			int currentLevelProps = GameManager.Data.LevelProps.FindIndex ((item) => item.Name.Equals (currentLevelName));
			// Only the first child whose name contains "Stars" gets a star sprite.
			List<Transform> starsArray = levels [i].GetComponentsInChildren<Transform> ().Where ((g) => g.name.Contains ("Stars")).ToList ();
			Button levelButton = levels [i].GetComponentInChildren<Button> ();
			levelButton.GetComponentInChildren<Text> ().text = (i + 1) +"";

			// Level 1 is always playable: a missing entry is created unlocked and its index is
			// looked up again.
			if (i == 0 && currentLevelProps < 0)
			{
				GameManager.Data.LevelProps.Add (new LevelProps (){Name = currentLevelName, LevelUnlock=true});
				currentLevelProps = GameManager.Data.LevelProps.FindIndex ((item) => item.Name.Equals (currentLevelName));
			}

			if (i == 1 && idFirstLevel >=0 && GameManager.Data.LevelProps [idFirstLevel].LevelComplete && currentLevelProps < 0 && GameManager.Data.Stages[GameManager.Data.CurrentStageID].Unlock == true) {
				
				GameManager.Data.LevelProps.Add (new LevelProps (){Name = currentLevelName,LevelUnlock=true});
				currentLevelProps = GameManager.Data.LevelProps.FindIndex ((item) => item.Name.Equals (currentLevelName));
			}

			// Levels without props stay locked: a click only plays the disabled sound.
			if (currentLevelProps < 0)
			{
				levelButton.onClick.AddListener (PlaySoundLevelLocked);
			}
			else
			{
				// Completed levels show the cleared sprite plus a star sprite for 1 to 3 stars;
				// any other star count leaves the star image as it was.
				if (GameManager.Data.LevelProps [currentLevelProps].LevelComplete)
				{
					if (GameManager.Data.LevelProps [currentLevelProps].Stars == 1)
					{
						starsArray [0].GetComponent<Image> ().sprite = icons.star1;
					} else if (GameManager.Data.LevelProps [currentLevelProps].Stars == 2)
					{
						starsArray [0].GetComponent<Image> ().sprite = icons.star2;
					} else if (GameManager.Data.LevelProps [currentLevelProps].Stars == 3)
					{
						starsArray [0].GetComponent<Image> ().sprite = icons.star3;
					}
					levelButton.GetComponent<Image> ().sprite = icons.cleared;
				} else if (GameManager.Data.LevelProps [currentLevelProps].LevelUnlock)
				{
					levelButton.GetComponent<Image> ().sprite = icons.unlock;
				}
				// currentLevelName is declared inside the loop, so each lambda captures its own
				// value and each button loads its own level.
				levelButton.onClick.AddListener (() =>
				{
					LoadLevel (currentLevelName);
				});
			}
		}

		back.onClick.AddListener (() =>
		{
			StartCoroutine (LoadSceneAsync ("World"));
		});
		GUIAnimSystem.Instance.MoveInAll();
	}

	void PlaySoundLevelLocked ()
	{
		AudioManager.Play2D("ClickDisable");
	}

	/// <summary>
	/// Animates the GUI out, waits 1 s, shows loading and saves, waits another 1 s, then plays a
	/// sound chosen by scene name. Activation stays off until progress reaches 0.9, the value Unity
	/// reports when loading is done but activation is held.
	/// </summary>
	private IEnumerator LoadSceneAsync (string scene)
	{
		isLoading = true;
		GUIAnimSystem.Instance.MoveOutAll();
		back.gameObject.SetActive(false);
		yield return new WaitForSeconds (1f);
		loading.SetActive(true);
		DataManager.Save ();
		yield return new WaitForSeconds (1f);

		if (scene.Contains ("World"))
		{
			AudioManager.Play2D("ClickBack");
		} else if (scene.Contains ("Level"))
		{
			AudioManager.Play2D("LevelSelect");
		}
		
		AsyncOperation async = SceneManager.LoadSceneAsync (scene);
		async.allowSceneActivation = false;
		while (async.progress < 0.9f)
		{
			yield return null;
		}
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Resets restarts and hint mode, then resolves IDs and loads "Level" + IdWorld, e.g. world 2
	/// loads scene "Level2".
	/// </summary>
	void LoadLevel (string levelName)
	{
		if (isLoading) return;
		GameManager.Data.GameRestarts = 0;
		GameManager.Data.IsHintMode =false;
		GameManager.Data.CurrentLevelName = levelName;
		GetLevelIDs (levelName);
		StartCoroutine (LoadSceneAsync ("Level" + GameManager.Data.Stages [GameManager.Data.CurrentStageID].IdWorld));
	}

	/// <summary>
	/// Looks up by CurrentLevelName, which equals levelName when called from LoadLevel.
	/// CurrentLevelID is -1 if Levels has no such name. A missing props entry is appended with only
	/// its Name set, so its index is Count - 1.
	/// </summary>
	void GetLevelIDs (string levelName)
	{
		GameManager.Data.CurrentLevelID = GameManager.Data.Levels.FindIndex ((item) => item.Name.Equals (GameManager.Data.CurrentLevelName));

		GameManager.Data.CurrentLevelPropsID = GameManager.Data.LevelProps.FindIndex ((item) => item.Name.Equals (GameManager.Data.CurrentLevelName));
		
		if (GameManager.Data.CurrentLevelPropsID == -1)
		{
			GameManager.Data.LevelProps.Add (new LevelProps () {Name = GameManager.Data.CurrentLevelName});
			GameManager.Data.CurrentLevelPropsID = GameManager.Data.LevelProps.Count - 1;
		}
	}

	// Update is called once per frame
	void Update ()
	{
   		// Escape goes back to World unless a load has already begun.
   		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (isLoading) return;
			StartCoroutine (LoadSceneAsync ("World"));
		}
	}
}

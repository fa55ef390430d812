/*
 * Holds the game's state as one serializable object: stage and level lists, the current selection
 * IDs, play counters and timers, settings toggles, store flags and timestamps. Each private field
 * carries UnityEngine.SerializeField, so Unity's serializer includes it even though it is private.
 * Each field is paired with a public property that reads and writes it directly, with no checks.
 * GameManager keeps the one shared instance. GameSetup fills Stages and Language when it rebuilds
 * the data, and IAPManager updates AdFree, AvailableHints, LastTimeFacebook and stage unlocks.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class GameData {

	/// <summary>
	/// stages has no initializer, so it is null until Stages is assigned. GameSetup either assigns
	/// a fresh list in CreateData or calls DataManager.Load before it reads Stages.Count.
	/// </summary>
	[UnityEngine.SerializeField]
	private List<Stage> stages;

	/// <summary>
	/// Unlike stages, levels and levelProps start as empty lists, so Count and Clear work on a new
	/// instance. GameSetup.Awake clears Levels on every start.
	/// </summary>
	[UnityEngine.SerializeField]
	private List<Level> levels = new List<Level>();

	[UnityEngine.SerializeField]
	private List<LevelProps> levelProps = new List<LevelProps>();

	[UnityEngine.SerializeField]
	private string currentLevelName = string.Empty;

	[UnityEngine.SerializeField]
	private bool isGameOver;

	[UnityEngine.SerializeField]
	private bool isPathComplete;

	[UnityEngine.SerializeField]
	private bool theyCanMove;

	[UnityEngine.SerializeField]
	private bool theyMet;

	[UnityEngine.SerializeField]
	private bool showWin;

	/// <summary>
	/// isPaused starts true, as do genuine, sfxOnOff, shadowOnOff and showGPS. Every other bool
	/// field starts false.
	/// </summary>
	[UnityEngine.SerializeField]
	private bool isPaused = true;

	[UnityEngine.SerializeField]
	private bool isHintMode;

	[UnityEngine.SerializeField]
	private bool isStarMode;

	[UnityEngine.SerializeField]
	private bool genuine = true;

	[UnityEngine.SerializeField]
	private bool sfxOnOff = true;

	[UnityEngine.SerializeField]
	private bool shadowOnOff = true;

	[UnityEngine.SerializeField]
	private bool showGPS = true;

	[UnityEngine.SerializeField]
	private int currentLevelStars;

	[UnityEngine.SerializeField]
	private int totalStars;

	[UnityEngine.SerializeField]
	private int totalLevels;

	[UnityEngine.SerializeField]
	private int currentHintID;

	/// <summary>
	/// availableHints is the counter that IAPManager raises on hint purchases and Facebook shares,
	/// and it is what the store's hints label shows. It is a separate field from hints below.
	/// </summary>
	[UnityEngine.SerializeField]
	private int availableHints;

	/// <summary>
	/// IAPManager uses CurrentStageID directly as an index into Stages, so it must stay between 0
	/// and Stages.Count - 1. Because a stage's Id is its index plus one, the stage with Id 10 sits
	/// at index 9.
	/// </summary>
	[UnityEngine.SerializeField]
	private int currentStageID;

	[UnityEngine.SerializeField]
	private int currentLevelID;

	[UnityEngine.SerializeField]
	private int currentLevelPropsID;

	[UnityEngine.SerializeField]
	private int hints;

	[UnityEngine.SerializeField]
	private int gameRestarts;

	[UnityEngine.SerializeField]
	private int moves;

	[UnityEngine.SerializeField]
	private float playedTime;

	[UnityEngine.SerializeField]
	private float timeLimit;

	/// <summary>
	/// Holds the DateTime.Now.toEpochTime() value stamped at the last successful share and starts
	/// at 0. IAPManager.Update adds facebookInterval to it to decide when the share button reopens.
	/// </summary>
	[UnityEngine.SerializeField]
	private long lastTimeFacebook;

	[UnityEngine.SerializeField]
	private long lastTimeVideo;

	[UnityEngine.SerializeField]
	private string language;

	[UnityEngine.SerializeField]
	private bool supportsShadow;

	/// <summary>
	/// IAPManager sets this true after a successful ad-free purchase, or when that purchase fails
	/// because the item is already owned.
	/// </summary>
	[UnityEngine.SerializeField]
	private bool adFree;

	[UnityEngine.SerializeField]
	private int rateTime;

	[UnityEngine.SerializeField]
	private string spendProbability = string.Empty;

	/// <summary>
	/// Stages hands out the list itself rather than a copy, so GameSetup's index writes and Add
	/// calls change the stored stages in place.
	/// </summary>
	public List<Stage> Stages{
		get { return stages; }
		set { stages = value; }
	}

	public bool IsGameOver{
		get { return isGameOver; }
		set { isGameOver = value; }
	}

	public bool IsPathComplete{
		get { return isPathComplete; }
		set { isPathComplete = value; }
	}

	public bool TheyCanMove{
		get { return theyCanMove; }
		set { theyCanMove = value; }
	}
	public bool TheyMet{
		get { return theyMet; }
		set { theyMet = value; }
	}

	public bool ShowWin{
		get { return showWin; }
		set { showWin = value; }
	}

	public bool IsHintMode{
		get { return isHintMode; }
		set { isHintMode = value; }
	}

	public bool IsStarMode{
		get { return isStarMode; }
		set { isStarMode = value; }
	}

	public int CurrentLevelStars{
		get { return currentLevelStars; }
		set { currentLevelStars = value; }
	}

	public int TotalStars{
		get { return totalStars; }
		set { totalStars = value; }
	}

	public int TotalLevels{
		get { return totalLevels; }
		set { totalLevels = value; }
	}

	public int CurrentHintID{
		get { return currentHintID; }
		set { currentHintID = value; }
	}

	public int AvailableHints{
		get { return availableHints; }
		set { availableHints = value; }
	}

	public List<Level> Levels{
		get { return levels; }
		set { levels = value; }
	}

	public List<LevelProps> LevelProps{
		get { return levelProps; }
		set { levelProps = value; }
	}

	public int CurrentStageID{
		get { return currentStageID; }
		set { currentStageID = value; }
	}

	public int CurrentLevelID{
		get { return currentLevelID; }
		set { currentLevelID = value; }
	}

	public int CurrentLevelPropsID{
		get { return currentLevelPropsID; }
		set { currentLevelPropsID = value; }
	}

	public string CurrentLevelName{
		get { return currentLevelName; }
		set { currentLevelName = value; }
	}

	public int Hints{
		get { return hints; }
		set { hints = value; }
	}

	public int GameRestarts{
		get { return gameRestarts; }
		set { gameRestarts = value; }
	}

	public int Moves{
		get { return moves; }
		set { moves = value; }
	}

	public float PlayedTime{
		get { return playedTime; }
		set { playedTime = value; }
	}

	public float TimeLimit{
		get { return timeLimit; }
		set { timeLimit = value; }
	}

	public long LastTimeFacebook{
		get { return lastTimeFacebook; }
		set { lastTimeFacebook = value; }
	}

	public long LastTimeVideo{
		get { return lastTimeVideo; }
		set { lastTimeVideo = value; }
	}

	public string Language{
		get { return language; }
		set { language = value; }
	}

	public bool IsPaused {
		get { return isPaused; }
		set { isPaused = value; }
	}

	public bool Genuine {
		get { return genuine; }
		set { genuine = value; }
	}

	public bool SfxOnOff {
		get { return sfxOnOff; }
		set { sfxOnOff = value; }
	}

	public bool ShadowOnOff {
		get { return shadowOnOff; }
		set { shadowOnOff = value; }
	}

	public bool SupportsShadow{
		get { return supportsShadow; }
		set { supportsShadow = value; }
	}

	public bool AdFree{
		get { return adFree; }
		set { adFree = value; }
	}

	public bool ShowGPS{
		get { return showGPS; }
		set { showGPS = value; }
	}

	public int RateTime{
		get { return rateTime; }
		set { rateTime = value; }
	}

	public string SpendProbability
	{
		get { return spendProbability; }
		set { spendProbability = value; }
	}

}

/*
 * Stores GameManager.Data as JSON in PlayerPrefs. Load keeps the current Data when nothing has
 * been saved.
 */
using UnityEngine;

public static class DataManager {

	private const string key = "GameData";

	public static void Save() {
		PlayerPrefs.SetString(key, JsonUtility.ToJson(GameManager.Data));
		PlayerPrefs.Save();
	}

	public static void Load() {
		if (PlayerPrefs.HasKey(key)) {
			GameManager.Data = JsonUtility.FromJson<GameData>(PlayerPrefs.GetString(key));
		}
	}
}

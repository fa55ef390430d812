/*
 * Runs when its object wakes and makes sure GameManager.Data has a stage list, either by
 * rebuilding the defaults or by loading stored data and upgrading it. A float stored in
 * PlayerPrefs under BuildVersion is compared with this script's buildVersion. A match loads
 * through DataManager; anything else rebuilds the data. A rebuild picks a language from the
 * device's system language, creates the stages for worlds 1 to 6 and then appends world 7, so the
 * two setup methods must run in that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSetup : MonoBehaviour {

	public int heart;
	public int coins;

	public bool DeleteData;
	public int achievements;

	/// <summary>
	/// Any install whose stored BuildVersion differs from this value rebuilds its data on the next
	/// start instead of loading it.
	/// </summary>
	private float buildVersion = 0.001f;

	private void Awake()
	{

		if(DeleteData){
			
			// Setting DeleteData in the Inspector forces a rebuild even when the stored build
			// version matches.
			CreateData();

		}else{

			// PlayerPrefs.GetFloat returns 0 when the key has never been written. A first run
			// therefore differs from buildVersion and takes the rebuild branch.
			float tBuildVersion = PlayerPrefs.GetFloat("BuildVersion");
			
			if(tBuildVersion == buildVersion){
				
				DataManager.Load();

				// Loaded data with exactly 24 stages gets the four world 7 stages appended and is
				// saved right away, so the next start sees 28 and skips this step. Lists of any
				// other length are left as loaded.
				if(GameManager.Data.Stages.Count == 24){

					Debug.Log("Add new stages");

					SetupStagesWorld7();
					DataManager.Save();
				}


			}else{
				
				CreateData();
				
			}
		}

		// Levels is emptied on every start, whichever branch ran, so no level entries carry over
		// from loaded or rebuilt data.
		GameManager.Data.Levels.Clear();
	}

	/// <summary>
	/// Writes BuildVersion before building anything, so the next start takes the load branch. Only
	/// Language and Stages are replaced; every other GameData field keeps the value it already
	/// holds.
	/// </summary>
	private void CreateData(){
		
		PlayerPrefs.SetFloat("BuildVersion", buildVersion);
		
		// Maps eleven system languages to their names, and any other language falls back to
		// English.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.English:
			GameManager.Data.Language = "English";
			break;
		case SystemLanguage.Spanish:
			GameManager.Data.Language = "Spanish";
			break;
		case SystemLanguage.Portuguese:
			GameManager.Data.Language = "Portuguese";
			break;
		case SystemLanguage.Russian:
			GameManager.Data.Language = "Russian";
			break;
		case SystemLanguage.French:
			GameManager.Data.Language = "French";
			break;
		case SystemLanguage.German:
			GameManager.Data.Language = "German";
			break;
		case SystemLanguage.Italian :
			GameManager.Data.Language = "Italian";
			break;
		case SystemLanguage.Chinese :
			GameManager.Data.Language = "Chinese";
			break;
		case SystemLanguage.Korean :
			GameManager.Data.Language = "Korean";
			break;
		case SystemLanguage.Japanese :
			GameManager.Data.Language = "Japanese";
			break;
		case SystemLanguage.Arabic :
			GameManager.Data.Language = "Arabic";
			break;
		default:
			GameManager.Data.Language = "English";
			break;
		}

		// Creates exactly 24 blank stages, because SetupStages writes indices 0 to 23 and
		// SetupStagesWorld7 expects 24 entries before it appends.
		List<Stage> tStages = new List<Stage>();

		for (int i = 0; i < 24; i++) {
			tStages.Add (new Stage ());
		}

		GameManager.Data.Stages = tStages;

		SetupStages ();
		SetupStagesWorld7();

		// Saves once, after all 28 stages exist.
		DataManager.Save();
	}

	/// <summary>
	/// Fills four stages per world across worlds 1 to 6, with Id equal to index plus one and names
	/// running A to X. Only the first stage starts unlocked. For example, index 9 gets IdWorld 3,
	/// Id 10 and name J. Stages must already hold at least 24 entries.
	/// </summary>
	private void SetupStages(){

		GameManager.Data.Stages[0].IdWorld = 1;
		GameManager.Data.Stages[0].Id = 1;
		GameManager.Data.Stages[0].Name = "A";
		GameManager.Data.Stages[0].Unlock = true;

		GameManager.Data.Stages[1].IdWorld = 1;
		GameManager.Data.Stages[1].Id = 2;
		GameManager.Data.Stages[1].Name = "B";
		GameManager.Data.Stages[1].Unlock = false;

		GameManager.Data.Stages[2].IdWorld = 1;
		GameManager.Data.Stages[2].Id = 3;
		GameManager.Data.Stages[2].Name = "C";
		GameManager.Data.Stages[2].Unlock = false;

		GameManager.Data.Stages[3].IdWorld = 1;
		GameManager.Data.Stages[3].Id = 4;
		GameManager.Data.Stages[3].Name = "D";
		GameManager.Data.Stages[3].Unlock = false;



		GameManager.Data.Stages[4].IdWorld = 2;
		GameManager.Data.Stages[4].Id = 5;
		GameManager.Data.Stages[4].Name = "E";
		GameManager.Data.Stages[4].Unlock = false;

		GameManager.Data.Stages[5].IdWorld = 2;
		GameManager.Data.Stages[5].Id = 6;
		GameManager.Data.Stages[5].Name = "F";
		GameManager.Data.Stages[5].Unlock = false;

		GameManager.Data.Stages[6].IdWorld = 2;
		GameManager.Data.Stages[6].Id = 7;
		GameManager.Data.Stages[6].Name = "G";
		GameManager.Data.Stages[6].Unlock = false;

		GameManager.Data.Stages[7].IdWorld = 2;
		GameManager.Data.Stages[7].Id = 8;
		GameManager.Data.Stages[7].Name = "H";
		GameManager.Data.Stages[7].Unlock = false;


		GameManager.Data.Stages[8].IdWorld = 3;
		GameManager.Data.Stages[8].Id = 9;
		GameManager.Data.Stages[8].Name = "I";
		GameManager.Data.Stages[8].Unlock = false;

		GameManager.Data.Stages[9].IdWorld = 3;
		GameManager.Data.Stages[9].Id = 10;
		GameManager.Data.Stages[9].Name = "J";
		GameManager.Data.Stages[9].Unlock = false;

		GameManager.Data.Stages[10].IdWorld = 3;
		GameManager.Data.Stages[10].Id = 11;
		GameManager.Data.Stages[10].Name = "K";
		GameManager.Data.Stages[10].Unlock = false;

		GameManager.Data.Stages[11].IdWorld = 3;
		GameManager.Data.Stages[11].Id = 12;
		GameManager.Data.Stages[11].Name = "L";
		GameManager.Data.Stages[11].Unlock = false;


		GameManager.Data.Stages[12].IdWorld = 4;
		GameManager.Data.Stages[12].Id = 13;
		GameManager.Data.Stages[12].Name = "M";
		GameManager.Data.Stages[12].Unlock = false;

		GameManager.Data.Stages[13].IdWorld = 4;
		GameManager.Data.Stages[13].Id = 14;
		GameManager.Data.Stages[13].Name = "N";
		GameManager.Data.Stages[13].Unlock = false;

		GameManager.Data.Stages[14].IdWorld = 4;
		GameManager.Data.Stages[14].Id = 15;
		GameManager.Data.Stages[14].Name = "O";
		GameManager.Data.Stages[14].Unlock = false;

		GameManager.Data.Stages[15].IdWorld = 4;
		GameManager.Data.Stages[15].Id = 16;
		GameManager.Data.Stages[15].Name = "P";
		GameManager.Data.Stages[15].Unlock = false;


		GameManager.Data.Stages[16].IdWorld = 5;
		GameManager.Data.Stages[16].Id = 17;
		GameManager.Data.Stages[16].Name = "Q";
		GameManager.Data.Stages[16].Unlock = false;

		GameManager.Data.Stages[17].IdWorld = 5;
		GameManager.Data.Stages[17].Id = 18;
		GameManager.Data.Stages[17].Name = "R";
		GameManager.Data.Stages[17].Unlock = false;

		GameManager.Data.Stages[18].IdWorld = 5;
		GameManager.Data.Stages[18].Id = 19;
		GameManager.Data.Stages[18].Name = "S";
		GameManager.Data.Stages[18].Unlock = false;

		GameManager.Data.Stages[19].IdWorld = 5;
		GameManager.Data.Stages[19].Id = 20;
		GameManager.Data.Stages[19].Name = "T";
		GameManager.Data.Stages[19].Unlock = false;


		GameManager.Data.Stages[20].IdWorld = 6;
		GameManager.Data.Stages[20].Id = 21;
		GameManager.Data.Stages[20].Name = "U";
		GameManager.Data.Stages[20].Unlock = false;

		GameManager.Data.Stages[21].IdWorld = 6;
		GameManager.Data.Stages[21].Id = 22;
		GameManager.Data.Stages[21].Name = "V";
		GameManager.Data.Stages[21].Unlock = false;

		GameManager.Data.Stages[22].IdWorld = 6;
		GameManager.Data.Stages[22].Id = 23;
		GameManager.Data.Stages[22].Name = "W";
		GameManager.Data.Stages[22].Unlock = false;

		GameManager.Data.Stages[23].IdWorld = 6;
		GameManager.Data.Stages[23].Id = 24;
		GameManager.Data.Stages[23].Name = "X";
		GameManager.Data.Stages[23].Unlock = false;
	}

	/// <summary>
	/// Appends four blank stages and fills indices 24 to 27 as world 7, with Ids 25 to 28, all
	/// locked. Stages must hold exactly 24 entries beforehand; with any other count the new stages
	/// would not land at those indices.
	/// </summary>
	private void SetupStagesWorld7(){

		GameManager.Data.Stages.Add (new Stage ());
		GameManager.Data.Stages.Add (new Stage ());
		GameManager.Data.Stages.Add (new Stage ());
		GameManager.Data.Stages.Add (new Stage ());

		GameManager.Data.Stages[24].IdWorld = 7;
		GameManager.Data.Stages[24].Id = 25;
		GameManager.Data.Stages[24].Name = "Y";
		GameManager.Data.Stages[24].Unlock = false;

		GameManager.Data.Stages[25].IdWorld = 7;
		GameManager.Data.Stages[25].Id = 26;
		GameManager.Data.Stages[25].Name = "Z";
		GameManager.Data.Stages[25].Unlock = false;

		GameManager.Data.Stages[26].IdWorld = 7;
		GameManager.Data.Stages[26].Id = 27;
		GameManager.Data.Stages[26].Name = "AA";
		GameManager.Data.Stages[26].Unlock = false;

		GameManager.Data.Stages[27].IdWorld = 7;
		GameManager.Data.Stages[27].Id = 28;
		GameManager.Data.Stages[27].Name = "AB";
		GameManager.Data.Stages[27].Unlock = false;
	}
	
}

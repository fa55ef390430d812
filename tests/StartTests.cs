/*
 * Checks the first start, a later start over a shorter save, the world map, level select and the
 * save round trip. A new Game starts with a fresh save. Game.Restarted lets a first session change
 * data and save it before the second start loads it. Data is read through GameManager.Data and
 * stored with DataManager.Save and Load.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1, 2 and 6: the starts, the world map and level select.
public class StartTests
{
	[Fact]
	public void FirstStartCreatesTheSaveShowsTheIntroAndOpensWorld()
	{
		using Game game = new Game();
		// The intro is showing at four seconds and the map at six. The first start creates 28
		// stages, the last being AB in world 7, with only A unlocked.
		Assert.Contains("scene Intro", game.Run("wait 4", "show"));
		Assert.Contains("scene World", game.Run("wait 2", "show"));
		Assert.Equal(28, GameManager.Data.Stages.Count);
		Assert.Equal("AB", GameManager.Data.Stages[27].Name);
		Assert.Equal(7, GameManager.Data.Stages[27].IdWorld);
		Assert.Equal(new[] { "A" }, GameManager.Data.Stages.Where(s => s.Unlock).Select(s => s.Name));
		Assert.Equal("English", GameManager.Data.Language);
		Assert.True(GameManager.Data.SupportsShadow);
		Assert.True(PlayerPrefs.HasKey("GameData"));
	}

	[Fact]
	public void LaterStartLoadsTheSaveAndGainsWorldSeven()
	{
		using Game later = Game.Restarted(first =>
		{
			// A save cut to 24 stages loads back with 28, with Y at index 24, and keeps its 4
			// hints.
			first.Run("wait 6");
			GameManager.Data.AvailableHints = 4;
			GameManager.Data.Stages.RemoveRange(24, 4);
			DataManager.Save();
		});
		Assert.Equal(4, GameManager.Data.AvailableHints);
		Assert.Equal(28, GameManager.Data.Stages.Count);
		Assert.Equal("Y", GameManager.Data.Stages[24].Name);
	}

	[Fact]
	public void WorldMapRaisesStagesZoomsInAndOpensStagesOrTheirPreview()
	{
		using Game game = new Game();
		string map = game.Run("wait 6", "show");
		Assert.Contains("Sound Plup", map);
		// An unlocked stage shows blue and a locked one grey.
		Assert.Contains("stage Stage-A blue", map);
		Assert.Contains("stage Stage-B grey", map);
		Assert.Contains("panel startHerePanel", map);
		Assert.Contains("text stars: 0", map);

		// Tapping World1 plays Swing and zooms the camera. A locked stage opens only its preview.
		Assert.Contains("Sound Swing", game.Run("tap World1", "wait 1"));
		Assert.True(Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("World1"));
		string preview = game.Run("tap Stage-B", "wait 1", "show");
		Assert.Contains("panel previewPanel", preview);
		Assert.Contains("text stageName: Stage B", preview);
		Assert.Contains("text stageDesc: Complete stage A to open this stage", preview);

		// Two Escapes close the preview and zoom out. Tapping the unlocked Stage A then opens
		// level select.
		game.Run("key Escape", "wait 1", "key Escape", "wait 1");
		Assert.True(Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Init"));
		Assert.Contains("scene LevelSelect", game.Run("tap World1", "wait 1", "tap Stage-A", "wait 3", "show"));
	}

	[Fact]
	public void LevelSelectOpensTheFirstLevelOnlyAndGoesBack()
	{
		using Game game = new Game();
		string select = game.Run("wait 6", "tap World1", "wait 1", "tap Stage-A", "wait 3", "show");
		Assert.Contains("text stageName: Stage A", select);
		// Only Level1 is unlocked. Clicking a locked level plays ClickDisable and stays on level
		// select.
		Assert.Contains("button Level1 unlock", select);
		Assert.Contains("text Level16: 16", select);
		Assert.DoesNotContain("ClickDisable", select);
		string locked = game.Run("click Level2", "wait 3", "show");
		Assert.Contains("scene LevelSelect", locked);
		Assert.Contains("Sound ClickDisable", locked);
		Assert.Contains("scene World", game.Run("click back", "wait 3", "show"));
		Assert.Contains("scene Level1", game.Run("tap World1", "wait 1", "tap Stage-A", "wait 3", "click Level1", "wait 3", "show"));
	}

	[Fact]
	public void SaveAndLoadRoundTripEveryField()
	{
		using Game game = new Game();
		game.Run("wait 6");
		GameManager.Data.LevelProps.Add(new LevelProps { Name = "Level-0-1", LevelComplete = true, Stars = 2, BestMoves = 5 });
		GameManager.Data.LastTimeFacebook = 1234567890123;
		GameManager.Data.TimeLimit = 0.1f;
		// The JSON taken before Save must equal the JSON of a new GameData after Load, so the
		// added LevelProps, the long time and the float all round-trip.
		string saved = JsonUtility.ToJson(GameManager.Data);
		DataManager.Save();
		GameManager.Data = new GameData();
		DataManager.Load();
		Assert.Equal(saved, JsonUtility.ToJson(GameManager.Data));
		Assert.Equal(18, GameManager.Data.Levels.Count);

		// With the data path pointed where nothing was saved, Load leaves the data in memory
		// unchanged, so the 9 hints stay.
		System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", game.Folder + "-empty");
		GameManager.Data.AvailableHints = 9;
		DataManager.Load();
		Assert.Equal(9, GameManager.Data.AvailableHints);
	}
}

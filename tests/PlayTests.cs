/*
 * Starts levels with Game.Play, which can take a setup action such as unlocking the level, then
 * sends slides, clicks, keys, focus changes and waits through Run. A swipe names a tile by two
 * coordinates and a direction. show lists pieces with their coordinates and state, so board checks
 * match the ends of those lines. State is read from GameManager.Data and from scene objects found
 * by name or tag. Tests that need a second session open another Game in the same method.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 3 (in a level), 10, 11, 12, 15 to 19 and 21, and the rules they rest on: Escape's order, the hint panel and the FPS warning.
public class PlayTests
{
	/// <summary>
	/// True when the object tagged Light casts shadows of any kind; the pause and warning panels
	/// switch these shadows.
	/// </summary>
	static bool Shadows() => GameObject.FindWithTag("Light").GetComponent<Light>().shadows != LightShadows.None;

	[Fact]
	public void ThePausePanelTurnsShadowsMusicAndLanguage()
	{
		using Game game = new Game();
		game.Play("Level-0-1");
		// One click each turns shadows off, sound off and the language from English to Spanish.
		// The second shadow click turns shadows back on.
		game.Run("click pause", "click shadow", "click music", "click language");
		Assert.False(Shadows());
		Assert.False(GameManager.Data.SfxOnOff);
		Assert.Equal("Spanish", GameManager.Data.Language);
		Assert.Equal("Spanish", GameManager.Data.Language);
		game.Run("click shadow");
		Assert.True(Shadows());
		// With sound off, a slide made after resuming logs no Sound line.
		Assert.DoesNotContain("Sound", game.Run("click resume", "wait 1", "swipe 3 0 Left", "wait 1"));
	}

	[Fact]
	public void RestartResetsTheBoardInPlaceAndTheGameOverRestartReloads()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		// Moving the tile at 2 1 up moves the empty tile. restart2 puts the empty tile back at 2
		// 1, the countdown back to 00:19 and Moves to 0, and a further click finds restart2 off.
		game.Run("swipe 2 1 Up", "wait 3");
		string reset = game.Run("click restart2", "wait 0.6", "show");
		Assert.EndsWith(" 2 1", reset.Split('\n').First(l => l.Contains("EmptyTile")));
		Assert.Contains("text targetTime: 00:19", reset);
		Assert.Equal(0, GameManager.Data.Moves);
		Assert.Contains("restart2 is off", game.Run("click restart2"));

		// A 22-second wait outlasts the 19-second countdown. The game-over restart reloads the
		// level, which replays the Level1 music and clears IsGameOver.
		string reload = game.Run("wait 22", "click goRestart", "wait 4", "show");
		Assert.Contains("Sound Level1", reload);
		Assert.False(GameManager.Data.IsGameOver);
		Assert.Contains("text targetTime: 00:19", reload);
	}

	[Fact]
	public void PauseByButtonEscapeOrFocusAndLeave()
	{
		using Game game = new Game();
		game.Play("Level-0-1");
		// The pause button and Escape both toggle pause, and losing focus pauses. home on the
		// pause panel returns to level select.
		Assert.Contains("panel pausePanel in", game.Run("click pause", "show"));
		Assert.True(GameManager.Data.IsPaused);
		Assert.DoesNotContain("pausePanel", game.Run("click resume", "wait 1", "show"));
		Assert.False(GameManager.Data.IsPaused);
		Assert.Contains("pausePanel", game.Run("key Escape", "show"));
		Assert.DoesNotContain("pausePanel", game.Run("key Escape", "show"));
		Assert.Contains("pausePanel", game.Run("focus off", "show"));
		Assert.Contains("scene LevelSelect", game.Run("click home", "wait 3", "show"));
	}

	[Fact]
	public void AHintResetsTheBoardShowsTheGhostAndTakesOnlyThatSlide()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => { Game.Unlock("Level-0-2"); GameManager.Data.AvailableHints = 1; });
		// The hint costs the one hint, sets Moves to 0 and resets the board. The slide sent
		// straight after it is not taken, so the ghost line still ends in 2.
		string hinted = game.Run("swipe 2 1 Up", "wait 1", "swipe 3 1 Left", "wait 0.4", "click hint", "swipe 3 2 Left", "wait 1.5", "show");
		Assert.Equal(0, GameManager.Data.AvailableHints);
		Assert.Equal(0, GameManager.Data.Moves);
		Assert.EndsWith(" 2", hinted.Split('\n').First(l => l.StartsWith("ghost HorizontalTile(Clone)")));
		// In hint mode a slide other than the hinted one is refused, so no TileSlide sound plays.
		Assert.DoesNotContain("TileSlide", game.Run("swipe 1 2 Right", "wait 1"));
		// The hinted slide moves the ghost to 3 1, and following that ghost completes the path.
		game.Run("swipe 3 2 Left", "wait 1.5");
		Assert.Contains("ghost HorizontalTile(Clone) 3 1", game.Run("show"));
		game.Run("swipe 3 1 Up", "wait 1");
		Assert.True(GameManager.Data.IsPathComplete);
	}

	[Fact]
	public void TheHintPanelComesAfterFiveStartsAndWithNoHintsTheAdPanel()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		// With no hints and an ad available, hint opens the ad panel instead of the hint panel.
		AdsManager.isAdAvailable = true;
		Assert.Contains("panel adPanel in", game.Run("click hint", "wait 0.1", "show"));
		game.Run("click adClose", "wait 1");
		// The level's own start counts as the first of five: three restarts bring no panel, and
		// the fourth makes five and opens the hint panel. Closing that panel zeroes the count and
		// unpauses.
		for (int i = 0; i < 3; i++)
			Assert.DoesNotContain("hintPanel", game.Run("click restart", "wait 1", "show"));
		Assert.Contains("panel hintPanel in", game.Run("click restart", "wait 1", "show"));
		Assert.Equal(5, GameManager.Data.GameRestarts);
		game.Run("click hintClose", "wait 1.5");
		Assert.Equal(0, GameManager.Data.GameRestarts);
		Assert.False(GameManager.Data.IsPaused);
	}

	[Fact]
	public void AutoRotatingTilesTurnOnEveryMoveAndBackOnUndo()
	{
		using Game game = new Game();
		game.Play("Level-0-5", () => Game.Unlock("Level-0-5"));
		// The auto-rotating tile at 3 2 turns from UpLeft to UpRight on a move, and undo turns it
		// back.
		Assert.Contains("piece UpRightTile 3 2 Start", game.Run("swipe 2 0 Up", "wait 1", "show"));
		Assert.Contains("piece UpLeftTile 3 2 Start", game.Run("click undo", "wait 0.2", "show"));
	}

	[Fact]
	public void TutorialHelpHandAndHintPickup()
	{
		using Game game = new Game();
		// Level1 opens with its help panel and Help1 text. Escape closes the panel, and the Hand
		// pointer stays until the first slide.
		string help = game.Run("wait 6", "tap World1", "wait 1", "tap Stage-A", "wait 3", "click Level1", "wait 4", "show");
		Assert.Contains("panel helpPanel in", help);
		Assert.Contains("text helpText: Help1", help);
		Assert.DoesNotContain("helpPanel", game.Run("key Escape", "show"));
		Assert.NotNull(GameObject.Find("Hand"));
		game.Run("swipe 3 0 Left", "wait 1");
		Assert.Null(GameObject.Find("Hand"));

		using Game pickup = new Game();
		pickup.Play("Level-0-8", () => Game.Unlock("Level-0-8"));
		Assert.Contains("piece Hint(Clone)", pickup.Run("show"));
		// Solve's log and ten more seconds are joined, so TakeHint is found in whichever part it
		// lands.
		Assert.Contains("Sound TakeHint", pickup.Solve("Level-0-8") + pickup.Run("wait 10"));
		Assert.Equal(1, GameManager.Data.AvailableHints);
	}

	[Fact]
	public void UnderTwentyFramesASecondTheWarningPausesAndOkTurnsShadowsOffOrCloseKeepsThem()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		// At 10 frames a second, the warning appears within four seconds and pauses. closeWarning
		// keeps shadows, unpauses, and the warning stays away for the next five seconds.
		Assert.Contains("panel warningPanel in", game.Run("fps 10", "wait 4", "show"));
		Assert.True(GameManager.Data.IsPaused);
		game.Run("click closeWarning");
		Assert.True(Shadows());
		Assert.False(GameManager.Data.IsPaused);
		Assert.Equal(16, GameManager.Data.Hints);
		Assert.DoesNotContain("warningPanel", game.Run("wait 5", "show"));

		using Game other = new Game();
		other.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		// In another session, okWarning turns shadows off instead.
		other.Run("fps 10", "wait 4", "click okWarning");
		Assert.False(Shadows());
		Assert.False(GameManager.Data.IsPaused);
	}

	[Fact]
	public void TheWarningWaitsWhileTheHelpPanelIsOpen()
	{
		using Game game = new Game();
		// Low frame rate while help is open brings no warning. The warning shows once help is
		// closed.
		game.Run("wait 6", "tap World1", "wait 1", "tap Stage-A", "wait 3", "click Level1", "fps 10", "wait 10");
		Assert.DoesNotContain("warningPanel", game.Run("show"));
		Assert.Contains("panel warningPanel", game.Run("click helpClose", "wait 1", "show"));
	}

	[Fact]
	public void EachSceneHasItsMusicAndTheLoopsPlayOnTheMapAndTheWalk()
	{
		using Game game = new Game();
		// The map plays World and the Sea loop, and level select stops World. The level plays
		// Level1, and Walk plays while the character walks.
		string map = game.Run("wait 6");
		Assert.Contains("Sound World", map);
		Assert.Contains("Sound Sea", map);
		string select = game.Run("tap World1", "wait 1", "tap Stage-A", "wait 3");
		Assert.DoesNotContain("Sound World", select);
		string level = game.Run("click Level1", "wait 4", "click helpClose", "swipe 3 0 Left", "wait 2");
		Assert.Contains("Sound Level1", level);
		Assert.Contains("Sound Walk", level);

		using Game seventh = new Game();
		// Level-24-1 uses Level7 music, which appears in the text Play returns.
		Assert.Contains("Sound Level7", seventh.Play("Level-24-1"));
	}

	[Fact]
	public void CharactersIdleRunWinAndFaceTheCamera()
	{
		using Game game = new Game();
		game.Play("Level-0-1");
		// Left alone for 200 seconds at 0 1, the character idles and fires Idle2. A slide makes it
		// run, and it shows Win later.
		Assert.Contains("Nino_Halloween(Clone) 0 1 Idle", game.Run("wait 200", "show"));
		Assert.Contains("Idle2", TileManager.nino.GetComponent<Animator>().triggers);
		Assert.Contains(" Run", game.Run("swipe 3 0 Left", "wait 1", "show"));
		Assert.Contains(" Win", game.Run("wait 8", "show"));
		// After key F, the character's forward equals the camera's forward reversed, so it faces
		// the camera.
		game.Run("key F");
		Assert.Equal(-Camera.main.transform.forward, TileManager.nino.forward);
	}

	[Fact]
	public void EscapeInALevelClosesHelpThenPausesOrResumesWaitsOutTheWalkAndAfterTheWinLeaves()
	{
		using Game game = new Game();
		// Escape closes help, then pauses, then resumes. During the walk after a slide it does
		// nothing, and after the win it leaves for level select.
		game.Run("wait 6", "tap World1", "wait 1", "tap Stage-A", "wait 3", "click Level1", "wait 4");
		Assert.DoesNotContain("helpPanel", game.Run("key Escape", "show"));
		Assert.Contains("pausePanel", game.Run("key Escape", "show"));
		game.Run("key Escape", "wait 1", "swipe 3 0 Left", "wait 1");
		Assert.DoesNotContain("pausePanel", game.Run("key Escape", "show"));
		Assert.Contains("scene LevelSelect", game.Run("wait 20", "key Escape", "wait 3", "show"));
	}

	[Fact]
	public void ProgressAndSettingsSurviveARestartOfTheProgram()
	{
		using Game later = Game.Restarted(game =>
		{
			// The first session wins Level-0-1 with three stars and changes the music and
			// language. The second start must load all of these, and the map shows 3 stars.
			game.Play("Level-0-1");
			game.Solve("Level-0-1");
			game.Run("wait 25", "click levelSelect", "wait 3", "click back", "wait 3", "click config", "click music", "click language");
		});
		LevelProps first = GameManager.Data.LevelProps.Find(p => p.Name == "Level-0-1");
		Assert.True(first.LevelComplete);
		Assert.Equal(3, first.Stars);
		Assert.True(GameManager.Data.LevelProps.Find(p => p.Name == "Level-0-2").LevelUnlock);
		Assert.False(GameManager.Data.SfxOnOff);
		Assert.Equal("Spanish", GameManager.Data.Language);
		Assert.Contains("text stars: 3", later.Run("wait 6", "show"));
	}
}

/*
 * Plays whole levels through the Game harness and checks both the printed lines (sounds, panels,
 * texts, board pieces) and the state left in GameManager.Data. Each test starts a Game on a fresh
 * save folder. Unlocks and edits to level data go in the setup action, which Play runs on the map
 * before the level opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 7 and 8, and the board's rules that they rest on: slides, turns, freezing, assembly and stars.
public class LevelTests
{
	static LevelProps Props(string level) => GameManager.Data.LevelProps.Find(p => p.Name == level);

	[Fact]
	public void PlayingALevelToItsWin()
	{
		using Game game = new Game();
		// The assertions take LevelProps[0] to be the entry Unlock adds here, so a stored best of
		// 5 is what the two-move win beats.
		string start = game.Play("Level-0-2", () =>
		{
			Game.Unlock("Level-0-2");
			GameManager.Data.LevelProps[0].BestMoves = 5;
		});
		string board = game.Run("wait 1", "show");
		Assert.Contains("piece EmptyTile", board);
		Assert.Contains("panel stageLevelPanel in", board);
		// The level's name panel is in after one second and gone within a further seven.
		Assert.DoesNotContain("stageLevelPanel", game.Run("wait 7", "show"));

		// One hinted slide, then the next swipe typed out, wins in two moves; wait 25 covers the
		// whole win sequence.
		Assert.Contains("Sound TileSlide", game.Solve("Level-0-2", 1));
		Assert.Equal(1, GameManager.Data.Moves);
		string win = game.Run("swipe 3 1 Up", "wait 25", "show");
		Assert.Contains("Sound TileFall", win);
		Assert.Contains("Sound Fireworks", win);
		Assert.Contains("Sound Magic", win);
		Assert.Contains("Sound CloseUp", win);
		Assert.DoesNotContain("panel topPanel", win);
		Assert.Contains("panel winPanel in", win);
		Assert.Contains("panel star3 in", win);
		Assert.Contains("panel medalPanel", win);
		Assert.Contains("text winTotalMoves: 2", win);
		Assert.Contains("text winBestMoves: 2", win);
		Assert.Contains("piece Nino_Halloween(Clone)", win);
		Assert.Contains(" Win", win);
		Assert.True(GameManager.Data.TheyMet);
		Assert.Equal(3, Props("Level-0-2").Stars);
	}

	[Fact]
	public void NextOpensTheNextLevelAlreadyUnlocked()
	{
		using Game game = new Game();
		game.Play("Level-0-1");
		game.Solve("Level-0-1");
		game.Run("wait 25");
		// Winning a level unlocks the next, so next opens it straight away.
		Assert.True(Props("Level-0-2").LevelUnlock);
		string next = game.Run("click next", "wait 5", "show");
		Assert.Contains("text levelName: Stage A / Level 2", next);
		Assert.Equal("Level-0-2", GameManager.Data.CurrentLevelName);
	}

	[Fact]
	public void ASwipeSlidesATileOnlyIntoANeighbouringSlot()
	{
		using Game game = new Game();
		game.Play("Level-0-1");
		// A swipe that slides nothing counts no move.
		Assert.DoesNotContain("TileSlide", game.Run("swipe 1 1 Up", "wait 1"));
		Assert.Equal(0, GameManager.Data.Moves);
		Assert.Contains("Sound TileSlide", game.Run("swipe 3 0 Left", "wait 1"));
		Assert.Contains("piece UpLeftTile 2 0", game.Run("show"));
		Assert.Equal(1, GameManager.Data.Moves);
	}

	[Fact]
	public void ARotableTileTurnsClockwiseOnATapAndCountsAMove()
	{
		using Game game = new Game();
		game.Play("Level-0-4", () => Game.Unlock("Level-0-4"));
		// Each tap is followed by a show, and only the board line for the tile at 3 2 is kept; the
		// four shapes are one clockwise quarter turn per tap.
		string[] names = Enumerable.Range(0, 4).Select(i => game.Run("tap 3 2", "wait 0.2", "show").Split('\n').First(l => l.StartsWith("piece") && l.Contains(" 3 2"))).ToArray();
		Assert.Equal(new[] { "piece UpLeftTile 3 2 Start", "piece UpRightTile 3 2 Start", "piece DownRightTile 3 2 Start", "piece DownLeftTile 3 2 Start" }, names);
		Assert.Equal(4, GameManager.Data.Moves);
	}

	[Fact]
	public void AFreezeTileFreezesAfterItsOwnSlides()
	{
		using Game game = new Game();
		game.Play("Level-0-7", () => Game.Unlock("Level-0-7"));
		// After three hinted moves the tile at 2 2 is frozen, so the fourth swipe is refused with
		// ClickDisable and the count stays at 3.
		game.Solve("Level-0-7", 3);
		string frozen = game.Run("swipe 2 2 Down", "wait 1", "show");
		Assert.Contains("piece HorizontalTile 2 2 Frozen", frozen);
		Assert.Contains("Sound ClickDisable", frozen);
		Assert.Equal(3, GameManager.Data.Moves);
	}

	[Fact]
	public void AnAssembleTileJoinsThePathOnlyFromTheThirdMove()
	{
		using Game game = new Game();
		// The swipes go left, right, then left again, so the first and third boards match and only
		// the move count decides when the path completes.
		game.Play("Level-0-1", () => GameManager.Data.Levels.Find(l => l.Name == "Level-0-1").Tiles[1].assemble = true);
		game.Run("swipe 3 0 Left", "wait 1");
		Assert.False(GameManager.Data.IsPathComplete);
		game.Run("swipe 2 0 Right", "wait 1");
		Assert.False(GameManager.Data.IsPathComplete);
		Assert.Contains("Sound AssembleTile", game.Run("swipe 3 0 Left", "wait 1"));
		Assert.True(GameManager.Data.IsPathComplete);
	}

	[Fact]
	public void StarsOnThePathAreCollectedAndScoreAStarLevel()
	{
		using Game game = new Game();
		game.Play("Level-0-3", () => Game.Unlock("Level-0-3"));
		string win = game.Solve("Level-0-3") + game.Run("wait 25", "show");
		// One Star sound is expected for each star picked up on the path.
		Assert.Equal(3, win.Split('\n').Count(l => l == "Sound Star"));
		Assert.Equal(3, GameManager.Data.CurrentLevelStars);
		Assert.Contains("panel star3 in", win);
		Assert.Contains("text winTargetMoves: -", win);
		Assert.Equal(3, Props("Level-0-3").Stars);
	}

	[Fact]
	public void StarsFollowMovesAgainstTheTargetAndTheBestIsKept()
	{
		using Game game = new Game();
		// The first two swipes slide the tile at 2 1 up and back, so the hints still apply and the
		// win takes 4 moves; against a target of 3 that earns two stars, and the stored 3 stars
		// and best of 3 are kept.
		game.Play("Level-0-2", () =>
		{
			Game.Unlock("Level-0-2");
			GameManager.Data.Levels.Find(l => l.Name == "Level-0-2").TargetMoves = 3;
			GameManager.Data.LevelProps[0].Stars = 3;
			GameManager.Data.LevelProps[0].BestMoves = 3;
		});
		string win = game.Run("swipe 2 1 Up", "wait 1", "swipe 2 2 Down", "wait 1") + game.Solve("Level-0-2") + game.Run("wait 25", "show");
		Assert.Contains("panel star2 in", win);
		Assert.DoesNotContain("star3", win);
		Assert.DoesNotContain("medalPanel", win);
		Assert.Contains("text winBestMoves: 3", win);
		Assert.Equal(3, Props("Level-0-2").Stars);

		using Game first = new Game();
		// The same 4 moves on untouched level data earn one star and become the best.
		first.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		first.Run("swipe 2 1 Up", "wait 1", "swipe 2 2 Down", "wait 1");
		win = first.Solve("Level-0-2") + first.Run("wait 25", "show");
		Assert.Contains("panel star1 in", win);
		Assert.DoesNotContain("star2", win);
		Assert.Contains("text winBestMoves: 4", win);
		Assert.Equal(1, Props("Level-0-2").Stars);
	}

	[Fact]
	public void AfterTheLastLevelTheStageIsCompletedAndALockedStageGoesBackToLevelSelect()
	{
		using Game game = new Game();
		game.Play("Level-0-16", () => Game.Unlock("Level-0-16"));
		game.Solve("Level-0-16");
		Assert.Contains("scene World", game.Run("wait 25", "click next", "wait 4", "show"));
		Assert.True(GameManager.Data.Stages[0].Completed);
		Assert.True(GameManager.Data.Stages[1].Unlock);

		using Game locked = new Game();
		// Level-1-1 is reached through the stage preview because stage 1 is still locked; after
		// its win, next returns to level select and Level-1-2 gets no props.
		locked.Play("Level-1-1");
		locked.Solve("Level-1-1");
		Assert.Contains("scene LevelSelect", locked.Run("wait 25", "click next", "wait 4", "show"));
		Assert.Null(GameManager.Data.LevelProps.Find(p => p.Name == "Level-1-2"));
	}
}

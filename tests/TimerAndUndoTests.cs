/*
 * Plays timed and undo levels through Game.Play and checks pieces, the timer's Text colour and
 * GameManager.Data. Undo, restart and a hint are each checked against the state they must restore.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 9 and 13: undo and the countdown of timed levels, with their slips mended.
public class TimerAndUndoTests
{
	[Fact]
	public void UndoingTheFreezingSlideThawsTheTile()
	{
		using Game game = new Game();
		game.Play("Level-0-7", () => Game.Unlock("Level-0-7"));
		// Solve with 3 leaves the horizontal tile frozen at 2 2. Undo puts it back at 2 1 in its
		// Start state.
		game.Solve("Level-0-7", 3);
		Assert.Contains("piece HorizontalTile 2 2 Frozen", game.Run("show"));
		Assert.Contains("piece HorizontalTile 2 1 Start", game.Run("click undo", "wait 0.2", "show"));
	}

	[Fact]
	public void AfterARestartInPlaceTheCountdownBlinksAgain()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => Game.Unlock("Level-0-2"));
		Text timer = GameObject.Find("targetTime").GetComponent<Text>();
		// Near its end the countdown plays TicTac and turns red. A restart must set it white and
		// let it blink again.
		Assert.Contains("Sound TicTac", game.Run("wait 12"));
		Assert.Equal(Color.red, timer.color);
		game.Run("click restart", "wait 1");
		Assert.Equal(Color.white, timer.color);
		Assert.Contains("Sound TicTac", game.Run("wait 12"));
		Assert.Equal(Color.red, timer.color);
	}

	[Fact]
	public void UndoPutsTheLastSlideBackAndIsOffWithNothingToUndoOrInHintMode()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => { Game.Unlock("Level-0-2"); GameManager.Data.AvailableHints = 1; });
		// Undo is off with nothing to undo. After two slides it reverts only the second: the tile
		// returns to 3 1, the empty tile to 2 2, and Moves to 1.
		Assert.Contains("undo is off", game.Run("click undo"));
		game.Run("swipe 2 1 Up", "wait 1", "swipe 3 1 Left", "wait 1");
		string undone = game.Run("click undo", "wait 0.1", "show");
		Assert.Contains("Sound Undo", undone);
		Assert.Contains("piece HorizontalTile 3 1", undone);
		Assert.EndsWith(" 2 2", undone.Split('\n').First(l => l.Contains("EmptyTile")));
		Assert.Equal(1, GameManager.Data.Moves);
		// Once the hint is in use, undo reports itself off.
		game.Run("click hint", "wait 0.1", "swipe 3 2 Left", "wait 1");
		Assert.Contains("undo is off", game.Run("click undo"));
	}

	[Fact]
	public void TheCountdownEndsInGameOverAndAHintFromThereRefillsIt()
	{
		using Game game = new Game();
		game.Play("Level-0-2", () => { Game.Unlock("Level-0-2"); GameManager.Data.AvailableHints = 1; });
		// The level counts down from 00:19 and ends in game over at 20 seconds. goHint spends the
		// one hint, refills the timer to 00:20 and closes the panel.
		Assert.Contains("text targetTime: 00:19", game.Run("show"));
		string over = game.Run("wait 20", "show");
		Assert.Contains("Sound TicTac", over);
		Assert.Contains("panel gameOverPanel in", over);
		Assert.True(GameManager.Data.IsGameOver);
		string refilled = game.Run("click goHint", "wait 1", "show");
		Assert.False(GameManager.Data.IsGameOver);
		Assert.Contains("text targetTime: 00:20", refilled);
		Assert.DoesNotContain("gameOverPanel", refilled);
	}
}

using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Undo on special tiles and the countdown of timed levels.
public class TimerAndUndoTests
{
	[Fact]
	public void UndoingTheFreezingSlideThawsTheTile()
	{
		using Game game = new Game();
		game.Play("Level-0-7", () => Game.Unlock("Level-0-7"));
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
		Assert.Contains("Sound TicTac", game.Run("wait 12"));
		Assert.Equal(Color.red, timer.color);
		game.Run("click restart", "wait 1");
		Assert.Equal(Color.white, timer.color);
		Assert.Contains("Sound TicTac", game.Run("wait 12"));
		Assert.Equal(Color.red, timer.color);
	}
}

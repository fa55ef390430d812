/*
 * Drives a new Game in each test through scripted commands and checks the text each Run returns,
 * along with GameData, PlayerPrefs and static test fields such as GoogleIAB.testPays and
 * FacebookAndroid.testPostId. Each Game is created with using, so it is disposed when the test
 * ends. Game.Restarted lets a first session change and save data before a second start loads it.
 * The commands in one session run in order, and the waits give scenes, zooms and panels time to
 * finish before the next tap or click.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// Jobs 3, 4, 5 and 20 on the world map, and the order in which Escape closes things there.
public class MapTests
{
	[Fact]
	public void SettingsMuteSoundsCycleTheLanguagesAndShowCredits()
	{
		using Game game = new Game();
		game.Run("wait 6", "click config", "wait 1");
		// Clicks language twelve times and after each click keeps the first show line that starts
		// with "button language". flags[i] is therefore the flag after click i+1: Spanish first,
		// Armenian on the eleventh click, and English again on the twelfth.
		string[] flags = Enumerable.Range(0, 12).Select(i => game.Run("click language", "show").Split('\n').First(l => l.StartsWith("button language"))).ToArray();
		Assert.Equal("button language FlagSpanish", flags[0]);
		Assert.Equal("button language FlagArmenian", flags[10]);
		Assert.Equal("button language FlagEnglish", flags[11]);
		// Credits replaces the settings panel, and backCredits brings propsPanel back.
		Assert.Contains("panel creditsPanel", game.Run("click credits", "show"));
		Assert.Contains("panel propsPanel", game.Run("click backCredits", "show"));

		// After twelve clicks the language is English again, so one more click sets Spanish. Music
		// is turned off in the same step, so both changes are in place before the save is read.
		game.Run("click language", "click music");
		Assert.Contains("Spanish", PlayerPrefs.GetString("GameData"));
		// With music off, no line of the log mentions Sound, and the stage name comes out
		// translated as Etapa A.
		string muted = game.Run("click configClose", "wait 1", "tap World1", "wait 1", "tap Stage-A", "wait 3", "show");
		Assert.DoesNotContain("Sound", muted);
		Assert.Contains("text stageName: Etapa A", muted);
	}

	[Fact]
	public void TheShopGoesToBillingWhichAnswersUnpaid()
	{
		using Game game = new Game();
		// Only hints.5 has a catalogue entry, so buyHints5 shows that price. testPays is left
		// unset, so each purchase answers purchaseFailedEvent and neither hints nor AdFree change.
		GoogleIAB.catalogue.Add(new GoogleSkuInfo { productId = "hints.5", price = "$0.99" });
		string shop = game.Run("wait 6", "click shop", "wait 1", "click buyHints5", "click adFree", "show");
		Assert.Contains("text buyHints5: $0.99", shop);
		Assert.Contains("purchaseFailedEvent", shop);
		Assert.Equal(0, GameManager.Data.AvailableHints);
		Assert.False(GameManager.Data.AdFree);

		// Without a post id a share grants nothing. With testPostId set, one share grants one
		// hint, and the button then reports itself off so a third click adds nothing.
		game.Run("click facebook");
		Assert.Equal(0, GameManager.Data.AvailableHints);
		FacebookAndroid.testPostId = "post";
		game.Run("click facebook");
		Assert.Equal(1, GameManager.Data.AvailableHints);
		Assert.Contains("facebook is off", game.Run("click facebook"));
		Assert.Equal(1, GameManager.Data.AvailableHints);
	}

	[Fact]
	public void APaidAnswerGrantsHintsAdFreeOrTheStageBeingPreviewed()
	{
		using Game game = new Game();
		// With testPays set, purchases answer paid: buyHints15 raises the fresh save's 0 hints to
		// 15, and adFree sets AdFree, after which its button is off.
		GoogleIAB.testPays = true;
		game.Run("wait 6", "click shop", "wait 1", "click buyHints15", "click adFree");
		Assert.Equal(15, GameManager.Data.AvailableHints);
		Assert.True(GameManager.Data.AdFree);
		Assert.Contains("adFree is off", game.Run("click adFree"));
		// Stage-B is locked, so tapping it opens a preview with unlock. A paid unlock sets
		// Stages[1].Unlock and opens the level select on Stage B.
		string unlocked = game.Run("click closeShop", "wait 1", "tap World1", "wait 1", "tap Stage-B", "wait 1", "click unlock", "wait 3", "show");
		Assert.True(GameManager.Data.Stages[1].Unlock);
		Assert.Contains("text stageName: Stage B", unlocked);
	}

	[Fact]
	public void AStartWithAdFreeOwnedShowsItTickedAndTheOtherItemsStillGoToBilling()
	{
		using Game game = Game.Restarted(first =>
		{
			first.Run("wait 6");
			GameManager.Data.AdFree = true;
			DataManager.Save();
		});
		string shop = game.Run("wait 6", "click shop", "wait 1", "show");
		Assert.Contains("button adFree  off", shop);
		Assert.Contains("text adFree: ✔", shop);
		// Owning AdFree does not block the other items: each hint pack still goes to billing and
		// fails, because testPays is unset.
		foreach (string item in new[] { "buyHints5", "buyHints15", "buyHints40" })
			Assert.Contains("purchaseFailedEvent", game.Run("click " + item));
		FacebookAndroid.testPostId = "post";
		game.Run("click facebook");
		Assert.Equal(1, GameManager.Data.AvailableHints);
		// Unlocking a stage is also a purchase, so it fails here too.
		Assert.Contains("purchaseFailedEvent", game.Run("click closeShop", "wait 1", "tap World1", "wait 1", "tap Stage-B", "wait 1", "click unlock"));
	}

	[Fact]
	public void TheEleventhVisitAsksForARating()
	{
		using Game game = new Game();
		game.Run("wait 1");
		// With RateTime at 10, the rate panel appears within the wait. Closing it sets RateTime
		// back to 0.
		GameManager.Data.RateTime = 10;
		Assert.Contains("panel ratePanel", game.Run("wait 5", "show"));
		game.Run("click closeRate", "wait 1");
		Assert.Equal(0, GameManager.Data.RateTime);

		GameManager.Data.RateTime = 10;
		// Coming back from a level counts as a visit too. After rate is chosen and a URL opens,
		// eleven more visits never bring the panel back.
		game.Run("tap World1", "wait 1", "tap Stage-A", "wait 3", "click back", "wait 3");
		Assert.Contains("Open URL", game.Run("click rate", "wait 1"));
		for (int visit = 0; visit < 11; visit++)
			Assert.DoesNotContain("ratePanel", game.Run("tap World1", "wait 1", "tap Stage-A", "wait 3", "click back", "wait 3", "show"));
	}

	[Fact]
	public void DebugKeysJumpToTheMapAndSlideInEveryPanel()
	{
		using Game game = new Game();
		// Key A skips the intro: one second after start the map is already open.
		Assert.Contains("scene World", game.Run("wait 1", "key A", "wait 0.1", "show"));
		// The top panel starts slid out, and a second press of A slides it in.
		Assert.Contains("panel topPanel out", game.Run("show"));
		Assert.Contains("panel topPanel in", game.Run("key A", "show"));
	}

	[Fact]
	public void EscapeClosesThePreviewThenZoomsOutThenClosesPanelsThenQuits()
	{
		using Game game = new Game();
		game.Run("wait 6", "tap World1", "wait 1", "tap Stage-B", "wait 1");
		// Escape first closes an open preview.
		Assert.DoesNotContain("previewPanel", game.Run("key Escape", "wait 1", "show"));
		string next = game.Run("tap Stage-C", "wait 1", "show");
		Assert.Contains("text stageName: Stage C", next);
		Assert.Contains("Complete stage B to open", next);
		// With Stage C's preview open, one Escape closes it and leaves the camera on World1. The
		// next Escape zooms back to Init.
		game.Run("key Escape", "wait 1");
		Assert.True(Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("World1"));
		game.Run("key Escape", "wait 1");
		Assert.True(Camera.main.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Init"));
		// Escape closes an open shop.
		Assert.DoesNotContain("shopPanel", game.Run("click shop", "wait 1", "key Escape", "show"));
		// While isMoreAppsShowed is set, Escape clears it instead of quitting. Only the following
		// Escape sets Host.Quit.
		CBIManager.isMoreAppsShowed = true;
		game.Run("key Escape");
		Assert.False(Host.Quit);
		Assert.False(CBIManager.isMoreAppsShowed);
		game.Run("key Escape");
		Assert.True(Host.Quit);
	}
}

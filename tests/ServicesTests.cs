/*
 * Checks the game's service-facing UI once a game is running. This covers timed, static and
 * blocked tips, the error dialog's variants, music chosen by water height and hour, and ads that
 * grant rewards only when a test video is loaded. The purchase flow that adds gold once a product
 * is paid for is covered too, along with the rewards panel fading in. Ad and store readiness is
 * set through the LoadForTest and PayForTest hooks before each action that needs them.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Tips, the error dialog, sounds, ads, the shop and the rewards panel (jobs 24, 27, 28, 29).
public class ServicesTests : GameTest
{
	/// <summary>
	/// The tip's text component; the tip counts as shown while its Back image is enabled.
	/// </summary>
	static Text TipText() { return Commands.Find("GameUI/Tip/Text").GetComponent<Text>(); }
	static bool TipShown() { return Commands.Find("GameUI/Tip/Back").GetComponent<Image>().enabled; }

	[Fact]
	public void TipsShowForAWhileOrStayAndBlockDropsTimedOnes()
	{
		NewGame();
		EventManager.Instance.SetTip("Find water");
		// A timed tip shows from the next frame on.
		EngineHost.Frame();
		Assert.Equal("Find water", TipText().text);
		Assert.True(TipShown());
		EngineHost.Run(5);
		Assert.False(TipShown());
		// Within 5 s the tip hides and its text fades to an alpha below 0.05.
		Assert.True(TipText().color.a < 0.05f);

		EventManager.Instance.SetStaticTip("Stay");
		// A static tip is still shown after the same 5 s.
		EngineHost.Run(5);
		Assert.True(TipShown());
		Assert.Equal("Stay", TipText().text);

		EventManager.Instance.SetTipBlock(true);
		// While tips are blocked, a timed tip is dropped and the static text stays.
		EventManager.Instance.SetTip("Dropped");
		EngineHost.Frame();
		Assert.Equal("Stay", TipText().text);
		EventManager.Instance.SetStaticTip("Static while blocked");
		// A static tip still replaces the text, at once and without waiting a frame.
		Assert.Equal("Static while blocked", TipText().text);
		// Calling SetActive on TipsController hides even the static tip.
		TipsController.instance.SetActive();
		Assert.False(TipShown());
	}

	[Fact]
	public void ErrorDialogVariantsSetButtonsAndActions()
	{
		NewGame();
		// onlyCansel shows no Action button, and closing clears the dialog text.
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.RewardNotReady, ErrorDialog.ActionType.onlyCansel);
		Assert.Equal("Reward video not yet available.", ErrorText());
		Assert.Null(Commands.Find("ErrorPanel/Action"));
		Play("click ErrorPanel/Close");
		Assert.Null(ErrorText());

		int acted = 0, cancelled = 0;
		// Passing a callback gives the dialog an Action button that runs it: one click, one call.
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CantSleep, () => acted++);
		Assert.Equal("You can sleep only at night.", ErrorText());
		Play("click ErrorPanel/Action");
		Assert.Equal(1, acted);
		// onlyAction leaves no Close button.
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, ErrorDialog.ActionType.onlyAction);
		Assert.Equal("Not enough resources! Do you wanna get it? Ads will be shown!", ErrorText());
		Assert.Null(Commands.Find("ErrorPanel/Close"));

		// Free text with both callbacks: Close runs the cancel callback.
		ErrorDialog.Instance.SetError("Free text", () => acted++, () => cancelled++);
		Assert.Equal("Free text", ErrorText());
		Play("click ErrorPanel/Close");
		Assert.Equal(1, cancelled);

		// A null action hides the Action button, so only Close can run, and acted stays at 1.
		ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ShopSure, null, () => cancelled++);
		Assert.Equal("Are you sure you want to buy this?", ErrorText());
		Assert.Null(Commands.Find("ErrorPanel/Action"));
		Play("click ErrorPanel/Close");
		Assert.Equal(2, cancelled);
		Assert.Equal(1, acted);
	}

	[Fact]
	public void SoundFollowsHeightAndTimeAndMutesFromSettings()
	{
		NewGame();
		AudioSource audio = SoundSystem.instance.GetComponent<AudioSource>();
		Transform water = GameWater.instance.transform;
		EngineHost.Run(2);
		Assert.Equal("beach", audio.clip.name);
		// The water height picks the clip: at its start height the clip is "beach", raised to 5 it
		// is "jungleDay", and raised to 20 it is "underwater".
		water.position = new Vector3(0, 5, 0);
		EngineHost.Run(3);
		Assert.Equal("jungleDay", audio.clip.name);
		// Hour 23 switches the day clip to the night one.
		TOD_Sky.Instance.Cycle.Hour = 23;
		EngineHost.Run(3);
		Assert.Equal("jungleNight", audio.clip.name);
		water.position = new Vector3(0, 20, 0);
		EngineHost.Run(3);
		Assert.Equal("underwater", audio.clip.name);
		// After the clip changes, the volume climbs back to nearly 1 within 3 s.
		Assert.True(audio.volume > 0.95f);

		SoundSystem.instance.playTakeItemSound();
		Assert.Equal("takeItemSound", audio.lastOneShot.name);
		// The gold sound plays a short while after AddGold, within the next 2 s.
		EventManager.Instance.AddGold(3);
		EngineHost.Run(2);
		Assert.Equal("goldSound", audio.lastOneShot.name);

		// Muting zeroes both the source volume and the master volume, and the clip still switches
		// while muted.
		Play("click Bag", "click PlayerCanvas/Sound");
		Assert.Equal(0, audio.volume);
		Assert.Equal(0, MySingleton.Instance.masterVolume);
		water.position = new Vector3(0, 5, 0);
		EngineHost.Run(3);
		Assert.Equal("underwater", audio.clip.name);
		// Unmuting sets the volume straight back to 1.
		Play("click PlayerCanvas/Sound");
		Assert.Equal(1, audio.volume);
		EngineHost.Run(3);
		Assert.Equal("jungleNight", audio.clip.name);
		// Muted while the music changes: the change does not raise it again.
		water.position = new Vector3(0, 20, 0);
		// The mute lands half a second into a clip change, and the volume is expected to stay at 0
		// after it.
		EngineHost.Run(0.5f);
		Play("click PlayerCanvas/Sound", "wait 3");
		Assert.Equal(0, audio.volume);
	}

	[Fact]
	public void InterstitialShowsOnLevelLoadAndRewardNeedsAVideo()
	{
		// An interstitial marked loaded before launch must be used up within 3 s of starting a new
		// game.
		Appodeal.LoadForTest(Appodeal.INTERSTITIAL);
		PlayerPrefs.SetInt("Tutorial", 1);
		Launch();
		Play("click Play", "click NewGame");
		Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
		Play("wait 3");
		Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL));

		int gold = PlayerPrefs.GetInt(PlayerStats.GOLD_KEY);
		// With no rewarded video loaded, the gold button shows the error dialog and leaves gold
		// unchanged.
		Play("click Bag", "click GoldVideo");
		Assert.Equal("Reward video not yet available.", ErrorText());
		Assert.Equal(gold, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));

		Play("click ErrorPanel/Close");
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		// With a video loaded, the same button adds 5 gold and leaves no dialog open.
		Play("click GoldVideo", "wait 2");
		Assert.Equal(gold + 5, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
		Assert.Null(ErrorText());
		// A video shown without a reward asked for grants none.
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		AdvertiseService.Instance.ShowNonSkipableAds();
		Play("wait 2");
		Assert.Equal(gold + 5, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
	}

	[Fact]
	public void RewardedHealAndRespawnWithVideoOrInCreativeMode()
	{
		NewGame();
		PlayerStats stats = PlayerStats.instance;
		stats.health_Level = 50;
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		// Reward 2 heals by 300: 50 becomes 350.
		AdvertiseService.Instance.ShowRewardedVideo(2);
		Assert.Equal(350, stats.health_Level);

		stats.health_Level = 50;
		MySingleton.isCreative = true;
		// No video is loaded before this call, yet creative mode still heals by 300 and raises no
		// error dialog.
		AdvertiseService.Instance.ShowRewardedVideo(2);
		Assert.Equal(350, stats.health_Level);
		Assert.Null(ErrorText());

		MySingleton.isCreative = false;
		// The game is ended, and the player is moved away from the spawn point so the respawn is
		// visible.
		SaveController.instance.GameOver(true);
		stats.transform.position = new Vector3(30, 20, 30);
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		// With a video loaded, respawning closes the game-over panel and restarts time. It also
		// puts the player at spawnPlace with 600 health.
		Play("click GameOver/Respawn");
		Assert.Null(Commands.Find("GameOver"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(stats.spawnPlace, stats.transform.position);
		Assert.Equal(600, stats.health_Level);
	}

	[Fact]
	public void CraftWithoutIngredientsForcedAndSkippedByVideos()
	{
		NewGame();
		Play("click Bag", "click TabButtons/Crafting");
		// SetActive on the axe's craft slot selects it, and crafting without the ingredients
		// raises the resource dialog.
		Object.FindObjectsOfType<CraftSlot>().First(s => s.id == (int)GameItems.AllItems.MakeshiftStoneAxe).SetActive();
		Play("click Crafting/Craft");
		Assert.Equal("Not enough resources! Do you wanna get it? Ads will be shown!", ErrorText());
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		// Even with a video loaded, the dialog's Action crafts nothing; only the SkipVideo click
		// below yields the axe.
		Play("click ErrorPanel/Action");
		Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)GameItems.AllItems.MakeshiftStoneAxe).count);
		Appodeal.LoadForTest(Appodeal.REWARDED_VIDEO);
		Play("click SkipVideo");
		Assert.Equal(1, InventoryDB.inventoryDB.GetRecord((int)GameItems.AllItems.MakeshiftStoneAxe).count);
	}

	[Fact]
	public void TheShopListsTheProductsAndBuyingFailsUnpaidAndAddsGoldWhenPaid()
	{
		NewGame();
		string screen = Play("click Bag", "show");
		// The shop lists each product's name and price in its offers.
		Assert.Contains("Shop/Offer1/Name: \"100 gold\"", screen);
		Assert.Contains("Shop/Offer3/Price: \"$7.99\"", screen);
		int gold = PlayerPrefs.GetInt(PlayerStats.GOLD_KEY);
		// Without PayForTest the purchase of gold_500 fails, the status bar reports it, and gold
		// stays the same.
		Play("click Offer2/Buy", "wait 2");
		Assert.Equal("Product gold_500 purchase Failed", UM_ExampleStatusBar.text);
		Assert.Equal(gold, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));

		// PayForTest lets the next purchase of gold_500 succeed and adds 500 gold.
		UM_InAppPurchaseManager.PayForTest("gold_500");
		Play("click Offer2/Buy", "wait 2");
		Assert.Equal("Product gold_500 purchase Success", UM_ExampleStatusBar.text);
		Assert.Equal(gold + 500, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
	}

	[Fact]
	public void RewardsPanelRevealsItsItemsWithFades()
	{
		NewGame();
		ExclusiveAddingItems panel = ExclusiveAddingItems.Instance;
		// itemsToAdd is indexed by item id, and each value is a count.
		panel.itemsToAdd[(int)GameItems.AllItems.Meat] = 2;
		panel.itemsToAdd[(int)GameItems.AllItems.Leather] = 1;
		panel.StartCoroutine(panel.Scripting("Hunt done"));
		EngineHost.Frame();
		// The Accept button is absent while the panel is still revealing.
		Assert.Null(Commands.Find("Rewards/Accept"));
		Text text = Commands.Find("Rewards/Text").GetComponent<Text>();
		EngineHost.Run(1.5f);
		// After 1.5 s the title text is in place; after 3 s more both items are listed and Accept
		// is shown.
		Assert.Equal("Hunt done", text.text);
		EngineHost.Run(3);
		Assert.Equal(new[] { (int)GameItems.AllItems.Meat, (int)GameItems.AllItems.Leather }, Commands.Find("Rewards/Items").GetComponentsInChildren<InventorySlot>().Select(x => x.id));
		Assert.NotNull(Commands.Find("Rewards/Accept"));
		// By then the background has faded fully in, to an alpha of 1 at 2 digits.
		Assert.Equal(1, Commands.Find("Rewards/Background").GetComponent<Image>().color.a, 2);
	}
}

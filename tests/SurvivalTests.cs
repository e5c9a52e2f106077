/*
 * Checks the survival stats through a player who starts each game from the menu. IslandTest runs
 * NewGame in its constructor, which xUnit calls for every test. Tick stops the running StatsTick
 * coroutine and advances one pass by hand, so each change in warmth or health is measured for
 * exactly one pass. The tests then cover rain, fire, night, empty stats, the day counter and gold
 * that carries over to the next start.
 */
using GameItems;
using UnityEngine;
using Xunit;

// Starts a new game from the menu, as a player does.
public abstract class IslandTest : GameTest
{
	protected IslandTest()
	{
		NewGame();
	}

	protected static PlayerStats Player { get { return PlayerStats.instance; } }

	protected static int Count(AllItems item) { return InventoryDB.inventoryDB.GetRecord((int)item).count; }
}

public class SurvivalTests : IslandTest
{
	// One pass of StatsTick, with the running tick stopped so only this pass counts.
	static void Tick()
	{
		// The running tick must stop first; otherwise its own passes would add to the measured
		// change.
		Player.StopStatsTick();
		// MoveNext runs the coroutine body up to its first yield, which is one pass.
		Player.StatsTick().MoveNext();
	}

	[Fact]
	public void StatsFallWithTimeAndTheBarsShowThem()
	{
		Play("wait 10");
		// Ten seconds of play lowers food by about 10, between 8 and 12.
		Assert.InRange(Player.eat_Level, PlayerStats.maxEat - 12, PlayerStats.maxEat - 8);
		Assert.Contains("Stats/Food: 0.99", Play("show"));
		Play("click Bag", "click Equipment", "wait 1");
		Assert.Contains("Equipment/Stats/Food: 0.99", Play("show"));
	}

	[Theory]
	[InlineData(false, false, 12, 1)]
	[InlineData(true, false, 12, -1)]
	[InlineData(false, true, 12, -1)]
	[InlineData(false, false, 23, -1)]
	[InlineData(true, true, 23, -5)]
	public void WarmthPerTickBySwimmingRainAndNight(bool swim, bool rain, float hour, float change)
	{
		UserControl.SetSwim(swim);
		RainScript.instance.isRain = rain;
		TOD_Sky.Instance.Cycle.Hour = hour;
		// Warmth starts at 1500 so that both gains and losses can be seen.
		float before = Player.warm_Level = 1500;
		Tick();
		Assert.Equal(before + change, Player.warm_Level);
	}

	[Fact]
	public void RainComesInPlayAndChillsThePlayerOutdoors()
	{
		Play("walk Shore");
		float before = Player.warm_Level;
		Play("wait 10");
		float dry = Player.warm_Level - before;
		Play("wait 50");
		Assert.True(RainScript.instance.isRain);
		before = Player.warm_Level;
		Play("wait 10");
		// While it rains, 10 s outdoors costs 20 more warmth than 10 dry seconds did.
		Assert.Equal(dry - 20, Player.warm_Level - before);
		Play("wait 30");
		Assert.False(RainScript.instance.isRain);
	}

	[Fact]
	public void ALitFireWarmsOnlyBelowThreeQuarters()
	{
		Play("walk Campfire", "wait 0.1");
		Player.warm_Level = 100;
		Tick();
		// Below three quarters, a pass near the fire adds 6 (100 becomes 106). At 1400 it adds
		// only 1, the same as a dry day.
		Assert.Equal(106, Player.warm_Level);
		Player.warm_Level = 1400;
		Tick();
		Assert.Equal(1401, Player.warm_Level);
	}

	[Fact]
	public void EmptyStatsHurtThenHealButtonThenGameOver()
	{
		Play("walk Banana", "wait 0.1");
		Player.eat_Level = Player.water_Level = 0;
		Player.warm_Level = 0;
		TOD_Sky.Instance.Cycle.Hour = 23;
		Player.health_Level = 124;
		Tick();
		// With food, water and warmth empty at night, one pass costs 3 health (124 becomes 121),
		// and warmth stays at 0 instead of going negative.
		Assert.Equal(121, Player.health_Level);
		Assert.Equal(0, Player.warm_Level);
		Assert.DoesNotContain("HealButton", Play("show"));
		Tick();
		// The heal button appears only after the second empty pass.
		Assert.Contains("HealButton", Play("show"));
		Player.health_Level = 2;
		Tick();
		Assert.Contains("GameOver/Text", Play("show"));
		// Health of 2 does not survive a pass: the game-over text shows and time stops.
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void NightComesAndTheDayCounterTurns()
	{
		TOD_Sky.Instance.Cycle.Hour = 21;
		Assert.False(SunController.isNight());
		Play("wait 1");
		// From hour 21, night is reported only after a second of play.
		Assert.True(SunController.isNight());
		float pointer = InterfaceController.Instance.timePointer.rotation.eulerAngles.z;
		TOD_Sky.Instance.Cycle.Hour = 23.99f;
		// From 23.99, a second of play moves the clock past midnight: the time pointer turns and
		// the day counter reads 2.
		Play("wait 1");
		Assert.NotEqual(pointer, InterfaceController.Instance.timePointer.rotation.eulerAngles.z);
		Assert.Contains("Day: \"2\"", Play("show"));
		Assert.True(SunController.isNight());
		TOD_Sky.Instance.Cycle.Hour = 5;
		// Setting hour 5 is reported as day at once, with no wait.
		Assert.False(SunController.isNight());
	}

	[Fact]
	public void GoldAddsToTheSavedValueWithTextAndSoundAndShowsItAtTheNextStart()
	{
		PlayerPrefs.SetInt(PlayerStats.GOLD_KEY, 40);
		// AddGold adds to the stored value: 40 becomes 50. The label and the gold sound follow,
		// and the value still shows after a restart.
		GameEvents.EventManager.Instance.AddGold(10);
		Assert.Equal(50, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
		Assert.Contains("Gold: \"50 GOLD\"", Play("show"));
		Assert.Equal("goldSound", Object.FindObjectOfType<SoundSystem>().GetComponent<AudioSource>().lastOneShot.name);
		Restart();
		Assert.Contains("Gold: \"50 GOLD\"", Play("click Play", "click NewGame", "wait 2", "show"));
		Assert.Equal(50, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
	}
}

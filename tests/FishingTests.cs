using GameItems;
using UnityEngine;
using Xunit;

public class FishingTests : ActionTest
{
	// Casts from the shore and waits for the bite: the tap button shows.
	static void CastAndWaitForABite()
	{
		Play("click Battle", "walk Shore", "tap Water");
		for (int i = 0; i < 60 && !Play("show").Contains("FishingPull/TapButton"); i++)
			Play("wait 0.2");
		Assert.Contains("FishingPull/TapButton", Play("show"));
	}

	[Fact]
	public void TheFirstCatchIsTaughtAndAddsFish()
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.Hook, 1);
		Equip(AllItems.FishingRod);
		CastAndWaitForABite();
		// The lesson waits for the tap and keeps the meter up until a swipe lands the fish.
		Play("wait 2", "click TapButton", "wait 2");
		Assert.NotNull(Commands.Find("FishingSwipe"));
		Play("axis MouseTouchY -5", "wait 1", "axis MouseTouchY 0");
		Assert.True(Count(AllItems.Fish) > 0);
		Assert.Equal(0, PlayerStats.instance.fishEdu);
		string screen = Play("show");
		Assert.Contains("Tip/Text: \"fish caught\"", screen);
		Assert.Null(Commands.Find("FishingSwipe"));
	}

	[Theory]
	[InlineData("swipe", true)]
	[InlineData("no swipe", false)]
	[InlineData("no tap", false)]
	public void TheMeterDecidesCatchOrLoss(string play, bool caught)
	{
		PlayerStats.instance.fishEdu = 0;
		InventoryDB.inventoryDB.AddItem((int)AllItems.Hook, 2);
		Equip(AllItems.FishingRod);
		CastAndWaitForABite();
		if (play != "no tap") Play("click TapButton");
		if (play == "swipe") Play("axis MouseTouchY -5");
		Play("wait 5", "axis MouseTouchY 0");
		Assert.Equal(caught, Count(AllItems.Fish) > 0);
		string screen = Play("show");
		Assert.Null(Commands.Find("FishingSwipe"));
		// A loss may cost a hook, which the error dialog tells.
		Assert.Equal(Count(AllItems.Hook) == 1, screen.Contains("You lost a hook"));
		Assert.True(Count(AllItems.Hook) == 2 || !caught);
	}

	[Theory]
	[InlineData(0, "Shore", "Not enough hooks.")]
	[InlineData(1, "Location/Rock", "You cant`t go fishing here")]
	public void FishingNeedsHooksAndWaterAhead(int hooks, string place, string tip)
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.Hook, hooks);
		Equip(AllItems.FishingRod);
		Play("click Battle", "walk " + place, "tap Water", "wait 3");
		string screen = Play("show");
		Assert.Contains(tip, screen);
		Assert.DoesNotContain("FishingPull", screen);
		Assert.Equal(0, Count(AllItems.Fish));
	}

	[Fact]
	public void NothingBelowTheCastEndsItAsLand()
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.Hook, 1);
		Equip(AllItems.FishingRod);
		// Past the sea's edge nothing lies under the line.
		Play("click Battle", "walk Shore");
		PlayerStats.instance.transform.position += new Vector3(-480, 0, 0);
		Play("tap Water", "wait 1");
		Assert.Contains("You cant`t go fishing here", Play("show"));
	}
}

/*
 * Plays crafting and cooking through the bag's tabs: a recipe slot is chosen, ingredients are
 * added straight to the inventory, and the tests check what is used at once, when the product
 * arrives, the error texts, paying gold and the pot's heat.
 */
using System.Linq;
using GameCook;
using GameItems;
using UnityEngine;
using Xunit;

public class CraftingTests : IslandTest
{
	static void Add(AllItems item, int count) { InventoryDB.inventoryDB.AddItem((int)item, count); }

	// Clicks the shown slot of that item among slots of type T.
	static string Choose<T>(AllItems item) where T : BaseSlot
	{
		// First throws when no active slot of type T holds that id, so the right tab must be open;
		// hidden slots for the item are skipped.
		return Play("click " + Commands.PathOf(Object.FindObjectsOfType<T>().First(s => s.id == (int)item && s.gameObject.activeInHierarchy).transform), "show");
	}


	[Fact]
	public void TheAxeCraftsFromItsIngredientsOrErrs()
	{
		Play("click Bag", "click TabButtons/Crafting");
		string recipe = Choose<CraftSlot>(AllItems.MakeshiftStoneAxe);
		Assert.Contains("Ingredients/CraftSlot(Clone) [slot] SharpStone", recipe);
		Assert.Contains("Ingredients/CraftSlot(Clone)#1 [slot] Stick x2", recipe);
		Play("click Crafting/Craft");
		Assert.StartsWith("Not enough resources!", ErrorText());
		Play("click ErrorPanel/Close");
		Add(AllItems.SharpStone, 1);
		Add(AllItems.Stick, 3);
		Play("click Crafting/Craft");
		Assert.Equal(0, Count(AllItems.SharpStone));
		// The ingredients go at once: the sharp stone and 2 of the 3 sticks, leaving 1.
		Assert.Equal(1, Count(AllItems.Stick));
		Play("wait 4.9");
		Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
		Play("wait 0.2");
		// The axe arrives between 4.9 and 5.1 seconds after crafting starts, so its craft time is
		// about 5 seconds.
		Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
	}

	// Each recipe takes what the island gives: sticks and stones, logs of felled trees, leather of creeps, and what crafts from them.
	[Fact]
	public void ToolsAndBuildingPartsCraftFromWhatTheIslandGives()
	{
		AllItems[] given = { AllItems.Stick, AllItems.Stone, AllItems.Log, AllItems.Leather, AllItems.SharpStone, AllItems.ProcessedStick };
		Play("click Bag", "click TabButtons/Crafting");
		Assert.Contains("Ingredients/CraftSlot(Clone)#1 [slot] Leather", Choose<CraftSlot>(AllItems.MakeshiftWoodenBow));
		foreach (AllItems item in new[] { AllItems.MakeshiftWoodenBow, AllItems.MakeshiftWoodenArrows, AllItems.FishingRod, AllItems.Hook, AllItems.Torch, AllItems.WoodenFoundation, AllItems.WoodenWall })
		{
			Choose<CraftSlot>(item);
			var recipe = InventoryDB.craftDB.GetTableData(item).Select(r => ((AllItems)r.GetName().NameToId(), r.count)).ToList();
			// xUnit's Subset passes when every ingredient is among the given items.
			Assert.Subset(given.ToHashSet(), recipe.Select(r => r.Item1).ToHashSet());
			// Only the recipe's exact counts are added, so finding none left afterwards shows each
			// craft used all of them.
			foreach (var (part, count) in recipe) Add(part, count);
			Play("click Crafting/Craft", "wait " + (DataService.GetItemData(item).craftTime + 1));
			Assert.Equal(1, Count(item));
			Assert.All(recipe, r => Assert.Equal(0, Count(r.Item1)));
		}
	}

	[Fact]
	public void CraftErrorsSkipForGoldAndForceCraft()
	{
		Play("click Bag", "click TabButtons/Crafting", "click Crafting/Craft");
		Assert.Equal("Select what you want to craft.", ErrorText());
		Play("click ErrorPanel/Close");
		Choose<CraftSlot>(AllItems.ProcessedStick);
		Add(AllItems.Stick, 2);
		Play("click Crafting/Craft", "click Crafting/Craft");
		Assert.Contains("5 GOLD", ErrorText());
		Play("click ErrorPanel/Action");
		// With no gold, the offered action for 5 gold leaves an error up and makes no processed
		// stick.
		Assert.NotNull(ErrorText());
		Assert.Equal(0, Count(AllItems.ProcessedStick));
		Play("click ErrorPanel/Close");
		PlayerPrefs.SetInt(PlayerStats.GOLD_KEY, 7);
		Play("click Crafting/Craft", "click ErrorPanel/Action");
		Assert.Equal(1, Count(AllItems.ProcessedStick));
		// With 7 gold set, the action goes through: one processed stick and 7 − 5 = 2 gold left.
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
	}

	[Fact]
	public void APotByALitFireHeatsAndCooksOrErrs()
	{
		CookingPot pot = Commands.Find("World/CookingPot").GetComponent<CookingPot>();
		Play("click Bag", "click TabButtons/Cooking", "click OpenCooking", "click Cook");
		Assert.Equal("Select what you want to craft.", ErrorText());
		Play("click ErrorPanel/Close", "click CookingCanvas/Close");
		// Away from the pot no cooking button shows; walking to it brings one.
		Assert.DoesNotContain("CookingButton", Play("show"));
		Play("walk CookingPot", "wait 3.1");
		Assert.Equal(23, pot.temperature);
		Play("click CookingButton");
		Assert.Contains("Ingredients/CraftSlot(Clone) [slot] BadWater", Choose<CookingSlot>(AllItems.FreshWater));
		Play("click CookingCanvas/Cook");
		Assert.NotNull(ErrorText());
		Play("click ErrorPanel/Close");
		Add(AllItems.BadWater, 1);
		Play("click CookingCanvas/Cook");
		Assert.Equal(0, Count(AllItems.BadWater));
		// The bad water turns into fresh water at once, with no wait.
		Assert.Equal(1, Count(AllItems.FreshWater));
		Assert.Contains("Temperature: \"3\"", Play("show"));
	}
}

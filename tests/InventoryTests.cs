/*
 * Checks pickups, the bag and equipment through typed commands, reading item counts with Count and
 * the screen as printed by show. A tap inside PickupTrigger's reach starts a timed pickup that
 * adds to InventoryDB, writes a log slot and flies an icon to the bag. A used pickup either
 * returns to SmartPool or stays in place until it can be used again. Several checks rely on the
 * starting inventory, for example two bananas and a campfire.
 */
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : IslandTest
{
	/// <summary>
	/// GetComponent is called on whatever Commands.Find returns, so a path that is not shown
	/// throws.
	/// </summary>
	static DB_Item Item(string name) { return Commands.Find(name).GetComponent<DB_Item>(); }

	[Fact]
	public void ATapOnAPickupInReachAddsItWithLogAndIcon()
	{
		DB_Item banana = Item("Banana");
		// A two-second icon flight leaves time to catch the icon midway.
		Scenes.Set(Object.FindObjectOfType<Effect2DMoveIcon>(), "Duration", 2f);
		Play("walk Banana");
		Assert.NotNull(banana.icon);
		// The pickup takes time: at 0.5 s the count is still 2 and a progress value shows, and by
		// 1.1 s the banana is added and its object hidden.
		Play("tap Banana", "wait 0.5");
		Assert.Equal(2, Count(AllItems.Banana));
		Assert.Contains("PickupProgress: 0.", Play("show"));
		Play("wait 0.6");
		Assert.Equal(3, Count(AllItems.Banana));
		Assert.False(banana.gameObject.activeSelf);
		Assert.Null(banana.icon);
		Assert.Equal("Banana", Commands.Find("Effects/MoveIcon").GetComponent<Image>().sprite.name);
		Assert.Contains("Log/LoggingSlot [slot] Banana x1", Play("show"));
		// A two-second flight is still on its way to the bag after one second.
		Play("wait 1");
		Vector2 icon = ((RectTransform)Commands.Find("Effects/MoveIcon").transform).anchoredPosition, bag = Commands.Find("Bag").GetComponent<RectTransform>().anchoredPosition;
		// A distance between 100 and 1000 means the icon has left its start but not yet reached
		// the bag.
		Assert.InRange(Vector3.Distance(icon, bag), 100, 1000);
	}

	[Fact]
	public void APickupWhoseColliderIsOnAChildShowsAndIsTaken()
	{
		DB_Item banana = Item("Banana");
		// The short wait lets the deferred Destroy take effect, so only the child trigger stays
		// for the reach to find.
		Object.Destroy(banana.GetComponent<SphereCollider>());
		SphereCollider bunch = Scenes.Go("Bunch", banana.transform).AddComponent<SphereCollider>();
		bunch.radius = 0.4f;
		bunch.isTrigger = true;
		Play("wait 0.1", "walk Banana");
		Assert.NotNull(banana.icon);
		Play("tap Banana", "wait 1.2");
		Assert.Equal(3, Count(AllItems.Banana));
	}

	[Fact]
	public void WaterIsLoggedAndSlottedUnderItsOwnName()
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.Bucket, 1);
		Play("click Bag", "click Weapon", "click Items/InventorySlot", "click ContextMenu/Equip", "click Close");
		// With the bucket equipped, tapping water yields BadWater, which is logged under its item
		// key.
		Assert.Contains("Log/LoggingSlot [slot] BadWater x1", Play("walk Shore", "tap Water", "wait 2", "show"));
		// The displayed name, Dirty water, differs from that item key.
		Assert.Equal("Dirty water", Commands.Find("Log/LoggingSlot/Name").GetComponent<Text>().text);
		Assert.Contains("[slot] BadWater x1", Play("click Bag", "click All", "show"));
	}

	[Fact]
	public void BattleModeShrinksTheReachToNothing()
	{
		Play("click Battle", "walk Banana", "tap Banana", "wait 2");
		// In battle mode the reach radius is 0, so the tap picks up nothing. A second Battle click
		// restores the reach to 2.5.
		Assert.Equal(0, PickupTrigger.instance.spCollider.radius);
		Assert.Null(Item("Banana").icon);
		Assert.Equal(2, Count(AllItems.Banana));
		Play("click Battle", "walk Stick", "tap Stick", "wait 2");
		Assert.Equal(2.5f, PickupTrigger.instance.InteractRange);
		Assert.Equal(1, Count(AllItems.Stick));
	}

	[Fact]
	public void PickupsGoBackToThePoolOrRefresh()
	{
		GameObject banana = Item("Banana").gameObject;
		banana.GetComponent<DB_Item>().Use();
		Assert.False(banana.activeSelf);
		// Spawn hands back the very object Use hid, so that object went back to the pool.
		Assert.Same(banana, SmartPool.Instance.Spawn(Scenes.Items[AllItems.Banana], Vector3.zero, Quaternion.identity));
		Assert.True(banana.activeSelf);

		DB_Item water = GameWater.instance.GetComponent<DB_Item>();
		water.Use();
		Assert.Equal(1, Count(AllItems.BadWater));
		// Water stays active but cannot be used, and a 61-second wait is enough for it to become
		// usable again.
		Assert.False(water.canInteract);
		Assert.True(water.gameObject.activeSelf);
		Play("wait 61");
		Assert.True(water.canInteract);
	}

	[Fact]
	public void TheBushGivesByOneRollAndBearsAgainAndStonesComeInHeaps()
	{
		DB_Item bush = Item("Bush");
		for (int picking = 1; picking <= 2; picking++)
		{
			int apples = Count(AllItems.Apple), bananas = Count(AllItems.Banana);
			Play("walk Bush", "tap Bush", "wait 2");
			// Each picking gives two sticks, so the running total is twice the number of pickings.
			Assert.Equal(2 * picking, Count(AllItems.Stick));
			apples = Count(AllItems.Apple) - apples;
			bananas = Count(AllItems.Banana) - bananas;
			Assert.Contains(apples, new[] { 0, 2 });
			// Every entry likelier than the one roll drops: a banana (0.3) comes only with apples (0.6).
			Assert.True(bananas == 0 || (bananas == 1 && apples == 2));
			Assert.Equal((int)AllItems.Plant, bush.id);
			Assert.False(bush.canInteract);
			// The 59-second wait is what lets the bush bear again for the second picking.
			Play("wait 59");
		}
		Play("walk Stone", "tap Stone", "wait 2");
		// Stones come in heaps of 1 to 3.
		Assert.InRange(Count(AllItems.Stone), 1, 3);
	}

	[Fact]
	public void TheBagShowsSlotsByTypeAndAChoiceOffersItsButtons()
	{
		string bag = Play("click Bag", "show");
		Assert.Contains("Items/InventorySlot [slot] Banana x2", bag);
		Assert.Contains("[slot] Campfire x1", bag);
		// Eat appears only once a slot has been chosen, and Equip never appears for a banana.
		Assert.DoesNotContain("ContextMenu/Eat", bag);
		string menu = Play("click Items/InventorySlot", "show");
		Assert.Contains("ContextMenu/Eat [button]", menu);
		Assert.DoesNotContain("ContextMenu/Equip", menu);
		Assert.Contains("Fast0 [slot] Banana x2", Play("click Close", "show"));

		string built = Play("click Bag", "click Constructions", "show");
		// Searching from Items/ onward checks only the slot list, since the fast bar can still
		// show bananas.
		Assert.DoesNotContain("Banana", built.Substring(built.IndexOf("Items/")));
		Assert.Contains("[slot] CookingPot x1", built);
		Assert.Contains("Items/InventorySlot [slot] Banana x2", Play("click All", "show"));
		// #1 picks the second slot with that name.
		Assert.Contains("ContextMenu/Place [button]", Play("click Items/InventorySlot#1", "show"));
		Play("click TabButtons/Equipment");
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 1);
		// An item added while another tab is open appears once the Inventory tab is opened again.
		Assert.Contains("[slot] Stick x1", Play("click TabButtons/Inventory", "show"));
	}

	[Fact]
	public void CountsAddRemoveAndStopAtZero()
	{
		Play("click Bag");
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 2);
		// AddItem without a count adds one, so 2 and 1 make 3.
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick);
		Assert.Contains("[slot] Stick x3", Play("show"));
		InventoryDB.inventoryDB.RemoveItem((int)AllItems.Stick, 2);
		Assert.Equal(1, Count(AllItems.Stick));
		// Removing 5 from 1 stops at 0, and the slot disappears from the bag.
		InventoryDB.inventoryDB.RemoveItem((int)AllItems.Stick, 5);
		Assert.Equal(0, Count(AllItems.Stick));
		Assert.DoesNotContain("Stick", Play("show"));
	}

	[Fact]
	public void AnAppleTakenInTheLocationIsEatenForItsScores()
	{
		Play("walk Apple", "tap Apple", "wait 2", "click Bag");
		Assert.Contains("Items/InventorySlot#1 [slot] Apple x1", Play("show"));
		Player.eat_Level = 500;
		Player.water_Level = 500;
		Play("click Items/InventorySlot#1", "click ContextMenu/Eat");
		// From 500 each, the apple brings food to about 600 and water to about 550. The ranges
		// allow a couple of points' drop while the commands run.
		Assert.InRange(Player.eat_Level, 598, 600);
		Assert.InRange(Player.water_Level, 548, 550);
		Assert.Equal(0, Count(AllItems.Apple));
		Assert.Contains("Items/InventorySlot#1 [slot] Campfire x1", Play("show"));
	}

	[Fact]
	public void AWeaponEquipsIntoTheHandAndUnequipsBack()
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.MakeshiftStoneAxe, 1);
		Play("click Bag", "click Weapon", "click Items/InventorySlot", "click ContextMenu/Equip");
		// Equipping takes the axe out of the bag and puts it in the right hand, with range 3 and
		// damage 10.
		Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
		Assert.NotNull(Commands.Find("RightHand/MakeshiftStoneAxe"));
		Assert.Equal(3f, PlayerAttack.instance.attackRange);
		Assert.Equal(10, PlayerAttack.instance.addDamage);
		Assert.Contains("Attack/Durability: 1.00", Play("click Close", "show"));
		Image slot = Interface_Equip.instance.weapon.image;
		Play("click Bag", "click Equipment");
		Assert.Equal(Color.white, slot.color);
		Assert.Equal("MakeshiftStoneAxe", slot.sprite.name);
		// The newline ends the slot's text, so the name is matched whole.
		Assert.Contains("Equipment/Weapon [slot] MakeshiftStoneAxe\n", Play("show"));
		// Clicking the weapon slot undoes the equip: the axe returns to the bag, the range drops
		// to 0 and the slot image is cleared.
		Play("click Equipment/Weapon");
		Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
		Assert.Equal(0, PlayerAttack.instance.attackRange);
		Assert.Null(Commands.Find("RightHand/MakeshiftStoneAxe"));
		Assert.Equal(Color.clear, slot.color);
		Assert.Contains("Equipment/Weapon [slot] empty", Play("show"));
	}
}

/*
 * Plays combat by commands against the island's tree, rock and wolf and a pooled bush, checking
 * target HP, the equipped item's durability, arrows and pickups dropped in the world. ActionTest
 * equips an item with a set durability and counts dropped pickups, so tests compare with a count
 * taken before acting; each tap is followed by a wait before checking.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

// The island's new game (IslandTest), with items for the player's hands put in the save's inventory.
public abstract class ActionTest : IslandTest
{
	/// <summary>
	/// A durability of 0, the default, leaves the item usable: the bow equipped with it reads 300
	/// in TheBowSpendsAnArrowOnACreepOnly.
	/// </summary>
	protected static void Equip(AllItems item, int durability = 0)
	{
		InventoryDB.inventoryDB.AddItem((int)item, 1);
		InventoryDB.inventoryDB.SetDurability((int)item, durability);
		EquipSystem.Instance.EquipItem((int)item);
	}

	protected static T Get<T>(string path) { return Commands.Find(path).GetComponent<T>(); }

	protected static int Dropped(AllItems item) { return Object.FindObjectsOfType<DB_Item>().Count(d => d.id == (int)item && d.isPickupAble); }
}

public class CombatTests : ActionTest
{
	[Fact]
	public void TheAxeFellsATreeThatDropsLogs()
	{
		Equip(AllItems.MakeshiftStoneAxe);
		Tree tree = Get<Tree>("Location/Tree");
		int sticks = Dropped(AllItems.Stick);
		Play("click Battle", "walk Location/Tree", "tap Location/Tree", "wait 0.6");
		Assert.Equal(9, tree.HP);
		string screen = Play("show");
		Assert.Contains("TargetInfo/Name: \"Tree\"", screen);
		// Health shows as a fraction: 9 HP reading 0.45 puts the tree's maximum at 20.
		Assert.Contains("TargetInfo/Health: 0.45", screen);
		Assert.Contains("Attack/Durability: 0.99", screen);
		// The second hit passes the drop period (a stick) and fells the tree: its falling copy drops a log per metre of trunk.
		Play("tap Location/Tree", "wait 0.6");
		// The reference is still held, so destruction is checked with ==, by which a destroyed
		// Unity object equals null.
		Assert.True(tree == null);
		Assert.Equal(sticks + 1, Dropped(AllItems.Stick));
		Assert.Equal(2, Dropped(AllItems.Log));
	}

	[Fact]
	public void AnAxeDoesAThirdToARockAndWearsTwiceAsItSinks()
	{
		Equip(AllItems.MakeshiftStoneAxe);
		Rock rock = Get<Rock>("Location/Rock");
		float top = rock.transform.position.y;
		int stones = Dropped(AllItems.Stone);
		Play("click Battle", "walk Location/Rock", "tap Location/Rock", "wait 0.6", "tap Location/Rock", "wait 0.6");
		Assert.Equal(14, rock.HP);
		Assert.Equal(top - 0.3f, rock.transform.position.y, 3);
		Assert.Equal(292, EquipSystem.Instance.equipedItemDurability);
		Assert.Equal(stones, Dropped(AllItems.Stone));
		// The third hit finds the running total past the drop period.
		Play("tap Location/Rock", "wait 0.6");
		Assert.Equal(stones + 1, Dropped(AllItems.Stone));
	}

	[Fact]
	public void AnObjectBackFromThePoolTakesDamageAgain()
	{
		Equip(AllItems.MakeshiftStoneAxe);
		EnviromentObject bush = Scenes.Box("Bush", null, new Vector3(0, Scenes.Ground + 1, 5), Vector3.one * 2).AddComponent<EnviromentObject>();
		bush.HP = bush.maxHp = 5;
		Play("click Battle", "walk Bush", "tap Bush", "wait 0.6");
		// One axe hit takes the bush's 5 HP and leaves it inactive, not destroyed, so the same
		// object can be spawned again.
		Assert.False(bush.gameObject.activeSelf);
		SmartPool.Instance.Spawn(bush.gameObject, new Vector3(0, Scenes.Ground + 1, 5), Quaternion.identity);
		Play("walk Bush", "tap Bush", "wait 0.6");
		// Going inactive again shows the respawned bush takes hits anew.
		Assert.False(bush.gameObject.activeSelf);
	}

	[Fact]
	public void AWornAxeBreaksOnTheCreepItHurts()
	{
		Equip(AllItems.MakeshiftStoneAxe, 5);
		CreepController wolf = Get<CreepController>("WolfSpot/Wolf");
		Play("click Battle", "walk WolfSpot/Wolf", "tap WolfSpot/Wolf", "wait 0.6");
		// A creep takes half of a tree weapon's damage; the mismatch costs 4 of the 5 durability.
		Assert.Equal(25, wolf.HP);
		Assert.Contains("TargetInfo/Name: \"Creep\"", Play("show"));
		Assert.Equal(WeaponType.Melee, PlayerAttack.instance.weaponType);
		Play("tap WolfSpot/Wolf", "wait 0.6");
		// 30 → 25 → 20 at 5 a hit: the second hit still lands with 1 durability left, and its cost
		// of 4 breaks the axe.
		Assert.Equal(20, wolf.HP);
		Assert.Equal(WeaponType.Null, PlayerAttack.instance.weaponType);
		Assert.Contains("Attack/Durability: 0.00", Play("show"));
		Assert.Equal(0, Count(AllItems.MakeshiftStoneAxe));
		Play("tap WolfSpot/Wolf", "wait 0.6");
		// With no weapon left, the third tap does no damage.
		Assert.Equal(20, wolf.HP);
	}

	[Fact]
	public void AnAxeTakenOffMidSwingComesBackAsWornAsItWas()
	{
		Equip(AllItems.MakeshiftStoneAxe, 2);
		// The weapon is taken off before the 0.6 s swing ends; the axe goes back with its
		// durability still 2, so the unfinished swing costs nothing.
		Play("click Battle", "walk Location/Tree", "tap Location/Tree", "click Bag", "click Equipment", "click Equipment/Weapon", "wait 0.6");
		Assert.Equal(1, Count(AllItems.MakeshiftStoneAxe));
		Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftStoneAxe).durability);
	}

	[Fact]
	public void TheBowShootsNoArrowItHasNot()
	{
		Equip(AllItems.MakeshiftWoodenBow);
		CreepController wolf = Get<CreepController>("WolfSpot/Wolf");
		Play("click Battle", "walk WolfSpot/Wolf", "tap WolfSpot/Wolf", "wait 1");
		Assert.Contains("Not enough arrows.", Play("show"));
		Assert.Equal(30, wolf.HP);
		Assert.Equal(0, Count(AllItems.MakeshiftWoodenArrows));
	}

	[Fact]
	public void TheBowSpendsAnArrowOnACreepOnly()
	{
		InventoryDB.inventoryDB.AddItem((int)AllItems.MakeshiftWoodenArrows, 3);
		Equip(AllItems.MakeshiftWoodenBow);
		Play("click Battle", "walk Location/Tree", "tap Location/Tree", "wait 1");
		// Shooting at a tree spends no arrow and no durability.
		Assert.Equal(3, Count(AllItems.MakeshiftWoodenArrows));
		Assert.Contains("GameCanvas/Arrows: \"3\"", Play("show"));
		Assert.Equal(300, EquipSystem.Instance.equipedItemDurability);
		CreepController wolf = Get<CreepController>("WolfSpot/Wolf");
		Play("walk WolfSpot/Wolf", "tap WolfSpot/Wolf", "wait 1");
		Assert.Equal(2, Count(AllItems.MakeshiftWoodenArrows));
		Assert.Contains("GameCanvas/Arrows: \"2\"", Play("show"));
		Assert.Equal(15, wolf.HP);
		// One shot at the wolf spends one arrow, 15 HP (30 → 15) and 2 durability (300 → 298).
		Assert.Equal(298, EquipSystem.Instance.equipedItemDurability);
	}

	[Fact]
	public void TheTorchBurnsDownWhileLit()
	{
		Equip(AllItems.Torch);
		SimpleGameFire fire = EquipSystem.Instance.db_item.GetComponent<SimpleGameFire>();
		Assert.False(fire.IsFire());
		Play("click Battle", "tap Location/Rock", "wait 2");
		Assert.True(fire.IsFire());
		// Checked at zero decimal places, as the wear comes with time: after two lit seconds it
		// reads about 298.
		Assert.Equal(298, EquipSystem.Instance.equipedItemDurability, 0);
		Play("tap Location/Rock", "wait 2");
		Assert.False(fire.IsFire());
		// Two more seconds with the torch out leave it at about 298, so it wears only while lit.
		Assert.Equal(298, EquipSystem.Instance.equipedItemDurability, 0);
	}
}

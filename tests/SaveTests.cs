/*
 * Writes a game into a SaveController slot and checks what comes back, either after a restart and
 * a Load click on that slot or by reading single keys. The restored state covers the player's
 * position, stats, inventory, equipment, the time of day, placed objects and linked building
 * parts. PlaceFromInventory places an item the way a player does, and the key test covers missing
 * keys, overwrites and slot separation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	static GameObject PlaceFromInventory(AllItems item)
	{
		// Starts placing the item with this id, then gives the placing object 0.1 s to appear.
		PlacingItemSystem.Instance.Place((int)item);
		Play("wait 0.1");
		// The placing object is read before Accept is clicked, and the click must produce no
		// output text.
		GameObject placed = PlacingItemSystem.Instance.placingItem;
		Assert.Equal("", Play("click Placing/Accept"));
		return placed;
	}

	[Fact]
	public void SlotsShowTheirSaveTimeLoadAndDelete()
	{
		NewGame();
		PlayerStats.instance.transform.position = new Vector3(3, Scenes.Ground, 4);
		SaveController.instance.SaveAll(1);
		// The save time is read straight after saving; after the restart the menu must show this
		// exact string for slot 1.
		string time = SaveController.GetString("SaveTime", 1);

		Restart();
		Assert.Contains("Slot1/Date: \"" + time + "\"", Play("show"));
		// Only slot 1 holds a save here, so the menu shows no entry for slots 0 and 2.
		Assert.False(Shown("Saves/Slot0"));
		Assert.False(Shown("Saves/Slot2"));
		// Low graphics and creative mode are switched on in the menu before loading; the asserts
		// check the static flags they set.
		Play("click Low", "click Creative");
		Assert.True(LocationLoader.forceLow);
		Assert.True(MySingleton.isCreative);
		Play("click Slot1/Load", "wait 2");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(1, MySingleton.saveID);
		// The player's position must come back within 0.01 of where it was saved.
		Assert.InRange(Vector3.Distance(new Vector3(3, Scenes.Ground, 4), PlayerStats.instance.transform.position), 0, 0.01f);

		Restart();
		Play("click Slot1/Delete");
		Assert.False(Shown("Saves/Slot1"));
		// Deleting removes the SaveSlot1 file under dataPath as well as the slot's menu entry.
		Assert.False(File.Exists(Path.Combine(dataPath, "SaveSlot1")));
		NoException();
	}

	[Fact]
	public void SaveAllAndLoadAllRestoreTheGameAfterARestart()
	{
		NewGame();
		PlayerStats p = PlayerStats.instance;
		p.transform.position = new Vector3(5, Scenes.Ground, 7);
		// Food 700 and health 400. After the load these may drop by up to 10, because stats keep
		// falling during the one-second wait.
		p.eat_Level = 700;
		p.health_Level = 400;
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 3);
		InventoryDB.inventoryDB.AddItem((int)AllItems.MakeshiftStoneAxe, 1);
		EquipSystem.Instance.EquipItem((int)AllItems.MakeshiftStoneAxe);
		TOD_Sky.Instance.Cycle.Hour = 21.5f;
		// The campfire comes out of the inventory, so the loaded inventory holds none, and the
		// fire itself is the one saved object.
		Vector3 fireAt = PlaceFromInventory(AllItems.Campfire).transform.position;
		PlaceItem foundation = SmartPool.Instance.Spawn((int)AllItems.WoodenFoundation, new Vector3(10, Scenes.Ground, 0), Quaternion.identity).GetComponent<PlaceItem>();
		PlaceItem wall = SmartPool.Instance.Spawn((int)AllItems.WoodenWall, new Vector3(10, Scenes.Ground, 2), Quaternion.identity).GetComponent<PlaceItem>();
		// The foundation starts a building element, and the wall joins it under the foundation's
		// matrixId at cell (0,1). After loading, both parts must share a single nonzero matrixId.
		MatrixManager.instance.NewElement(null, foundation, 0, Vector2.zero);
		MatrixManager.instance.NewElement(foundation, wall, foundation.matrixId, new Vector2(0, 1));
		p.transform.eulerAngles = new Vector3(0, 90, 0);
		SaveController.instance.SaveAll(0);
		Assert.True(File.Exists(Path.Combine(dataPath, "matrix.xml")));
		// The player turns with the camera from the next step on, so the angle is read from the save.
		Assert.Equal(90, SaveController.GetFloat("AngY", 0), 3);

		Restart();
		Play("click Slot0/Load", "wait 1");
		p = PlayerStats.instance;
		Assert.InRange(Vector3.Distance(new Vector3(5, Scenes.Ground, 7), p.transform.position), 0, 0.01f);
		Assert.InRange(p.eat_Level, 690, 700);
		Assert.InRange(p.health_Level, 390, 400);
		// The axe must be equipped as the weapon again, and a DB_Item must be found under the
		// right hand.
		Assert.Equal((int)AllItems.MakeshiftStoneAxe, EquipSystem.Instance.equipedItems[EquipReference.Weapon]);
		Assert.NotNull(EquipSystem.Instance.rightHand.GetComponentInChildren<DB_Item>());
		Assert.Equal(3, InventoryDB.inventoryDB.GetRecord((int)AllItems.Stick).count);
		Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.Campfire).count);
		Assert.InRange(TOD_Sky.Instance.Cycle.Hour, 21.5f, 21.6f);
		GameObject fire = SaveController.instance.objects.Single();
		Assert.Equal(fireAt, fire.transform.position);
		Assert.True(fire.GetComponent<GameFire>().IsFire());
		// A nonzero matrixId is what marks a building part here; the campfire is not expected to
		// carry one.
		var parts = UnityEngine.Object.FindObjectsOfType<PlaceItem>().Where(x => x.matrixId != 0).ToList();
		Assert.Equal(new[] { AllItems.WoodenFoundation, AllItems.WoodenWall }, parts.Select(x => (AllItems)x.id).OrderBy(x => x));
		Assert.Single(parts.Select(x => x.matrixId).Distinct());
		NoException();
	}

	[Fact]
	public void AutosavesKeepPlacedObjectsInTheWorldAndInTheSave()
	{
		NewGame();
		GameObject fire = PlaceFromInventory(AllItems.Campfire);
		// What the autosave does each minute, twice.
		SaveController.instance.SaveAll(0);
		// Saving twice must neither deactivate the placed fire nor store it twice; after the load,
		// exactly one object is expected.
		SaveController.instance.SaveAll(0);
		Assert.True(fire.activeInHierarchy);
		Restart();
		Play("click Slot0/Load", "wait 1");
		Assert.Single(SaveController.instance.objects);
		NoException();
	}

	[Fact]
	public void SaveKeysMissingOverwrittenAndPerSlot()
	{
		NewGame();
		SaveController save = SaveController.instance;
		// Reads of a missing key give 0 for floats, null for strings and false for HasKey.
		Assert.Equal(0, SaveController.GetFloat("PosX", 0));
		Assert.Null(SaveController.GetString("SaveTime", 0));
		Assert.False(save.HasKey("DAY_TIME", 0));
		save.WriteKey("Note", "first", 0);
		save.WriteKey("Note", "second", 0);
		// The static dictionary overload overwrites a float key just as the string write does: 5
		// becomes 6.
		SaveController.WriteKey(new Dictionary<string, float> { { "Health", 5 } }, 0);
		SaveController.WriteKey(new Dictionary<string, float> { { "Health", 6 } }, 0);
		Assert.Equal("second", SaveController.GetString("Note", 0));
		Assert.Equal(6, SaveController.GetFloat("Health", 0));

		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 2);
		// SaveAll(2) writes SaveTime into slot 2 only, and it leaves slot 0's Health of 6
		// untouched.
		save.SaveAll(2);
		Assert.False(save.HasKey("SaveTime", 0));
		Assert.True(save.HasKey("SaveTime", 2));
		Assert.Equal(6, SaveController.GetFloat("Health", 0));
		// The game goes on in its own slot; slot 2 holds a copy of the inventory.
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 1);
		// The inventory copy in slot 2 is read directly through a DataService opened for slot "2".
		// It still holds the 2 sticks, not the 3 the game has now.
		Assert.Equal(2, new DataService("ForestSurvivior_Inventory", "2").GetRecord((int)AllItems.Stick).count);
		NoException();
	}
}

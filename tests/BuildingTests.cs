/*
 * Drives building through Play commands: items go into the inventory, are picked from the bag for
 * placing, aimed by camera pitch, then accepted or cancelled. PlacingItemSystem's placingItem is
 * the object still held, and a BoxCollider still set as a trigger goes with an item that was not
 * put down.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

public class BuildingTests : IslandTest
{
	PlacingItemSystem placing => PlacingItemSystem.Instance;

	/// <summary>
	/// Adds one per item named, so naming an item twice adds two.
	/// </summary>
	static void Add(params AllItems[] items)
	{
		foreach (AllItems item in items) InventoryDB.inventoryDB.AddItem((int)item, 1);
	}

	// Opens the bag, selects the item's slot and places it; the camera pitch (degrees down) aims it.
	static void Place(AllItems item, float pitch)
	{
		Play("click Bag");
		InventorySlot slot = Object.FindObjectsOfType<InventorySlot>().First(s => s.id == (int)item);
		Play("click " + Commands.PathOf(slot.transform), "click Place");
		Aim(pitch);
	}

	// Turns the camera to that pitch (degrees down) and lets the item follow the aim.
	static void Aim(float pitch)
	{
		// Sized so that the axis, held for one 0.02 s fixed step, covers the gap from the camera's
		// _camV to the wanted pitch: from 10 to 30 it is (10 − 30) / 0.02 = −1000.
		float turn = (Control.ThirdPersonUserControl.instance._camV - pitch) / Time.fixedDeltaTime;
		Play("axis MouseTouchY " + turn.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 0.02", "axis MouseTouchY 0", "wait 0.1");
	}

	[Fact]
	public void CampfireFollowsTheAimIsPutDownLitAndListedForSaving()
	{
		Add(AllItems.Campfire);
		int before = Count(AllItems.Campfire);
		Place(AllItems.Campfire, 30);
		GameObject fire = placing.placingItem;
		Vector3 near = fire.transform.position;
		Assert.Equal(Scenes.Ground, near.y, 2);
		Assert.InRange(near.z, 2, 3.5f);
		// Aiming flatter at 15 degrees must carry the fire more than a unit farther along z.
		Aim(15);
		Assert.True(fire.transform.position.z > near.z + 1);
		Assert.Contains("Placing/Accept", Play("show"));

		Play("click Accept");
		Assert.True(fire.GetComponent<GameFire>().IsFire());
		Assert.Contains(fire, SaveController.instance.objects);
		// Accepting starts holding another campfire, so two are out of the count; Cancel gives
		// back only the held one.
		Assert.NotEqual(fire, placing.placingItem);
		Assert.Equal(before - 2, Count(AllItems.Campfire));
		Play("click Cancel");
		Assert.Null(placing.placingItem);
		Assert.Equal(before - 1, Count(AllItems.Campfire));
		Assert.DoesNotContain("Placing/Accept", Play("show"));
	}

	[Fact]
	public void WallSnapsOntoTheFoundationsSpotAndJoinsItsMatrixOnce()
	{
		Add(AllItems.WoodenFoundation, AllItems.WoodenWall, AllItems.WoodenWall);
		Place(AllItems.WoodenFoundation, 30);
		PlaceItem foundation = placing.placingItem.GetComponent<PlaceItem>();
		Play("click Accept");
		Assert.Null(placing.placingItem);
		Assert.NotEqual(0, foundation.matrixId);

		Place(AllItems.WoodenWall, 0);
		Transform spot = foundation.transform.Find("WallSpot");
		PlaceItem wall = placing.placingItem.GetComponent<PlaceItem>();
		// Even aimed level, the wall sits exactly on the foundation's WallSpot.
		Assert.Equal(spot.position, wall.transform.position);
		Play("click Accept");
		Assert.Equal(foundation.matrixId, wall.matrixId);
		Assert.NotEqual(wall, placing.placingItem.GetComponent<PlaceItem>());

		// The next wall snaps onto the same spot, where the first one stands: refused, still placing.
		Play("click Accept");
		Assert.NotNull(placing.placingItem);
		Assert.Equal(0, placing.placingItem.GetComponent<PlaceItem>().matrixId);
		Play("click Cancel");
		// Two walls went in: one stands and Cancel returns the held one, leaving one.
		Assert.Equal(1, Count(AllItems.WoodenWall));
	}

	[Fact]
	public void WallAwayFromASpotShowsTheCantPlaceError()
	{
		Add(AllItems.WoodenWall);
		Place(AllItems.WoodenWall, 30);
		Play("click Accept");
		// Pitch 30 aims at bare ground, away from any WallSpot, so the wall is refused.
		Assert.NotNull(placing.placingItem);
		Assert.Contains("ErrorPanel/Text", Play("show"));
		Assert.True(placing.placingItem.GetComponent<BoxCollider>().isTrigger);
	}

	[Fact]
	public void ItemHoveringOverTheIslandsEdgeIsNotPutDown()
	{
		Add(AllItems.Tent);
		Transform player = PlayerStats.instance.transform;
		player.position = new Vector3(-45, Scenes.Ground, 0);
		Scenes.CameraAxis.rotation = Quaternion.LookRotation(-Vector3.right);
		// The player stands at x = −45 with the camera facing −x, and a negative pitch aims
		// upward, beyond the edge.
		Place(AllItems.Tent, -30);
		GameObject tent = placing.placingItem;
		Play("click Accept");
		Assert.Equal(tent, placing.placingItem);
		Assert.True(tent.GetComponent<BoxCollider>().isTrigger);
		Aim(30);
		Play("click Accept");
		Assert.False(tent.GetComponent<BoxCollider>().isTrigger);
	}
}

/*
 * Drives creep herds the way a player would, using typed commands to walk, tap and wait. Each test
 * then reads the CreepController state, HP, enemy and parent of the creeps under a spawn spot.
 * Herd looks creeps up beneath a named spot. Tests take a creep before acting on it, so the same
 * instance can still be checked after it dies, leaves the spot and respawns. The tests depend on
 * scene content such as BoarSpot, WolfSpot and colliders tagged Terrain.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

public class CreepTests : ActionTest
{
	/// <summary>
	/// GetComponentsInChildren only finds creeps while they are parented under the spot, and a dead
	/// creep loses that parent, so tests keep the array they got first.
	/// </summary>
	static CreepController[] Herd(string spot) { return Commands.Find(spot).GetComponentsInChildren<CreepController>(); }

	[Fact]
	public void AHerdWandersChasesDiesDropsAndRespawns()
	{
		CreepController[] boars = Herd("BoarSpot");
		Assert.InRange(boars.Length, 1, 3);
		// Start positions are collected in the same order as boars, so IndexOf pairs each boar
		// with its own start.
		Vector3[] from = boars.Select(b => b.transform.position).ToArray();
		Play("wait 8");
		// Only one creep of the herd has to have moved more than one unit in eight seconds.
		Assert.Contains(boars, b => (b.transform.position - from[System.Array.IndexOf(boars, b)]).magnitude > 1);
		// The wolf bites the player it reached, once a second.
		CreepController wolf = Herd("WolfSpot").First();
		// Walking up to the wolf and waiting 2.1 seconds fixes how many once-a-second bites have
		// landed, which the exact health value then pins down.
		Play("walk WolfSpot/Wolf", "wait 2.1");
		Assert.Equal(CreepController.State.attack, wolf.creepState);
		Assert.Equal(580, PlayerStats.instance.health_Level);
		InventoryDB.inventoryDB.AddItem((int)AllItems.MakeshiftWoodenArrows, 2);
		Equip(AllItems.MakeshiftWoodenBow);
		// The bow needs arrows in the inventory, and two taps one second apart spend one arrow
		// each.
		Play("click Battle", "tap WolfSpot/Wolf", "wait 1", "tap WolfSpot/Wolf");
		// The bite pending as it dies is called off with it.
		for (int i = 0; i < 50 && wolf.creepState != CreepController.State.death; i++)
			Play("wait 0.02");
		// Health is read at the moment death is first seen, polling in 0.02 s steps for at most
		// one second, so any bite landing after death would show as a later change.
		float health = PlayerStats.instance.health_Level;
		Play("wait 1");
		Assert.Equal(CreepController.State.death, wolf.creepState);
		// A dead creep is taken out from under its spot.
		Assert.Null(wolf.transform.parent);
		Assert.Equal(1, Dropped(AllItems.Meat));
		Assert.Equal(1, Dropped(AllItems.Leather));
		Play("wait 2");
		Assert.Equal(health, PlayerStats.instance.health_Level);
		// Two minutes later the spot brings it back whole.
		Time.timeScale = 10;
		// With timeScale at 10, a 12-second wait covers the two minutes. The scale goes back to 1
		// before the checks so later steps run at normal speed.
		Play("wait 12");
		Time.timeScale = 1;
		Assert.Same(Commands.Find("WolfSpot"), wolf.transform.parent.gameObject);
		// Respawn restores full HP, which is 30 for this wolf.
		Assert.Equal(30, wolf.HP);
		Assert.NotEqual(CreepController.State.death, wolf.creepState);
	}

	[Fact]
	public void AHerdWithNoHighGroundAroundStaysWhereItIs()
	{
		// Every Terrain-tagged collider is untagged, so the herd finds no ground of that tag while
		// it wanders.
		foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.CompareTag("Terrain")))
			c.gameObject.tag = "Untagged";
		CreepController boss = Herd("BoarSpot").First();
		Vector3 from = boss.transform.position;
		Play("wait 8");
		// NoException reads the game's log, so a thrown error fails the test even though the herd
		// just stays put.
		NoException();
		Assert.True(Vector3.Distance(from, boss.transform.position) < 3);
	}

	[Fact]
	public void APassiveCreepFleesAndAnAttackerGivesUpAFarTarget()
	{
		CreepController boar = Herd("BoarSpot").First(), wolf = Herd("WolfSpot").First();
		// Unlike the wolf, the boar answers the player's approach by running, with the player set
		// as its enemy.
		Play("walk BoarSpot/Boar", "wait 1");
		Assert.Equal(CreepController.State.run, boar.creepState);
		Assert.Equal("Player", boar.enemy.name);
		Transform player = PlayerStats.instance.transform;
		float near = Vector3.Distance(player.position, boar.transform.position);
		Play("wait 1");
		// The distance grows over one more second, so the boar runs away from the player rather
		// than toward them.
		Assert.True(Vector3.Distance(player.position, boar.transform.position) > near);
		Play("walk WolfSpot/Wolf", "wait 0.5");
		Assert.Equal(CreepController.State.attack, wolf.creepState);
		// Past 25 units the wolf drops the player; past 150 the herd sleeps.
		player.position += new Vector3(30, 0, 0);
		Play("wait 0.5");
		Assert.Null(wolf.enemy);
		player.position = new Vector3(-40, player.position.y, 160);
		Play("wait 0.5");
		// Sleeping deactivates the creep's object rather than destroying it.
		Assert.False(wolf.gameObject.activeSelf);
	}
}

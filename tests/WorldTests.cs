/*
 * Tests that drive the island scene with scripted input passed to Play, such as walk, tap, click,
 * axis, button, slide and wait, and then check component state and non-public fields read by
 * reflection. FirstPersonTests builds its own scene around PlayerController instead. Its Build
 * method registers a scene builder and loads the scene before it hands back the controller.
 */
using System.Reflection;
using GameCook;
using UnityEngine;
using Xunit;

public class WorldTests : IslandTest
{
	/// <summary>
	/// Reads the fire's non-public lifePoints field. If the field is renamed, GetField returns null
	/// and the call throws.
	/// </summary>
	static float Life(GameFire fire) => (float)typeof(GameFire).GetField("lifePoints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fire);

	[Fact]
	public void CampfireBurnsDownWarmsThePotAndThePlayerAndUseTogglesIt()
	{
		GameFire fire = GameObject.Find("Campfire").GetComponent<GameFire>();
		CookingPot pot = GameObject.Find("CookingPot").GetComponent<CookingPot>();
		float life = Life(fire);
		Play("walk Campfire");
		float warm = Player.warm_Level;
		Play("wait 2");
		// Two seconds of burning must cost between one and three life points, which leaves room
		// for uneven frame timing.
		Assert.InRange(Life(fire), life - 3, life - 1);
		Assert.True(pot.isFireNear);
		Assert.True(Player.warm_Level >= warm + 10);

		// Tapping a lit fire puts it out. The 1.2 second wait gives the toggle time to take
		// effect.
		Play("tap Campfire", "wait 1.2");
		Assert.False(fire.IsFire());
		Assert.False(pot.isFireNear);
		life = Life(fire);
		Play("wait 1.5", "tap Campfire", "wait 1.2");
		Assert.True(fire.IsFire());
		Assert.True(pot.isFireNear);
		// Life is compared to whole units across the 1.5 seconds the fire was out, so an unlit
		// fire must not burn down.
		Assert.Equal(life, Life(fire), 0);

		// A pot taken out of the fire's reach cools.
		pot.transform.position += Vector3.right * 20;
		Play("wait 0.1");
		Assert.False(pot.isFireNear);
	}

	[Fact]
	public void ABurntOutCampfireBackFromThePoolBurnsDownAgain()
	{
		GameFire Place()
		{
			// The only one in the bag, so no next copy follows.
			InventoryDB.inventoryDB.RemoveItem((int)GameItems.AllItems.Campfire, 99);
			// The bag first holds exactly one campfire, so placing it uses up the last copy.
			InventoryDB.inventoryDB.AddItem((int)GameItems.AllItems.Campfire, 1);
			PlacingItemSystem.Instance.Place((int)GameItems.AllItems.Campfire);
			Play("wait 0.1", "click Placing/Accept");
			// Takes the newest entry in the save list as the fire just placed.
			return SaveController.instance.objects[SaveController.instance.objects.Count - 1].GetComponent<GameFire>();
		}
		GameFire fire = Place();
		// Setting life to 1 makes the fire burn out within the next 1.5 second wait.
		typeof(GameFire).GetField("lifePoints", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fire, 1f);
		Play("wait 1.5");
		Assert.False(fire.gameObject.activeSelf);
		// The burnt-out fire is only deactivated. Placing another campfire must hand back that
		// same instance.
		Assert.Same(fire, Place());
		Play("wait 2.1");
		// After 2.1 seconds the reused fire sits between 597 and 598. That shows its life was
		// restored and that it drains again.
		Assert.InRange(Life(fire), 597, 598);
	}

	[Fact]
	public void BoatSeatsMovesAndUnseatsThePlayerAndTheDoorOpensAndCloses()
	{
		Transform player = Player.transform, boat = GameObject.Find("Boat").transform, seat = boat.Find("Seat");
		Play("walk Boat", "tap Boat", "wait 1.2");
		Assert.Equal(seat, player.parent);
		Vector3 from = boat.position;
		Play("axis Vertical 1", "wait 2.5", "axis Vertical 0");
		Assert.True(Vector3.Distance(from, boat.position) > 2);
		// While the boat is driven its height must hold at 10, to two decimals.
		Assert.Equal(10, boat.position.y, 2);
		Assert.True(Vector3.Distance(seat.position, player.position) < 0.01f);
		Play("tap Boat", "wait 1.2");
		Assert.Null(player.parent);
		// After unseating, the body must be non-kinematic again so physics moves the player.
		Assert.False(player.GetComponent<Rigidbody>().isKinematic);

		BoxCollider door = GameObject.Find("Door").GetComponent<BoxCollider>();
		Play("walk Door", "tap Door", "wait 0.5");
		// Each tap toggles the door's collider between solid and trigger.
		Assert.False(door.isTrigger);
		Play("tap Door", "wait 0.5");
		Assert.True(door.isTrigger);
	}

	[Fact]
	public void PlayerRunsWalksTurnsCrouchesAndJumpsByTheInput()
	{
		Transform p = Player.transform;
		Vector3 start = p.position;
		Play("axis Vertical 1", "wait 1");
		Vector3 run = p.position - start;
		Assert.InRange(run.magnitude, 2, 6);
		Assert.True(Vector3.Distance(run.normalized, p.forward) < 0.05f);
		Assert.Equal(Scenes.Ground, p.position.y, 1);

		Play("click Run", "wait 0.5");
		start = p.position;
		Play("wait 1");
		// After Run is clicked, a second of movement covers at most half the first distance, so
		// the button switches the default run to a walk.
		Assert.InRange((p.position - start).magnitude, 0.1f, run.magnitude / 2);

		float yaw = p.eulerAngles.y;
		// An axis value held for one 0.02 second frame turns by value × 0.02 degrees at default
		// sensitivity, so 4500 gives 90 degrees.
		Play("axis Vertical 0", "axis MouseTouchX 4500", "wait 0.02", "axis MouseTouchX 0", "wait 0.5");
		// Mathf.Repeat wraps the expected yaw into the 0–360 range that eulerAngles reports.
		Assert.Equal(Mathf.Repeat(yaw + 90, 360), p.eulerAngles.y, 0);

		CapsuleCollider capsule = p.GetComponent<CapsuleCollider>();
		Play("click CrouchToggle", "wait 0.1");
		Assert.True(capsule.height < 1);
		Play("click CrouchToggle", "wait 0.1");
		Assert.True(capsule.height > 1.5f);

		Play("button Jump 1", "wait 0.3", "button Jump 0");
		Assert.True(p.position.y > Scenes.Ground + 1);
		Play("wait 2");
		Assert.Equal(Scenes.Ground, p.position.y, 1);

		// At half speed a physics step comes every other frame; a press in either frame jumps.
		Time.timeScale = 0.5f;
		for (int i = 0; i < 2; i++)
		{
			Play("wait 0.02", "button Jump 1", "wait 0.6", "button Jump 0");
			Assert.True(p.position.y > Scenes.Ground + 1);
			Play("wait 4");
		}
		// Time.timeScale is global, so it is set back to normal speed.
		Time.timeScale = 1;
	}

	[Fact]
	public void TheSensitivitySliderTurnsThePlayerFurther()
	{
		Transform p = Player.transform;
		float Turn()
		{
			float yaw = p.eulerAngles.y;
			// 1000 for one frame gives 20 degrees at default sensitivity. A slider value of 3
			// triples that to 60 degrees.
			Play("axis MouseTouchX 1000", "wait 0.02", "axis MouseTouchX 0", "wait 0.1");
			return Mathf.Repeat(p.eulerAngles.y - yaw, 360);
		}
		Assert.Equal(20, Turn(), 1);
		Play("click Bag", "slide Sensitivity 3", "click PlayerCanvas/Close");
		Assert.Equal(60, Turn(), 1);
	}

	[Fact]
	public void PlayerSwimsAfloatOffTheShoreAndWalksOutOfTheWater()
	{
		Transform p = Player.transform;
		ThirdPersonCharacter character = p.GetComponent<ThirdPersonCharacter>();
		FieldInfo swim = typeof(ThirdPersonCharacter).GetField("m_IsSwim", BindingFlags.Instance | BindingFlags.NonPublic);
		float sea = GameWater.instance.transform.position.y;
		Play("walk Shore", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 2");
		Assert.True((bool)swim.GetValue(character));
		// Beyond x = −55 the player is off the shore and floats 1 to 1.5 below the water surface.
		Assert.True(p.position.x < -55);
		Assert.InRange(p.position.y, sea - 1.5f, sea - 1);

		// 9000 × 0.02 turns the player 180 degrees, back toward the shore.
		Play("axis MouseTouchX 9000", "wait 0.02", "axis MouseTouchX 0", "axis Vertical 1", "wait 2", "axis Vertical 0");
		Assert.False((bool)swim.GetValue(character));
		Assert.True(p.position.x > -50);
		Assert.Equal(Scenes.Ground, p.position.y, 1);
	}
}

// PlayerController, the first-person controller that no scene holds, on a player as a Unity user sets one up.
public class FirstPersonTests : GameTest
{
	// With an animator whose walk moves the player (root motion), or with none.
	static PlayerController Build(bool animator, params object[] fields)
	{
		PlayerController controller = null;
		// The builder runs only when Load is called, so controller is still null until Load
		// returns.
		EngineHost.RegisterScene("Test", () =>
		{
			Scenes.Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
			GameObject player = Scenes.Go("Player", null, 0, 1, 0);
			player.AddComponent<CharacterController>();
			// A kinematic body lets the controller read its fall speed without gravity pulling the
			// player too.
			player.AddComponent<Rigidbody>().isKinematic = true; // PlayerController reads its fall speed from the body
			player.AddComponent<AudioSource>();
			Animator anim = animator ? player.AddComponent<Animator>() : null;
			if (animator) anim.applyRootMotion = true;
			if (animator) anim.SetRootMotion("Forward", 1);
			GameObject eye = Scenes.Go("Camera", player.transform, 0, 0.7f);
			eye.tag = "MainCamera";
			eye.AddComponent<Camera>();
			// Scenes.Set takes alternating field names and values, as in the calls of the tests
			// below.
			controller = Scenes.Set(player.AddComponent<PlayerController>(), fields);
			controller.m_Animator = anim;
			controller.AnimatorUsed = animator;
		});
		Load("Test", 0.1f);
		return controller;
	}

	[Fact]
	public void PlayerControllerWalksTurnsAndJumpsByTheAxesWithItsAnimator()
	{
		Transform p = Build(true, "walkSpeed", 3f, "jumpSpeed", 5f, "_gravityMultiplier", 1f).transform;
		Play("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
		// A walkSpeed of 3 for one second should move the player about 3 m along z.
		Assert.InRange(p.position.z, 2.5f, 3.5f);
		Assert.Equal(1, p.position.y, 2);
		Play("axis MouseTouchX 450", "wait 0.02", "axis MouseTouchX 0", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
		// Here 450 for one frame gives 90 degrees, which is 0.2 degrees per unit. That is ten
		// times the island player's turn.
		Assert.Equal(90, p.eulerAngles.y, 0);
		Assert.InRange(p.position.x, 2.5f, 3.5f);
		// Near the top half a second after the jump: 5 m/s up against gravity gives 1.27 m.
		Play("button Jump 1", "wait 0.5", "button Jump 0");
		Assert.InRange(p.position.y - 1, 1.1f, 1.45f);
		Play("wait 1");
		Assert.Equal(1, p.position.y, 2);
	}

	[Fact]
	public void PlayerControllerWalksWithoutAnAnimator()
	{
		Transform p = Build(false, "walkSpeed", 3f, "rayToGroundLenght", 1.2f).transform;
		Play("axis Vertical 1", "wait 1", "axis Vertical 0");
		// Without an animator, walking must still run without any exception.
		NoException();
		Assert.InRange(p.position.z, 2.5f, 3.5f);
	}
}

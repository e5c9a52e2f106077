using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial (job 25): TutorialCore's lessons in order, TutorialTrigger ends it and starts a new game.
public class TutorialTests : GameTest
{
	static string Tip() { return Commands.Find("GameUI/Tip/Text").GetComponent<Text>().text; }

	// Taps the shown slot of this item, as a person taps it in a list.
	static void Choose<T>(AllItems item) where T : BaseSlot
	{
		Object.FindObjectsOfType<T>().First(s => s.id == (int)item).SetActive();
		EngineHost.Frame();
	}

	// Turns the camera to that pitch (degrees down); a placed item follows the aim.
	static void Aim(float pitch)
	{
		float turn = (Control.ThirdPersonUserControl.instance._camV - pitch) / Time.fixedDeltaTime;
		Play("axis MouseTouchY " + turn.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 0.02", "axis MouseTouchY 0", "wait 0.1");
	}

	// Taps the middle of the screen, where the camera aims, and waits out the interaction.
	static void TapAhead()
	{
		EngineHost.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
		Play("wait 1.2");
	}

	// Down the island's cliff into the sea by the boat, a step back from it (so the tap reaches the boat alone), on board.
	static void Board()
	{
		Play("walk Boat", "wait 1.5", "axis Vertical -1", "wait 0.3", "axis Vertical 0", "wait 0.3", "tap Boat", "wait 1.2");
		Assert.Equal("Seat", PlayerStats.instance.transform.parent.name);
	}

	static void StartTutorial()
	{
		NewGame(true);
		Assert.Equal("TutorialEvolve", Application.loadedLevelName);
	}

	[Fact]
	public void LessonsRunInOrderFromMovingToBoarding()
	{
		StartTutorial();
		Assert.Equal("Slide to move.", Tip());
		Play("axis Horizontal 1", "axis Vertical 1", "wait 1.2", "axis Horizontal 0", "axis Vertical 0");
		Assert.Equal("Slide to Rotate.", Tip());
		Play("axis MouseTouchX 0.01", "axis MouseTouchY 0.01", "wait 0.7", "axis MouseTouchX 0", "axis MouseTouchY 0");
		Assert.Equal("Take a banana", Tip());
		Play("walk Banana", "tap Banana", "wait 2");
		Assert.Equal("Open game menu.", Tip());
		Play("click Bag", "click TabButtons/Inventory");
		Assert.Equal("Tap on banana to eating it", Tip());
		Choose<InventorySlot>(AllItems.Banana);
		Play("click Eat", "click PlayerCanvas/Close");
		Assert.Equal("It seems there is a cave forward!", Tip());
		Assert.Null(Commands.Find("CrouchToggle"));
		Play("walk TutorialCrouch", "wait 0.5", "click CrouchToggle", "walk TutorialBucket", "wait 0.5");
		Assert.Equal("WOW! Its a bucket!", Tip());
		Play("walk Tutorial/Bucket", "tap Tutorial/Bucket", "wait 2", "click Bag", "click TabButtons/Inventory");
		Choose<InventorySlot>(AllItems.Bucket);
		Play("click Equip", "click PlayerCanvas/Close");
		Assert.Equal("Tap on any water.", Tip());
		// Down the island's cliff to the beach for water, and back up the shore's steps.
		Play("walk Shore", "wait 1", "tap Water", "wait 2", "axis Vertical -1", "wait 5", "axis Vertical 0");
		Assert.Equal(Scenes.Ground, PlayerStats.instance.transform.position.y, 1);
		Play("walk CookingPot", "wait 0.5", "click CookingButton");
		Choose<GameCook.CookingSlot>(AllItems.FreshWater);
		Play("click CookingCanvas/Cook", "wait 2", "click CookingCanvas/Close", "click Bag", "click TabButtons/Inventory");
		Assert.Equal("Drink pure water", Tip());
		Choose<InventorySlot>(AllItems.FreshWater);
		Play("click Eat", "click PlayerCanvas/Close");
		Assert.Equal("You need axe", Tip());
		Play("wait 3.5", "click Bag", "click TabButtons/Crafting");
		Choose<CraftSlot>(AllItems.MakeshiftStoneAxe);
		Choose<CraftSlot>(AllItems.SharpStone);
		Play("click PlayerCanvas/Close", "walk Stone", "tap Stone", "wait 2", "click Bag", "click TabButtons/Crafting");
		Choose<CraftSlot>(AllItems.SharpStone);
		Play("click Crafting/Craft", "wait 5");
		Assert.Equal("Find 2 sticks", Tip());
		Play("walk Location/Stick", "tap Location/Stick", "wait 2", "walk Location/Stick", "tap Location/Stick", "wait 2", "click TabButtons/Crafting");
		Choose<CraftSlot>(AllItems.MakeshiftStoneAxe);
		Play("click Crafting/Craft", "wait 6", "click TabButtons/Inventory");
		Assert.Equal("Tap on axe to equip it.", Tip());
		Choose<InventorySlot>(AllItems.MakeshiftStoneAxe);
		Play("click Equip", "click PlayerCanvas/Close");
		Assert.Equal("Leave tha cave!", Tip());
		Play("wait 3.5", "click Battle", "walk Location/Tree", "tap Location/Tree", "wait 0.6", "tap Location/Tree", "wait 0.6");
		Assert.Single(Object.FindObjectsOfType<Tree>(), t => t.name == "Tree");
		Assert.Equal("Tap on tree for chope", Tip());
		Play("click Battle", "walk Tutorial/Torch", "tap Tutorial/Torch", "wait 2");
		Assert.Equal("Find more stick and craft a tent", Tip());
		for (int i = 0; i < 5; i++) Play("walk Tutorial/Stick", "tap Tutorial/Stick", "wait 2");
		Play("click Bag", "click TabButtons/Crafting");
		Choose<CraftSlot>(AllItems.Tent);
		Play("click Crafting/Craft", "wait 10.5", "click PlayerCanvas/Close");
		Assert.Equal("Build it and sleep", Tip());
		Play("click Bag", "click TabButtons/Inventory", "click Filters/All");
		Choose<InventorySlot>(AllItems.Tent);
		Play("click Place");
		Aim(15);
		Play("click Accept");
		// By day the tent refuses; at night sleeping in it passes the night.
		TapAhead();
		Assert.Equal("You can sleep only at night.", ErrorText());
		Play("click ErrorPanel/Close", "wait 34");
		Assert.True(SunController.isNight());
		TapAhead();
		Assert.Equal(2, TOD_Sky.Instance.Cycle.Day);
		Assert.False(SunController.isNight());
		Assert.Contains("GameCanvas/Day: \"2\"", Play("show"));
		Assert.Equal("Hunting...", Tip());
		Play("wait 3.5", "click Battle");
		Assert.Equal("Tap on any object to attack.", Tip());
		Play("walk Location/Rock", "tap Location/Rock", "wait 0.6");
		Assert.Equal("Try to find some Meat", Tip());
		// The wolves have hunted the boars down on the island by now; the wolf takes six blows of the axe.
		CreepController wolf = Commands.Find("WolfSpot/Wolf").GetComponent<CreepController>();
		for (int i = 0; i < 6; i++) Play("walk WolfSpot/Wolf", "tap WolfSpot/Wolf", "wait 0.6");
		Assert.Equal(CreepController.State.death, wolf.creepState);
		// None has walked off the island (100 wide) past its shallow beach.
		Assert.All(Object.FindObjectsOfType<CreepController>(), c => Assert.InRange(Mathf.Max(Mathf.Abs(c.transform.position.x), Mathf.Abs(c.transform.position.z)), 0, 53));
		// Named apart from the pool that holds the drops (named Meat too), to walk to it.
		Object.FindObjectsOfType<DB_Item>().Single(x => x.id == (int)AllItems.Meat).name = "DroppedMeat";
		Play("click Battle", "walk DroppedMeat", "tap DroppedMeat", "wait 2");
		Assert.Equal("Come to boat and tap on it.", Tip());
		Board();
		Assert.Equal("Leave this island.", Tip());
	}

	[Fact]
	public void LeavingTheIslandEndsTheTutorialAndStartsANewGame()
	{
		StartTutorial();
		Assert.False(PlayerPrefs.HasKey("Tutorial"));
		Board();
		Play("axis Vertical 1", "wait 6", "axis Vertical 0", "wait 3");
		Assert.True(PlayerPrefs.HasKey("Tutorial"));
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType<SaveController>());
		// The new game's bag lists what is picked up (its interface is the new scene's, not the tutorial's).
		Play("walk Banana", "tap Banana", "wait 2", "click Bag");
		Assert.Contains(Object.FindObjectsOfType<InventorySlot>(), s => s.id == (int)AllItems.Banana);
	}
}

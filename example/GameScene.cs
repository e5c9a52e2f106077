/*
 * Builds the game scene in code, or with tutorial true the tutorial scene, which is that scene
 * plus the lessons' objects. Game first lays out the world: island, sea, a terraced seabed, pot,
 * fire, boat and door. It then builds the player, the camera rig and the object holding the game
 * systems. The interface canvases are wired to those systems either directly or by name through
 * Set, so the components a button binds must exist before it. For the tutorial it then adds the
 * location, trigger boxes, pickups and a TutorialCore that receives most of the interface pieces.
 * Gesture makes the hidden gesture panels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Control;
using Fishing;
using GameCook;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// The game scene (and the tutorial scene, which is the game scene with the tutorial's objects).
public static partial class Scenes
{
	static void Game(bool tutorial)
	{
		// The world. The island's top is at Ground in both scenes (creeps wander on terrain at 10 or more); the sea lies at 10,
		// and in the tutorial at 0: GameBoat holds the boat at these heights.
		float sea = tutorial ? 0 : 10;
		Transform world = Go("World").transform;
		Box("Island", world, new Vector3(0, Ground - 0.5f, 0), new Vector3(100, 1, 100)).tag = "Terrain";
		GameObject water = Box("Water", world, new Vector3(0, sea, 0), new Vector3(1000, 10, 1000), true);
		// The water box is 10 tall, so lowering its collider center by 5 puts the top face exactly
		// at sea level with the volume below it.
		water.GetComponent<BoxCollider>().center = new Vector3(0, -5, 0);
		water.AddComponent<MeshRenderer>().material = Mat();
		DB_Item waterItem = water.AddComponent<DB_Item>();
		Set(waterItem, "id", (int)AllItems.BadWater, "count", 1, "maxCount", 2);
		waterItem.DontDestroyOnPickup = waterItem.DontUsePool = true;
		water.AddComponent<GameWater>();
		// The west edge of the island (the streamed segments reach east and north of it); in the tutorial, the beach below it.
		Go("Shore", world, tutorial ? -73 : -49, Ground, 0);
		// The shore and the sea floor around the island: terraces a step lower each, down to the sea and on to where a swimmer's
		// head is above the water (boxes hold no slope; one floor never lies under the next: the game's step check takes the last, lowest, hit).
		int steps = (int)((Ground - sea) / 0.45f) + 3;
		// Worked example: in the game scene (10.5 - 10) / 0.45 truncates to 1, giving 4 steps; in
		// the tutorial 10.5 / 0.45 truncates to 23, giving 26. Each step is a square ring around
		// the 100-wide island with its top at Ground - 0.45k, so the 4th game step tops out at
		// 8.7, below the sea at 10.
		for (int k = 1; k <= steps; k++)
		{
			// For k = 1, a = 50 and b = 51, so the first ring starts at the island's edge; only
			// the last ring runs out to 500. Each box is 1 tall, so y + 0.5 is its top.
			float a = 49 + k, b = k < steps ? a + 1 : 500, y = Ground - 0.5f - 0.45f * k;
			foreach (int s in new[] { -1, 1 })
			{
				// The pieces along x span the full depth 2b, while those along z span only 2a, so
				// the four pieces of a ring meet without overlapping.
				Box("Seabed", world, new Vector3(s * (a + b) / 2, y, 0), new Vector3(b - a, 1, 2 * b));
				Box("Seabed", world, new Vector3(0, y, s * (a + b) / 2), new Vector3(2 * a, 1, b - a));
			}
		}
		GameObject pot = Box("CookingPot", world, new Vector3(-5, Ground + 0.3f, 0), new Vector3(0.6f, 0.6f, 0.6f));
		Pot(pot);
		GameObject fire = Box("Campfire", world, new Vector3(-5, Ground + 0.2f, 2.5f), new Vector3(1, 0.4f, 1));
		Fire(fire, true);
		// The boat floats at sea height on the last, wide step, two units past its inner edge of
		// 49 + steps, e.g. at x = 55 in the game scene.
		GameObject boat = Box("Boat", world, new Vector3(51 + steps, sea, 0), new Vector3(2, 0.6f, 4));
		CharacterController boatCc = boat.AddComponent<CharacterController>();
		boatCc.enabled = false;
		// The seat is a child half a unit above the boat's origin; the controller is created
		// disabled and handed over as cc.
		Set(boat.AddComponent<GameBoat>(), "cc", boatCc, "seatPosition", Go("Seat", boat.transform, 0, 0.5f).transform);
		// A trigger reaching from the ground to 2 above it; Set reaches GameDoor's private fields.
		GameObject door = Box("Door", world, new Vector3(-10, Ground + 1, -5), new Vector3(1, 2, 0.2f), true);
		Set(door.AddComponent<GameDoor>(), "closeOpenClips", new[] { new AudioClip() }, "source", door.AddComponent<AudioSource>(), "_anim", door.AddComponent<Animator>());

		// The player
		GameObject player = Go("Player", null, 0, Ground, 0);
		player.tag = "Player";
		player.AddComponent<Rigidbody>();
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		capsule.height = 1.8f;
		capsule.radius = 0.3f;
		// A 1.8-tall capsule centered at 0.9 has its bottom at the player's origin, which stands
		// at Ground.
		capsule.center = new Vector3(0, 0.9f, 0);
		AudioSource voice = player.AddComponent<AudioSource>();
		Animator anim = player.AddComponent<Animator>();
		anim.AddTransition("Fishing", "FishingIdle");
		anim.SetRootMotion("Forward", 5);
		anim.Play("Grounded");
		player.AddComponent<PlayerStats>().objectType = DamageType.Creep;
		ThirdPersonCharacter character = player.AddComponent<ThirdPersonCharacter>();
		character._audioSource = voice;
		// The prefab's step offset: low enough that the stand-up check starts inside the raised capsule.
		Set(character, "m_stepOffset", 0.1f);
		character.leftRightSound = new[] { new AudioClip(), new AudioClip() };
		ThirdPersonUserControl control = player.AddComponent<ThirdPersonUserControl>();
		UserControl userControl = player.AddComponent<UserControl>();
		PlayerAttack attack = player.AddComponent<PlayerAttack>();
		Transform model = Go("Model", player.transform).transform;
		Transform rightHand = Go("RightHand", model, 0.3f, 1.2f, 0.3f).transform, leftHand = Go("LeftHand", model, -0.3f, 1.2f, 0.3f).transform;
		Transform rod = Go("Rod", player.transform, 0.3f, 1.2f, 0.4f).transform;
		// rod is reassigned to each new segment, so the three segments nest, each 0.3 further
		// forward, and Line ends up under Segment3.
		for (int i = 1; i <= 3; i++) rod = Go("Segment" + i, rod, 0, 0, 0.3f).transform;
		Go("Line", rod).AddComponent<LineRenderer>();
		attack.helper = Go("BowHelper", player.transform).AddComponent<Inv>();
		attack.fishingHelper = Go("FishingHelper", player.transform).AddComponent<Invo>();
		attack.helper.enabled = attack.fishingHelper.enabled = false;
		attack._audioSource = voice;
		// One array serves all three sound fields.
		attack.HitTree = attack.HitRock = attack.BowShoot = new[] { new AudioClip() };
		Set(attack, "arrowBox", Go("ArrowBox", rightHand).transform);
		GameObject reach = Go("PickupTrigger", player.transform, 0, 1, 0);
		SphereCollider reachSphere = reach.AddComponent<SphereCollider>();
		reachSphere.isTrigger = true;
		// A trigger of radius 2.5 centered a unit above the feet.
		reachSphere.radius = 2.5f;
		reach.AddComponent<PickupTrigger>().spCollider = reachSphere;

		// The camera rig, the sky and the sun
		GameObject rig = Go("CameraRig", null, 0, Ground + 1.5f, 0);
		SimpleFollow follow = rig.AddComponent<SimpleFollow>();
		follow.m_transform = player.transform;
		follow.deltaPosition = new Vector3(0, 1.5f, 0);
		// Kept in the shared field so Walk can turn the view along with the player; it stays null
		// until this scene is built.
		CameraAxis = Go("CameraAxis", rig.transform).transform;
		GameObject fp = Go("FPCamera", CameraAxis);
		// The tag lets Camera.main find this camera, which Tap projects through.
		fp.tag = "MainCamera";
		Camera fpCamera = fp.AddComponent<Camera>();
		Camera tpCamera = Go("TPCamera", CameraAxis, 0, 0.5f, -3).AddComponent<Camera>();
		// The third-person camera sits 3 behind the axis and starts disabled.
		tpCamera.enabled = false;
		CameraSetup setup = rig.AddComponent<CameraSetup>();
		setup.FPCamera = fpCamera;
		setup.TPCamera = tpCamera;
		setup.cc = fp.AddComponent<ColorCorrectionCurves>();
		attack.cameraTransform = fp.transform;
		Set(control, "m_CameraAxis", CameraAxis, "FPCamera", fp.transform);
		GameObject lens = Go("Lens", fp.transform, 0, 0, 0.3f);
		AquaLens aqua = lens.AddComponent<AquaLens>();
		Set(aqua, "airLensMaterial", Mat(), "_render", lens.AddComponent<MeshRenderer>());
		aqua.sprayFrames = aqua.sprayFramesCutout = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
		// No parameterless constructor runs its field initializers; the inspector holds these values.
		aqua.wetTime = 1f; aqua.dryingTime = 1.5f; aqua.rundownSpeed = 72f;
		// The game systems
		GameObject sys = Go("GameSystems");
		sys.AddComponent<SmartPool>();
		Set(sys.AddComponent<LoadAdditiveAtStart>(), "Name", "ErrorScene");
		InventoryDB inventory = sys.AddComponent<InventoryDB>();
		// These slot prefabs are built by Prefabs during Register; building this scene before
		// Register would hand over nulls.
		inventory.prefabSlotCook = cookSlotPrefab;
		inventory.prefabSlotCraft = craftSlotPrefab;
		inventory.prefabSlotInventory = slotPrefab;
		EquipSystem equip = sys.AddComponent<EquipSystem>();
		equip.rightHand = rightHand;
		equip.leftHand = leftHand;
		Set(equip, "nearestDrop", new List<DB_Item>());
		sys.AddComponent<InteractionController>();
		sys.AddComponent<MatrixManager>();
		sys.AddComponent<TreeManager>().trees = new[] { treePrefab };
		sys.AddComponent<RainScript>();
		SettingsController settings = sys.AddComponent<SettingsController>();
		settings.waterMaterials = new[] { Mat(), Mat() };
		// taps, ads and placing are created here because buttons further down bind their methods.
		InputDoubleClick taps = sys.AddComponent<InputDoubleClick>();
		AdvertiseService ads = sys.AddComponent<AdvertiseService>();
		ShopManager shopManager = sys.AddComponent<ShopManager>();
		Set(sys.AddComponent<SerifController>(), "serif", serifPrefab);
		PlacingItemSystem placing = sys.AddComponent<PlacingItemSystem>();
		SoundSystem sound = Go("Sound").AddComponent<SoundSystem>();
		Set(sound, "audioSource", sound.GetComponent<AudioSource>());
		sound.player = player.transform;
		// Every public AudioClip field of SoundSystem gets its own clip, named after the field.
		foreach (FieldInfo f in typeof(SoundSystem).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(sound, new AudioClip { name = f.Name });
		// In the tutorial the save controller is switched off (it saves nothing there), but placing and game over
		// still reach it.
		Set(sys.AddComponent<SaveController>(), "activate", new GameObject[0]).enabled = !tutorial;
		// Only the game scene streams segments, and its segmentScale matches the 100-wide tiles
		// Segment builds; the tutorial builds the location directly at its end.
		if (!tutorial)
		{
			sys.AddComponent<LocationLoader>();
			sys.AddComponent<LocationManager>().segmentScale = SegmentScale;
		}

		// The interface
		Transform ui = Canvas("GameUI");
		InterfaceController ic = ui.gameObject.AddComponent<InterfaceController>();
		// All panels are active in the scene; PlayerStats' start leaves the game canvas alone active.
		GameObject game = Panel("GameCanvas", ui), playerPanel = Panel("PlayerCanvas", ui), cooking = Panel("CookingCanvas", ui);
		Transform g = game.transform;
		Transform stats = Ui("Stats", g).transform;
		// Bar records each image in Bars, so show prints these fills; each starts at 1.
		ic.hpImage = Bar("Health", stats);
		ic.eatImage = Bar("Food", stats);
		ic.temperatureImage = Bar("Warmth", stats);
		ic.waterImage = Bar("Water", stats);
		ic.goldCountText = Txt("Gold", g);
		ic.daysCountText = Txt("Day", g, "1");
		ic.timePointer = (RectTransform)Img("TimePointer", g).transform;
		ic.arrowText = Txt("Arrows", g);
		ic.torchSlotImage = Img("TorchSlot", g);
		ic.damageIndicator = Img("DamageIndicator", g);
		Image fade = Img("ScreenFade", g);
		fade.enabled = false;
		ic.sleepIcon = Img("SleepIcon", g, false).gameObject;
		// Cook opens the cooking panel through the interface controller; Cook, Upgrade and Heal
		// all start hidden.
		ic.cookingButton = Btn("CookingButton", g, () => ic.SetActivePanel(cooking), "Cook").gameObject;
		ic.cookingButton.SetActive(false);
		ic.upgradeButton = Btn("UpgradeButton", g, null, "Upgrade").gameObject;
		ic.upgradeButton.SetActive(false);
		ic.healButton = Btn("HealButton", g, () => ads.ShowRewardedVideo(2), "Heal").gameObject;
		ic.healButton.SetActive(false);
		// Pause has no listener; the tutorial core receives its object.
		Button pause = Btn("Pause", g, null, "Pause");
		GameObject controls = Ui("Controls", g);
		GameObject joystick = Img("Joystick", controls.transform).gameObject, touchPad = Img("TouchPad", controls.transform).gameObject;
		GameObject attackButton = Btn("Attack", controls.transform, null, "Attack").gameObject;
		Interface_AttackButton ab = attackButton.AddComponent<Interface_AttackButton>();
		attackButton.GetComponent<Button>().onClick.AddListener(ab.AttackButtonClick);
		ab.weaponDurability = Bar("Durability", attackButton.transform);
		ab.weaponSlotImage = Img("Weapon", attackButton.transform);
		GameObject battle = Btn("Battle", controls.transform, taps.SetAgresive, "Battle mode").gameObject;
		// The listener is added after the toggle is built, so the initial on state doesn't call
		// SetRun; Tgl likewise sets isOn before adding SetCrouch.
		ic.runToggle = Tgl("Run", controls.transform, null, true, "Run");
		ic.runToggle.onValueChanged.AddListener(userControl.SetRun);
		GameObject crouch = Ui("Crouch", g);
		ic.crouchToggle = Tgl("CrouchToggle", crouch.transform, userControl.SetCrouch, false, "Crouch");
		ic.controls = controls;
		ic.crouch = crouch;
		// The placing bar starts hidden and holds Accept and Cancel, bound to the placing system.
		ic.placing = Ui("Placing", g, false);
		Btn("Accept", ic.placing.transform, placing.AcceptPlaceItem, "Accept");
		Btn("Cancel", ic.placing.transform, placing.CancelPlaceItem, "Cancel");
		placing.itemIcon = Img("ItemIcon", ic.placing.transform);
		placing.itemText = Txt("ItemText", ic.placing.transform);
		GameObject fastButtons = Ui("FastButtons", g);
		// The bag button's rect is also where the move-icon effect sends its icons.
		ic.bagTransform = (RectTransform)Btn("Bag", fastButtons.transform, () => ic.SetActivePanel(playerPanel), "Bag").transform;
		GameObject fastUsage = Ui("FastUsage", g);
		var fast = new List<BaseSlot>();
		// Four fast-usage slots, Fast0 to Fast3, all marked empty.
		for (int i = 0; i < 4; i++) fast.Add(Slot<FastUsageSlot>("Fast" + i, fastUsage.transform));
		foreach (BaseSlot f in fast) f.isEmpty = true;
		// On the interface's root, which stays active, so the bar fills while the bag is open.
		Set(ui.gameObject.AddComponent<FSManager>(), "AllFastSlots", fast, "fastUsageSlots", fast.ToArray());
		// The log sits on the interface root, outside the game panel.
		Interface_Log log = Ui("Log", ui).AddComponent<Interface_Log>();
		log.prefab = logSlotPrefab;
		GameObject targetInfo = Ui("TargetInfo", g);
		Set(targetInfo.AddComponent<Interface_TargetInfo>(), "targetName", Txt("Name", targetInfo.transform), "backGroung", Img("Back", targetInfo.transform), "fillBar", Bar("Health", targetInfo.transform));
		GameObject tip = Ui("Tip", ui);
		Set(tip.AddComponent<TipsController>(), "tipText", Txt("Text", tip.transform), "background", Img("Back", tip.transform), "border", Img("Border", tip.transform));
		// The game-over panel starts hidden; Respawn requests rewarded video 5.
		ic.gameOverPanel = Ui("GameOver", g, false);
		Txt("Text", ic.gameOverPanel.transform, "Game over");
		Btn("Respawn", ic.gameOverPanel.transform, () => ads.ShowRewardedVideo(5), "Respawn");

		// Fishing
		FishingSystem fishing = sys.AddComponent<FishingSystem>();
		// Both fishing panels start hidden, and each holds a hidden gesture panel.
		GameObject pull = Ui("FishingPull", g, false), swipe = Ui("FishingSwipe", g, false);
		GameObject tapButton = Ui("TapButton", pull.transform);
		FishingTapButton tapper = tapButton.AddComponent<FishingTapButton>();
		Set(tapper, "rotateImage", Img("Rotate", tapButton.transform).transform, "tip", Txt("Tip", tapButton.transform, "Tap!").gameObject, "randVector2", new Vector4(-200, 200, -100, 100));
		Button tapB = tapButton.AddComponent<Button>();
		// A Button on the tap area lets click reach the tapper's Pull.
		tapB.onClick.AddListener(tapper.Pull);
		Set(fishing, "panelPull", pull, "panelSwipe", swipe, "panelEduPull", Gesture("EduPull", pull.transform), "panelEduSwipe", Gesture("EduSwipe", swipe.transform),
			"panelIndicator", (RectTransform)Img("Indicator", swipe.transform).transform, "corkPref", corkPrefab);

		// The player panel: tabs
		Transform pp = playerPanel.transform;
		ic.tabName = Txt("TabName", pp, "Inventory");
		Button close = Btn("Close", pp, () => ic.SetActivePanel(game), "Close");
		Tgl("Sound", pp, settings.SetSound, true, "Sound");
		// The camera's sensitivity, from the control's 1.
		Slider sensitivity = Ui("Sensitivity", pp).AddComponent<Slider>();
		// The chained assignment sets minValue and then value, both to 1, before maxValue widens
		// the range to 10; the listener comes last, so none of this calls ChangeSensetivity.
		sensitivity.value = sensitivity.minValue = 1;
		sensitivity.maxValue = 10;
		sensitivity.onValueChanged.AddListener(userControl.ChangeSensetivity);
		Txt("Label", sensitivity.transform, "Sensitivity");
		Btn("GoldVideo", pp, () => ads.ShowRewardedVideo(1), "+5 gold");
		Transform shop = Ui("Shop", pp).transform;
		var offers = new BillingItem[3];
		// Each offer gets its own Buy button, bound to that offer's Purcase; all three go to the
		// shop manager.
		for (int i = 0; i < offers.Length; i++)
		{
			Transform o = Ui("Offer" + (i + 1), shop).transform;
			BillingItem offer = offers[i] = o.gameObject.AddComponent<BillingItem>();
			Set(offer, "nameText", Txt("Name", o), "priceText", Txt("Price", o), "description", Txt("Description", o), "itemImage", Img("Image", o));
			Btn("Buy", o, offer.Purcase, "Buy");
		}
		Set(shopManager, "items", offers);
		// Only the inventory tab starts active.
		GameObject invTab = Ui("Inventory", pp), equipTab = Ui("Equipment", pp, false), craftTab = Ui("Crafting", pp, false), cookTab = Ui("Cooking", pp, false);
		ic.PlayerTabs = new[] { invTab, equipTab, craftTab, cookTab };
		Transform tabButtons = Ui("TabButtons", pp).transform;
		Button invTabButton = null;
		foreach (GameObject tab in ic.PlayerTabs)
		{
			GameObject t = tab;
			// Each tab button is named after its tab; the crafting wiring below looks it up by
			// that name.
			Button b = Btn(t.name, tabButtons, () => ic.SetActiveTab(t), t.name);
			// Like the crafting tab's button, the inventory tab's rebuilds its slots.
			if (t == invTab) (invTabButton = b).onClick.AddListener(inventory.CreatingInventorySlots);
		}
		ic.PlayerCanvas = playerPanel;
		ic.InventroyTab = invTab;
		ic.Panels = new[] { game, playerPanel, cooking };
		Set(ic, "gameCanvas", game, "screenFade", fade);

		// Inventory tab
		Transform filters = Ui("Filters", invTab.transform).transform;
		foreach (var f in new[] { ItemTypes.None, ItemTypes.Consumable, ItemTypes.Weapon, ItemTypes.Armour, ItemTypes.Constructions, ItemTypes.Craft })
		{
			// The int is copied per iteration so each filter button passes its own type; None is
			// labelled All.
			int n = (int)f;
			string label = f == ItemTypes.None ? "All" : f.ToString();
			Btn(label, filters, () => inventory.CreatingInventorySlots(n), label);
		}
		ic.containerInventory = Ui("Items", invTab.transform);
		GameObject menu = Ui("ContextMenu", invTab.transform);
		// A disabled Canvas on the menu makes Visible treat the menu and its buttons as hidden
		// until that canvas is enabled.
		menu.AddComponent<Canvas>().enabled = false;
		GameItems.ContextMenu cm = menu.AddComponent<GameItems.ContextMenu>();
		Set(cm, "eatButton", Btn("Eat", menu.transform, cm.Eat, "Eat").gameObject, "placeButton", Btn("Place", menu.transform, cm.Place, "Place").gameObject,
			"equipButton", Btn("Equip", menu.transform, cm.Equip, "Equip").gameObject, "throwButton", Btn("Throw", menu.transform, null, "Throw").gameObject);

		// Equipment tab
		Interface_Equip ie = playerPanel.AddComponent<Interface_Equip>();
		var equipSlots = new List<EquipSlot>();
		foreach (EquipReference e in System.Enum.GetValues(typeof(EquipReference)))
		{
			// One slot per EquipReference value.
			EquipSlot s = Slot<EquipSlot>(e.ToString(), equipTab.transform);
			s.equip = e;
			// Slot's own SetActive listener is removed, so a click on an equip slot only unequips
			// it.
			s.GetComponent<Button>().onClick.RemoveAllListeners();
			s.GetComponent<Button>().onClick.AddListener(() => ie.Unequip(s));
			equipSlots.Add(s);
		}
		ie.slots = equipSlots.ToArray();
		// The weapon slot is the first value GetValues returns, the lowest EquipReference.
		ie.weapon = equipSlots[0];
		Transform statsRoot = Ui("Stats", equipTab.transform).transform;
		Set(ie, "statsRoot", statsRoot.gameObject, "hpImage", Bar("Health", statsRoot), "eatImage", Bar("Food", statsRoot), "temperatureImage", Bar("Warmth", statsRoot), "waterImage", Bar("Water", statsRoot));

		// Crafting tab
		ic.containerCraft = Ui("Recipes", craftTab.transform);
		CraftManager craft = playerPanel.AddComponent<CraftManager>();
		Transform recipe = Ui("Recipe", craftTab.transform).transform;
		Set(craft, "itemName", Txt("ItemName", recipe), "itemImage", Img("ItemImage", recipe), "timeText", Txt("CraftTime", recipe), "craftRoot", Ui("Ingredients", recipe).transform);
		craft.prefab = craftSlotPrefab;
		GameObject craftButton = Btn("Craft", craftTab.transform, craft.CraftButton, "Craft").gameObject;
		Btn("SkipVideo", craftTab.transform, () => ads.ShowRewardedVideo(3), "Skip (video)");
		// Listeners run in the order they were added, so this button switches the tab first and
		// then builds the recipe slots.
		tabButtons.Find("Crafting").GetComponent<Button>().onClick.AddListener(() => craft.CreatSlots(0));

		// Cooking: the pot's panel (its recipes) and the tab that opens it
		Btn("OpenCooking", cookTab.transform, () => ic.SetActivePanel(cooking), "Cooking");
		Transform cp = cooking.transform;
		ic.containerCooking = Ui("Recipes", cp);
		CookingSystem cs = cooking.AddComponent<CookingSystem>();
		Set(cs, "DB", inventory, "firetext", Txt("CookTime", cp), "itemName", Txt("ItemName", cp), "itemImage", Img("ItemImage", cp), "temperatureText", Txt("Temperature", cp),
			"temperatureFill", Bar("TemperatureBar", cp), "craftRoot", Ui("Ingredients", cp).transform);
		cs.prefab = craftSlotPrefab;
		Btn("Cook", cp, cs.CookButton, "Cook");
		Btn("Close", cp, () => ic.SetActivePanel(game), "Close");

		// 2D effects and the rewards panel
		Transform fx = Canvas("Effects");
		GameObject effects = fx.gameObject;
		Effect2DMoveIcon move = effects.AddComponent<Effect2DMoveIcon>();
		Set(move, "iconPrefab", iconPrefab, "destination", ic.bagTransform, "canvas", fx.GetComponent<Canvas>());
		EffectPickupProgress progress = effects.AddComponent<EffectPickupProgress>();
		Image indicator = Bar("PickupProgress", fx);
		indicator.gameObject.SetActive(false);
		Set(progress, "pickupIndicator", indicator, "_canvRect", (RectTransform)fx);
		// EffectController is added by type name and given both effects.
		Set(Add(effects, "EffectController"), "effectMoveIcon", move, "effectPickupingProgress", progress);
		GameObject rewards = Ui("Rewards", fx);
		Transform rewardItems = Ui("Items", rewards.transform, false).transform;
		// Take hides the reward items and itself starts hidden.
		GameObject accept = Btn("Accept", rewards.transform, null, "Take").gameObject;
		ExclusiveAddingItems exclusive = rewards.AddComponent<ExclusiveAddingItems>();
		accept.GetComponent<Button>().onClick.AddListener(() => rewardItems.gameObject.SetActive(false));
		accept.SetActive(false);
		Set(exclusive, "actionText", Txt("Text", rewards.transform), "root", rewardItems, "prefab", slotPrefab, "acceptButton", accept, "bg", Img("Background", rewards.transform).transform);

		// After the interface, whose OnDisable still reads the sun when the scene goes.
		GameObject sky = Go("Sky");
		TOD_Sky tod = sky.AddComponent<TOD_Sky>();
		// The day starts at hour 10.
		tod.Cycle.Hour = 10;
		TOD_Time clock = sky.AddComponent<TOD_Time>();
		sky.AddComponent<SimpleFollow>();
		SunController sun = Go("Sun").AddComponent<SunController>();
		sun.timeController = clock;
		sun.sunAxis = Go("SunAxis", sun.transform).transform;
		sun.moonSprite = Go("Moon", sun.transform).transform;
		sun.sun = sun.sunAxis.gameObject.AddComponent<Light>();
		sun.moon = sun.moonSprite.gameObject.AddComponent<Light>();

		// The game scene ends here; the rest builds the tutorial.
		if (!tutorial) return;

		// The tutorial: its island's nature, triggers, paths and the lessons' core
		Location();
		Transform tw = Go("Tutorial").transform;
		TriggerScript.TriggerType[] types = { TriggerScript.TriggerType.TutorialCrouch, TriggerScript.TriggerType.TutorialBucket, TriggerScript.TriggerType.TutorialRockFall };
		Vector3[] at = { new Vector3(0, Ground + 1, -12), new Vector3(0, Ground + 1, -16), new Vector3(0, Ground + 1, -20) };
		// Three trigger boxes, 6 by 3 by 3, centered a unit above the ground at z -12, -16 and
		// -20, each given its lesson's trigger type.
		for (int i = 0; i < 3; i++) Box(types[i].ToString(), tw, at[i], new Vector3(6, 3, 3), true).AddComponent<TriggerScript>().type = types[i];
		Pickup(AllItems.Bucket, tw, 0, -17);
		Pickup(AllItems.Torch, tw, 8, 4); // by the tree: the chopping lesson ends when a torch is picked up
		for (int i = 0; i < 5; i++) Pickup(AllItems.Stick, tw, 3 + i, -6); // the five sticks a tent takes
		Box("TutorialEnd", tw, boat.transform.position + new Vector3(0, 0, 20), new Vector3(30, 4, 4), true).AddComponent<Scenario.TutorialTrigger>(); // off the island, ahead of the boat
		// The rock hangs 4 above the ground at z -22, 2.5 above its target at the same x and z.
		GameObject rock = Box("CaveRock", tw, new Vector3(0, Ground + 4, -22), new Vector3(3, 3, 1));
		Image back = Img("Back", g, false);
		GameObject gesture = Gesture("Gesture", g);
		// The pointer is registered as an asset rather than placed in the scene.
		GameObject pointer = Asset(new GameObject("Pointer"));
		Set(Go("TutorialCore", tw).AddComponent<TutorialCore>(), "holdest", pot.transform, "gestureManager", gesture.GetComponent<GestureManager>(), "gestureRoot", gesture.transform, "back", back.transform,
			"touchPad", touchPad, "joystick", joystick, "craftButton", craftButton, "craftMenuButton", tabButtons.Find("Crafting").gameObject, "CookingCanvasOpenButton", ic.cookingButton,
			"controlsButtons", controls, "attackButton", attackButton, "targetInfo", targetInfo, "statsPanel", stats.gameObject, "pauseButton", pause.gameObject, "fastButtons", fastButtons,
			"fasetUsage", fastUsage, "pointer", pointer, "InventoryCanvas", playerPanel, "GameCanvas", game, "CookingCanvas", cooking, "CraftTab", craftTab, "InventoryTab", invTab,
			"ClosePlayerTabButton", close.gameObject, "InventoryTabButton", invTabButton.gameObject, "CrouchButton", ic.crouchToggle.gameObject, "AgrButton", battle,
			"pathtoBananas", Go("PathToBananas", tw), "pathToCave", Go("PathToCave", tw), "pathToPot", Go("PathToPot", tw), "leaveTheCavePath", Go("LeaveTheCavePath", tw),
			"rock", rock.transform, "targetPosition", Go("RockTarget", tw, 0, Ground + 1.5f, -22).transform, "rockAs", rock.AddComponent<AudioSource>());
		// The four paths are created active as TutorialCore's arguments and switched off only
		// afterwards; Find looks them up by name among tw's children.
		foreach (string path in new[] { "PathToBananas", "PathToCave", "PathToPot", "LeaveTheCavePath" }) tw.Find(path).gameObject.SetActive(false);
	}

	/// <summary>
	/// Makes a hidden UI object carrying an Animator and a GestureManager, which TutorialCore reads
	/// from the tutorial's gesture object.
	/// </summary>
	static GameObject Gesture(string name, Transform parent)
	{
		GameObject go = Ui(name, parent, false);
		go.AddComponent<Animator>();
		go.AddComponent<GestureManager>();
		return go;
	}
}

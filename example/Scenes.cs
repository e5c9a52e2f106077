/*
 * Supplies in code the scenes and resources the game loads by name. Register clears the shared
 * lists and registers a builder for each named scene. It also registers every name listed in the
 * files of the content folder's AssetBundles directory: names of the form x_z become island
 * segments, other names empty scenes. It then builds the prefabs. The helpers create named
 * objects, UI elements and colliders and record panels and bars in the shared lists that show
 * prints, while Set writes fields or properties by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GameItems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Unity's part: the scenes as the editor would have saved them, built in code, and the Resources.
public static partial class Scenes
{
	/// <summary>
	/// Filled by Panel; entries of destroyed objects compare equal to null under Unity's equality
	/// and are pruned on the next Panel call.
	/// </summary>
	public static readonly List<GameObject> Panels = new List<GameObject>();
	/// <summary>
	/// Every image made by Bar; show prints the enabled ones.
	/// </summary>
	public static readonly HashSet<Image> Bars = new HashSet<Image>();
	public static Transform CameraAxis;
	/// <summary>
	/// Ground is the island's top surface; SegmentScale is a segment tile's width and the
	/// LocationManager's segment scale.
	/// </summary>
	public const float Ground = 10.5f, SegmentScale = 100f;
	public static readonly Dictionary<AllItems, GameObject> Items = new Dictionary<AllItems, GameObject>();
	/// <summary>
	/// These ids get a placeable prefab with PlaceItem; every other id gets a pickup with DB_Item.
	/// </summary>
	static readonly AllItems[] Placeables = { AllItems.Campfire, AllItems.CookingPot, AllItems.Tent, AllItems.Bed, AllItems.Carpet, AllItems.WoodenFoundation, AllItems.WoodenFloor, AllItems.WoodenWindow, AllItems.WoodenWall, AllItems.WoodenDoorway, AllItems.WoodenMonopitchRoof, AllItems.WoodenDoublepitchRoof, AllItems.WoodenDoor, AllItems.WoodenStairs, AllItems.Poles, AllItems.Stall, AllItems.Paddock, AllItems.TeleportCube };
	static GameObject treePrefab, boarPrefab, wolfPrefab, slotPrefab, logSlotPrefab, craftSlotPrefab, cookSlotPrefab, iconPrefab, corkPrefab, serifPrefab;

	// Registers every scene the code loads by name and every resource it loads.
	public static void Register()
	{
		// Clearing lets Register run again without duplicates; Prefabs clears Items itself.
		Panels.Clear();
		Bars.Clear();
		EngineHost.RegisterScene("ContentManager", ContentManager);
		EngineHost.RegisterScene("MainMenu", MainMenu);
		EngineHost.RegisterScene("loadingScene", LoadingScene);
		// Both names build the same scene, with the tutorial flag off or on.
		EngineHost.RegisterScene("GameScene", () => Game(false));
		EngineHost.RegisterScene("TutorialEvolve", () => Game(true));
		EngineHost.RegisterScene("ErrorScene", ErrorScene);
		EngineHost.RegisterScene("HighLocation", Location);
		EngineHost.RegisterScene("LowLocation", Location);
		string bundles = Path.Combine(ContentServer.Folder(), "AssetBundles");
		if (Directory.Exists(bundles))
			foreach (string scene in Directory.GetFiles(bundles).SelectMany(File.ReadAllLines).Select(l => l.Trim()).Distinct())
			{
				// e.g. "3_-2" becomes Segment(3, -2); m is declared inside the loop, so each
				// lambda keeps its own match.
				Match m = Regex.Match(scene, @"^(-?\d+)_(-?\d+)$");
				if (m.Success) EngineHost.RegisterScene(scene, () => Segment(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)));
				else if (scene.Length > 0 && scene != "GameScene" && scene != "TutorialEvolve") EngineHost.RegisterScene(scene, () => { });
			}
		// Prefabs runs last; the scene builders copy what it stores, so no scene can be built
		// before Register.
		Prefabs();
	}

	#region helpers
	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		// Parenting with worldPositionStays false and then setting localPosition makes x, y, z
		// relative to the parent, or world coordinates when there is no parent.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Ui(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		// An inactive object stays hidden from find and show until something activates it.
		go.SetActive(active);
		return go;
	}

	// A field or property, private ones too, as the inspector sets serialized fields.
	public static T Set<T>(T target, params object[] pairs)
	{
		// pairs alternate member name and value, e.g. Set(ic, "gameCanvas", game, "screenFade",
		// fade) runs twice; an odd count throws on the missing value.
		for (int i = 0; i < pairs.Length; i += 2)
		{
			string n = (string)pairs[i];
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			Type t = target.GetType();
			// GetField with NonPublic doesn't return a base class's private fields, so each type
			// up the chain is searched with DeclaredOnly; a field wins over a property, and a
			// property needs a setter, private or not.
			for (; t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(n, f);
				if (fi != null) { fi.SetValue(target, pairs[i + 1]); break; }
				PropertyInfo pi = t.GetProperty(n, f);
				if (pi != null && pi.GetSetMethod(true) != null) { pi.SetValue(target, pairs[i + 1]); break; }
			}
			// t reaches null only when no type in the chain had the member.
			if (t == null) throw new MissingMemberException(target.GetType().Name, n);
		}
		return target;
	}

	// Adds a component by type name (for the game's internal classes).
	public static Component Add(GameObject go, string typeName)
	{
		// The type is looked up in the assembly that defines PlayerStats.
		return go.AddComponent(typeof(PlayerStats).Assembly.GetType(typeName));
	}

	public static Transform Canvas(string name, Transform parent = null)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Canvas>();
		((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return go.transform;
	}

	public static GameObject Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Ui(name, parent, active);
		Panels.RemoveAll(p => p == null);
		Panels.Add(go);
		return go;
	}

	public static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Img(string name, Transform parent, bool active = true)
	{
		return Ui(name, parent, active).AddComponent<Image>();
	}

	// A filled image (bar); show prints its fill.
	public static Image Bar(string name, Transform parent)
	{
		Image i = Img(name, parent);
		// Starts full.
		i.fillAmount = 1;
		Bars.Add(i);
		return i;
	}

	public static Button Btn(string name, Transform parent, UnityAction onClick, string label = null)
	{
		GameObject go = Ui(name, parent);
		// The Image comes before the Button; the label is a direct child named Text, which Caption
		// reads and Show leaves out of its plain texts.
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		if (label != null) Txt("Text", go.transform, label);
		return b;
	}

	public static Toggle Tgl(string name, Transform parent, UnityAction<bool> onChange, bool isOn = false, string label = null)
	{
		GameObject go = Ui(name, parent);
		Toggle t = go.AddComponent<Toggle>();
		// isOn is set before the listener is added, so building the toggle doesn't call onChange.
		t.isOn = isOn;
		if (onChange != null) t.onValueChanged.AddListener(onChange);
		if (label != null) Txt("Label", go.transform, label);
		return t;
	}

	static Material Mat() { return new Material((Shader)null); }
	#endregion

	#region prefabs and Resources
	static GameObject Asset(GameObject go) { return EngineHost.Asset(go); }

	static GameObject ItemPrefab(AllItems item)
	{
		// Named by DB_Core's id name, the name Copy keeps and the resources are registered under.
		GameObject go = new GameObject(DB_Core.IdToName((int)item));
		if (Placeables.Contains(item))
		{
			BoxCollider body = go.AddComponent<BoxCollider>();
			// A 2 by 2 trigger, 1 tall and centered at 0.5, so it stands on the origin.
			body.size = new Vector3(2, 1, 2);
			body.center = new Vector3(0, 0.5f, 0);
			body.isTrigger = true;
			go.AddComponent<MeshRenderer>().material = Mat();
			PlaceItem p = Set(go.AddComponent<PlaceItem>(), "id", (int)item, "count", 1, "isCheckCollisions", true, "isCheckDif", true, "rayOffSet", new Vector3(0, 0.3f, 0), "maxHeightDif", 0.5f);
			// A placed campfire starts unlit, unlike the scene's lit one; a placed pot gets the
			// same zone as the scene's pot.
			if (item == AllItems.Campfire) Fire(go, false);
			if (item == AllItems.CookingPot) Pot(go);
			// Building parts: the foundation holds a wall's spot at its front edge, a wall stands only on such a spot.
			p.isMatrixPart = item == AllItems.WoodenFoundation || item == AllItems.WoodenWall;
			if (item == AllItems.WoodenWall) Set(p, "requierCombine", true, "combineName", new List<AllItems> { AllItems.FoundationWall });
			// Every placeable but the foundation is finished here.
			if (item != AllItems.WoodenFoundation) return go;
			// The spot is 0.2 deep at z -0.9, spanning -1 to -0.8, the foundation's front edge;
			// with its collider center moved up 1, it reaches from 1 to 3 above the foundation's
			// origin.
			GameObject spot = Box("WallSpot", go.transform, new Vector3(0, 1, -0.9f), new Vector3(2, 2, 0.2f), true);
			spot.GetComponent<BoxCollider>().center = Vector3.up;
			// The spot is itself a PlaceItem with the FoundationWall id, the id a wall's
			// combineName lists.
			Set(spot.AddComponent<PlaceItem>(), "id", (int)AllItems.FoundationWall, "pointDelta", new Vector2(0, -1), "deltaRotation", new Vector3(0, 180, 0));
			return go;
		}
		// Other items are pickups: a trigger sphere of radius 0.4 and a DB_Item with count 1 and
		// maxCount 2.
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 0.4f;
		c.isTrigger = true;
		DB_Item d = go.AddComponent<DB_Item>();
		Set(d, "id", (int)item, "count", 1, "maxCount", 2);
		d.isPickupAble = true;
		if (item == AllItems.Torch) Set(go.AddComponent<SimpleGameFire>(), "fireObject", Go("Flame", go.transform, 0, 0.5f)).SetFire(false);
		return go;
	}

	static void Prefabs()
	{
		Items.Clear();
		// Ids run from 0 up to but not including Last; each gets its prefab under Items/ and a
		// sprite of the same name under Sprites/, the name show prints for a slot's picture.
		for (int id = 0; id < (int)AllItems.Last; id++)
		{
			string name = DB_Core.IdToName(id);
			Items[(AllItems)id] = Asset(ItemPrefab((AllItems)id));
			EngineHost.RegisterResource("Items/" + name, Items[(AllItems)id]);
			EngineHost.RegisterResource("Sprites/" + name, new Sprite { name = name });
		}
		// The arrows resource is a kinematic body with back and front points 0.4 either side of
		// it.
		GameObject arrows = new GameObject("Arrows");
		arrows.AddComponent<Rigidbody>().isKinematic = true;
		ArrowScript a = arrows.AddComponent<ArrowScript>();
		a.back = Go("Back", arrows.transform, 0, -0.4f).transform;
		a.front = Go("Front", arrows.transform, 0, 0.4f).transform;
		Set(a, "trailRenderer", arrows.AddComponent<TrailRenderer>());
		EngineHost.RegisterResource("Items/Arrows", arrows);
		EngineHost.RegisterResource("GlobalFog", new GameObject("GlobalFog"));
		// One placeholder object per IconPath name.
		foreach (string icon in Enum.GetNames(typeof(IconPath)))
			EngineHost.RegisterResource("Icons/" + icon, new GameObject(icon));

		// These come after the item loop because the tree and creeps drop Items entries.
		treePrefab = Asset(Tree("Tree"));
		boarPrefab = Asset(Creep("Boar", false));
		wolfPrefab = Asset(Creep("Wolf", true));
		corkPrefab = Asset(new GameObject("Cork"));
		serifPrefab = Asset(new GameObject("Serif"));
		slotPrefab = Asset(Slot<InventorySlot>("InventorySlot").gameObject);
		logSlotPrefab = Asset(Slot<LoggingSlot>("LoggingSlot").gameObject);
		((LoggingSlot)logSlotPrefab.GetComponent<BaseSlot>()).itemName = Txt("Name", logSlotPrefab.transform);
		craftSlotPrefab = Asset(Slot<CraftSlot>("CraftSlot").gameObject);
		cookSlotPrefab = Asset(Slot<GameCook.CookingSlot>("CookingSlot").gameObject);
		GameObject icon2d = Ui("MoveIcon", null);
		// IconDynamic is added by name and given its own object's image.
		Set(Add(icon2d, "IconDynamic"), "_img", icon2d.AddComponent<Image>());
		iconPrefab = Asset(icon2d);
	}

	// A slot as the slot prefabs hold it: icon, count, background, and its button selecting it.
	public static T Slot<T>(string name, Transform parent = null) where T : BaseSlot
	{
		// The root image is the slot's background; Icon and Count are the children that show reads
		// through image and countText.
		GameObject go = Ui(name, parent);
		Image back = go.AddComponent<Image>();
		T s = go.AddComponent<T>();
		Set(s, "image", Img("Icon", go.transform), "countText", Txt("Count", go.transform), "backGround", back);
		Button b = go.AddComponent<Button>();
		// A click selects the slot; the equip slots replace this listener.
		b.onClick.AddListener(s.SetActive);
		return s;
	}
	#endregion

	#region world pieces
	public static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, bool trigger = false)
	{
		GameObject go = Go(name, parent, pos.x, pos.y, pos.z);
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return go;
	}

	static GameObject Tree(string name)
	{
		GameObject go = new GameObject(name);
		// The tree's body is kinematic and ignores gravity; its trunk is a 1.8-tall capsule
		// standing on the origin.
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		rb.useGravity = false;
		CapsuleCollider trunk = Go("Trunk", go.transform).AddComponent<CapsuleCollider>();
		trunk.height = 1.8f;
		trunk.radius = 0.4f;
		trunk.center = new Vector3(0, 0.9f, 0);
		Tree t = go.AddComponent<Tree>();
		t.objectType = DamageType.Tree;
		t.HP = t.maxHp = 20;
		// Drops a Log, and Stick copies with dropPeriod 5.
		t.dropPrefab = Items[AllItems.Log];
		t.dropPrefabHight = 1f;
		t.periodTrefabs = new[] { Items[AllItems.Stick] };
		t.dropPeriod = 5;
		return go;
	}

	static GameObject Creep(string name, bool attacks)
	{
		GameObject go = new GameObject(name);
		go.tag = "Creeps";
		Go("Model", go.transform).AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
		agent.speed = 4;
		agent.enabled = false;
		// The reaction sphere keeps its default radius; reactionDistance is set to 8 below.
		SphereCollider reaction = go.AddComponent<SphereCollider>();
		reaction.isTrigger = true;
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.size = new Vector3(0.8f, 0.8f, 1.4f);
		body.center = new Vector3(0, 0.4f, 0);
		CreepController c = go.AddComponent<CreepController>();
		c.objectType = DamageType.Creep;
		c.HP = c.maxHp = 30;
		c.attackDistance = 2;
		// Only wolves attack; boars are made with attacks false.
		c.isCanAttack = attacks;
		c.rigidCollider = body;
		c.dropPrafabs = new[] { Items[AllItems.Meat], Items[AllItems.Leather] };
		Set(c, "reactionDistance", 8f, "damageScores", 10, "attackAnimations", new AnimationClip[0], "attackSounds", new[] { new AudioClip() });
		return go;
	}

	// A copy of a prefab at a world position; it keeps the prefab's name, by which the code finds trees and items.
	static GameObject Copy(GameObject prefab, Transform parent, Vector3 at)
	{
		// Instantiate names the copy with a (Clone) suffix, so the name is reset; SetParent keeps
		// the world position.
		GameObject go = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
		go.name = prefab.name;
		go.transform.SetParent(parent);
		return go;
	}

	public static DB_Item Pickup(AllItems item, Transform parent, float x, float z)
	{
		// Pickups rest 0.3 above the ground.
		return Copy(Items[item], parent, new Vector3(x, Ground + 0.3f, z)).GetComponent<DB_Item>();
	}

	static GameFire Fire(GameObject go, bool lit)
	{
		go.tag = PlayerStats.firePlaceTag;
		SphereCollider trigger = go.AddComponent<SphereCollider>();
		trigger.radius = 4;
		trigger.isTrigger = true;
		// The trigger of radius 4 is on only when the fire is lit; a lit fire gets 600 life
		// points, an unlit one 0.
		trigger.enabled = lit;
		GameObject indicator = Go("LifeIndicator", go.transform, 0, 1.5f);
		MeshRenderer r = indicator.AddComponent<MeshRenderer>();
		r.material = Mat();
		indicator.SetActive(false);
		GameFire f = go.AddComponent<GameFire>();
		Set(f, "lifePoints", lit ? 600f : 0f, "fire", lit, "lifeMaterail", r, "lifeIndicator", indicator, "fireObject", Go("Flame", go.transform, 0, 0.3f),
			"light", go.AddComponent<Light>(), "audio", go.AddComponent<AudioSource>(), "trigger", trigger);
		return f;
	}

	static GameCook.CookingPot Pot(GameObject go)
	{
		SphereCollider zone = go.AddComponent<SphereCollider>();
		zone.radius = 3;
		zone.isTrigger = true;
		return go.AddComponent<GameCook.CookingPot>();
	}
	#endregion

	#region scenes
	static void ContentManager()
	{
		GameObject go = new GameObject("ContentManager");
		ContentManager cm = go.AddComponent<ContentManager>();
		Transform canvas = Canvas("ContentCanvas", go.transform);
		GameObject panel = Panel("ContentPanel", canvas);
		Transform slots = Ui("Contents", panel.transform).transform;
		// The indicator is a plain object, not a component, given its pieces through Set.
		var ind = new ContentDownloadIndicator();
		Set(ind, "panel", panel, "canvas", canvas.GetComponent<Canvas>(), "Title", Txt("Title", panel.transform), "Message", Txt("Message", panel.transform),
			"retry", Btn("Retry", panel.transform, () => cm.StartCoroutine("Start"), "Retry").gameObject,
			"playOffline", Btn("PlayOffline", panel.transform, () => canvas.gameObject.SetActive(false), "Play offline").gameObject,
			"play", Btn("Play", panel.transform, () => canvas.gameObject.SetActive(false), "Play").gameObject,
			"settingsButton", Btn("Settings", panel.transform, null, "Settings").gameObject,
			"panelAnimator", panel.AddComponent<Animator>(), "progresImage", Bar("Progress", panel.transform));
		cm.indicatior = ind;
		GameObject slot = Ui("ContentSlot", null);
		ContentSlot cs = slot.AddComponent<ContentSlot>();
		Set(cs, "title", Txt("Title", slot.transform), "indicator", slot.AddComponent<Image>());
		slot.AddComponent<Button>().onClick.AddListener(cs.SetActiveThis);
		Set(cm, "contentPrafab", Asset(slot), "contentSlotsRoot", slots);
	}

	static void MainMenu()
	{
		LevelLoader loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
		new GameObject("AdvertiseService").AddComponent<AdvertiseService>();
		Transform canvas = Canvas("MenuCanvas");
		Transform main = Panel("Main", canvas).transform;
		Localization loc = canvas.gameObject.AddComponent<Localization>();
		// Both buttons pass the same scene name to the loader.
		Btn("NewGame", main, () => loader.NewGame("island_gamescene_scenes"), "New game");
		Btn("Continue", main, () => loader.LoadLevel2("island_gamescene_scenes"), "Continue");
		Tgl("Low", main, loader.SetLow, false, "Low graphics");
		Tgl("Creative", main, loader.SetCreativ, false, "Creative mode");
		GameObject creativeBadge = Txt("CreativeBadge", main, "Creative mode").gameObject;
		Btn("Russian", main, () => loc.SetLocale("ru"), "ru");
		Btn("English", main, () => loc.SetLocale("en-GB"), "en-GB");
		Btn("Exit", main, loader.ExitGame, "Exit");
		Transform saves = Ui("Saves", main).transform;
		for (int i = 0; i < 3; i++)
		{
			GameObject s = Ui("Slot" + i, saves);
			LoadSlot ls = s.AddComponent<LoadSlot>();
			// Each of the three save slots gets its saveID and a date text.
			Set(ls, "saveID", i, "dataText", Txt("Date", s.transform));
			Btn("Load", s.transform, ls.Loading, "Play");
			Btn("Delete", s.transform, ls.Delete, "Delete");
		}
		GameObject rate = Panel("RateUs", canvas, false);
		// The rate panel's parent is the menu canvas, so MoreGames goes there.
		MoreGames mg = rate.transform.parent.gameObject.AddComponent<MoreGames>();
		Set(mg, "rateUsPanel", rate);
		Btn("Rate", rate.transform, () => { mg.SetInt(); mg.OpenURL("market://details?id=" + Application.bundleIdentifier); rate.SetActive(false); }, "Rate us");
		Btn("Later", rate.transform, () => rate.SetActive(false), "Later");
		GameObject check = Panel("CheckPanel", canvas, false);
		Txt("Text", check.transform, "This copy is not the original one.");
		Btn("Close", check.transform, () => check.SetActive(false), "OK");
		Set(loc, "ru", new Font(), "en", new Font());
		// Gathers every text under the canvas, inactive ones too, so it has to run after every
		// text above is made.
		loc.allTexts = canvas.GetComponentsInChildren<Text>(true);
		loc.transf = canvas;
		loc.panel = check;
		Set(canvas.gameObject.AddComponent<CreativeModeController>(), "creative", new[] { creativeBadge }, "notCreative", new[] { main.gameObject });
		// After the rate-us panel, which listens from its OnEnable for MySingleton's Awake.
		new GameObject("MySingleton").AddComponent<MySingleton>();
	}

	static void LoadingScene()
	{
		Transform canvas = Canvas("LoadingCanvas");
		Txt("Title", canvas, "Loading...");
		// The load bar is a Bar, so show prints its fill.
		new GameObject("Loader").AddComponent<StartLevelLoading>().loadBarFillImage = Bar("LoadBar", canvas);
	}

	static void ErrorScene()
	{
		ErrorDialog d = new GameObject("ErrorDialog").AddComponent<ErrorDialog>();
		Transform canvas = Canvas("ErrorCanvas", d.transform);
		// The error panel starts hidden; Close calls the dialog's SetActive(false).
		GameObject panel = Panel("ErrorPanel", canvas, false);
		Set(d, "errorText", Txt("Text", panel.transform), "panel", panel,
			"ActionButton", Btn("Action", panel.transform, null, "OK").gameObject,
			"CloseButton", Btn("Close", panel.transform, () => d.SetActive(false), "Close").gameObject);
	}

	// The island's nature around the spawn (what LocationLoader adds, high or low detail alike).
	static void Location()
	{
		Transform root = Go("Location").transform;
		Go("Light", root).AddComponent<Light>();
		Copy(treePrefab, root, new Vector3(6, Ground, 6));
		Copy(treePrefab, root, new Vector3(-8, Ground, 9));
		// The rock box is 1 tall and centered half a unit up, so it sits on the ground.
		Rock rock = Box("Rock", root, new Vector3(-6, Ground + 0.5f, 6), new Vector3(1.5f, 1, 1.5f)).AddComponent<Rock>();
		rock.objectType = DamageType.Rock;
		rock.HP = rock.maxHp = 20;
		rock.periodTrefabs = new[] { Items[AllItems.Stone] };
		rock.dropPeriod = 3;
		rock.maxHigh = 1;
		Pickup(AllItems.Banana, root, 3, 0);
		Pickup(AllItems.Stick, root, 0, 3);
		Pickup(AllItems.Stick, root, 1, 4);
		// Stones lie in heaps of one to three (the random count stops short of maxCount).
		Set(Pickup(AllItems.Stone, root, -3, 0), "maxCount", 4);
		Set(Pickup(AllItems.Stone, root, -4, 1), "maxCount", 4);
		Pickup(AllItems.Bucket, root, 0, -3);
		Pickup(AllItems.Apple, root, 2, -4);
		// A bush: twigs at every picking, apples and a banana by chance; it bears again a minute later.
		GameObject bush = Go("Bush", root, 10, Ground + 0.5f, -2);
		SphereCollider leaves = bush.AddComponent<SphereCollider>();
		leaves.radius = 0.6f;
		leaves.isTrigger = true;
		// items, counts and chances line up by index: 2 sticks at chance 1, 2 apples at 0.6, 1
		// banana at 0.3.
		DB_Items crop = Set(bush.AddComponent<DB_Items>(), "id", (int)AllItems.Apple, "items", new[] { AllItems.Stick, AllItems.Apple, AllItems.Banana }, "counts", new[] { 2, 2, 1 }, "chances", new[] { 1f, 0.6f, 0.3f });
		crop.isPickupAble = crop.DontDestroyOnPickup = true;
		CreepSpawnSpot boars = Go("BoarSpot", root, 20, Ground, 20).AddComponent<CreepSpawnSpot>(), wolves = Go("WolfSpot", root, 30, Ground, -30).AddComponent<CreepSpawnSpot>();
		// With isRandomize off, each spot gets a fixed pride: 3 boars and 2 wolves.
		boars.isRandomize = wolves.isRandomize = false;
		boars.thisPride = new CreepSpawnSpot.Pride { creepPrefab = boarPrefab, creepNum = 3 };
		wolves.thisPride = new CreepSpawnSpot.Pride { creepPrefab = wolfPrefab, creepNum = 2 };
	}

	// An island segment of a bundle: its ground tile with a tree and a stone.
	static void Segment(int x, int z)
	{
		// e.g. "2_-1" gives a 100-wide tile centered at (200, 10, -100), with its top at Ground.
		Vector3 c = new Vector3(x * SegmentScale, Ground - 0.5f, z * SegmentScale);
		GameObject tile = Box("Segment " + x + "_" + z, null, c, new Vector3(SegmentScale, 1, SegmentScale));
		tile.tag = "Terrain";
		// The tree stands at the tile's top, 10 in from its center along x and z; the stone is a
		// child of the tile at (c.x - 10, c.z + 10).
		Copy(treePrefab, null, c + new Vector3(10, 0.5f, 10));
		Pickup(AllItems.Stone, tile.transform, c.x - 10, c.z + 10);
	}
	#endregion
}

/*
 * Builds small scenes by hand and checks editor tools and small components that also act in play
 * mode. Set writes private fields by name, as the inspector does, and SetEnum does the same for
 * enum fields by member name. Scene registers a builder and loads it, so Awake runs only after the
 * wiring, as in a saved scene. Most effects show only after an EngineHost.Frame or Run. Dispose
 * clears streamingAssetsPath, which some tests point at the data folder, before the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;
using static Scenes;

// Job 31: editor helpers and small components that also run in play mode, wired as the inspector would wire them.
public class EditorHelperTests : GameTest
{
	/// <summary>
	/// Static is included so that one set of flags reaches private fields of either kind.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// A scene as the editor saved it: Awake runs after the wiring.
	static void Scene(Action build) { EngineHost.RegisterScene("Test", build); Load("Test", 0.1f); }

	// A private enum field set by its value's name, as the inspector's drop-down does.
	static T SetEnum<T>(T target, string field, string value)
	{
		// GetField returns null for an unknown name and SetValue then throws, so a renamed field
		// makes the test fail at once.
		FieldInfo f = target.GetType().GetField(field, Private);
		// Enum.Parse turns the member name into a value of the field's own enum type, and it
		// throws on a name that enum lacks.
		f.SetValue(target, Enum.Parse(f.FieldType, value));
		// Returning the target lets Set and SetEnum be chained on one object.
		return target;
	}

	public override void Dispose() { Application.streamingAssetsPath = null; base.Dispose(); }

	[Fact]
	public void InspectorSwitchesRunTheirToolOnce()
	{
		GameObject tools = Go("Tools");
		Renderer rock = Go("Rock", tools.transform).AddComponent<MeshRenderer>();
		// Each tool is switched on through its boolean field, and a single Frame lets all of them
		// run.
		var shadows = Set(tools.AddComponent<DisableShadows>(), "disableShadows", true);
		var atlas = new Sprite { name = "Leaf" };
		// The atlas sprite shares the icon sprite's name, so the swap is matched by name.
		EngineHost.RegisterResource("12312312312/Leaf", atlas);
		Image icon = Img("Icon", tools.transform);
		icon.sprite = new Sprite { name = "Leaf" };
		Set(tools.AddComponent<ChangeToAtals>(), "GetImages", true, "SetNew", true);
		// The terrain sits one unit below the palms at (3, 3). Both palms share a name and
		// position, and each must end up under the terrain.
		Collider terrain = Go("Terrain", null, 3, -1, 3).AddComponent<MeshCollider>();
		Transform group = Go("Group", tools.transform).transform;
		Transform palm = Go("Palm", group, 3, 0, 3).transform, palm2 = Go("Palm", group, 3, 0, 3).transform;
		Set(tools.AddComponent<TreesToTerrain>(), "setParent", true);
		var optimize = Set(tools.AddComponent<Optimize>(), "O", true);
		// The export writes DBStuctXML.xml under streamingAssetsPath, which points at the test's
		// data folder, so the file is read back from dataPath.
		Application.streamingAssetsPath = Application.persistentDataPath;
		Set(Go("Singleton").AddComponent<MySingleton>(), "exportl", true);
		EngineHost.Frame();
		Assert.Equal((ShadowCastingMode.Off, false, ReflectionProbeUsage.Off), (rock.shadowCastingMode, rock.receiveShadows, rock.reflectionProbeUsage));
		Assert.Same(atlas, icon.sprite);
		Assert.Same(terrain.transform, palm.parent);
		Assert.Same(terrain.transform, palm2.parent);
		// The switch reads false after the frame, so running the tool turns its own switch off.
		Assert.False((bool)typeof(Optimize).GetField("O", Private).GetValue(optimize));
		Assert.Equal("table", Assert.Single(Base.XmlSerial.ReadXml<List<MySingleton.DatabaseStuct>>(dataPath + "/DBStuctXML.xml")).tableName);
		// With both flags set, the frame leaves shadows, receiving and probes on, so enabling
		// wins.
		shadows.disableShadows = shadows.enableShadows = true;
		EngineHost.Frame();
		Assert.Equal((ShadowCastingMode.On, true, ReflectionProbeUsage.Simple), (rock.shadowCastingMode, rock.receiveShadows, rock.reflectionProbeUsage));
	}

	[Fact]
	public void KeyReadsDigitsByPlaceAndTextAsIs()
	{
		// Set stores the raw text, SetEnum picks how it is read, and GetValue does the reading.
		Func<string, string, object> value = (type, text) => SetEnum(Set(new Key(), "value", text), "keyType", type).GetValue();
		// FLOAT reads by place value: the non-digit in 1x3 keeps its place as a zero, giving 1, 0,
		// 3 as 103.
		Assert.Equal(103f, value("FLOAT", "1x3"));
		Assert.Equal("1x3", value("STRING", "1x3"));
		// BOOL reads "1" as true and "0" as false.
		Assert.Equal(true, value("BOOL", "1"));
		Assert.Equal(false, value("BOOL", "0"));
	}

	[Fact]
	public void RotationHelpersAimAndRandomize()
	{
		Transform target = Go("Target", null, 0, 0, 5).transform;
		// Aiming at +z with a 90° yaw offset makes the default and Quater modes face -z, while
		// EulerAngle faces +x, so the modes combine aim and offset differently.
		var q = Set(Go("Aim").AddComponent<QuaternionTest>(), "target", target, "offset", new Vector3(0, 90, 0));
		EngineHost.Frame();
		Assert.True(Vector3.Distance(-Vector3.forward, q.transform.forward) < 1e-3f);
		SetEnum(q, "mode", "EulerAngle");
		EngineHost.Frame();
		Assert.True(Vector3.Distance(Vector3.right, q.transform.forward) < 1e-3f);
		SetEnum(q, "mode", "Quater");
		EngineHost.Frame();
		Assert.True(Vector3.Distance(-Vector3.forward, q.transform.forward) < 1e-3f);
		GameObject stone = Go("Stone");
		// The stone is inactive while its fields are set, so the rotation is drawn on activation
		// from the wired values.
		stone.SetActive(false);
		Set(stone.AddComponent<RandomizeRotation>(), "maxAngles", new Vector3(0, 90, 0), "multiAngle", new Vector3(0, 45, 0));
		stone.SetActive(true);
		Vector3 e = stone.transform.eulerAngles;
		// A maxAngles of 90 and a multiAngle of 45 on y keep yaw between 45 and 135, and x and z
		// stay at zero.
		Assert.InRange(e.y, 45f, 135f);
		Assert.True(Mathf.Abs(e.x) + Mathf.Abs(e.z) < 1e-3f);
	}

	[Fact]
	public void BillboardBuildsAQuadAndTheManagerGathersBillboards()
	{
		var b = Set(Go("Palm").AddComponent<Billboard>(), "width", 2f, "height", 3f);
		// Nothing calls it in play mode; the editor does, by name.
		typeof(Billboard).GetMethod("CreateBillBoardInChindren", Private).Invoke(b, null);
		// The quad child takes the object's name. Vertex 3 at (width, height, 0) is (2, 3, 0), and
		// six indices make two triangles.
		Mesh quad = b.transform.Find("Palm").GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(2, 3, 0), quad.vertices[3]);
		Assert.Equal(6, quad.triangles.Length);
		Assert.NotNull(b.transform.Find("Palm").GetComponent<MeshRenderer>());
		GameObject sprite = Go("Sprite");
		var manager = Set(Go("Tree").AddComponent<BillBoardManager>(), "billboard", sprite);
		manager.gameObject.isStatic = true;
		manager.SetBillBoardParent();
		manager.SetUnstatic();
		// SetBillBoardParent puts the sprite under an object named Billboard, and SetUnstatic
		// clears isStatic.
		Assert.Equal("Billboard", sprite.transform.parent.name);
		Assert.False(manager.gameObject.isStatic);
	}

	[Fact]
	public void FpsTestTogglesSwitchScenePartsOffAndOn()
	{
		// These are filled in inside the builder, which runs during the load, and read afterwards.
		GameObject sky = null, water = null, hud = null, admin = null, location = null;
		Renderer ground = null;
		TOD_Sky sun = null;
		FPSTEST fps = null;
		Scene(() =>
		{
			sky = Go("Sky"); water = Go("Water"); hud = Go("Hud"); admin = Go("Admin"); location = Go("Location");
			ground = Go("Ground").AddComponent<MeshRenderer>();
			sun = Go("Sun").AddComponent<TOD_Sky>();
			fps = Set(Go("Fps").AddComponent<FPSTEST>(), "skyDome", sky, "sunControlelr", sun, "water", water, "canvases", new[] { hud }, "terrains", new[] { ground }, "Admincanvas", admin);
			Go("Day").AddComponent<SunController>();
		});
		// The admin canvas is off after load, so a single SwapActive turns it on.
		Assert.False(admin.activeSelf);
		fps.SwapSkyEnable(); fps.SwapWaterEnable(); fps.SwapCanvases(); fps.SwapTerrains(); fps.SwapLocation(); fps.SwapActive(admin);
		// Each Swap flips its part once: the sky swap turns off both the dome object and the sky
		// component, and the terrain swap disables the renderers.
		Assert.Equal(new[] { false, false, false, false, false, false, true }, new[] { sky.activeSelf, sun.enabled, water.activeSelf, hud.activeSelf, ground.enabled, location.activeSelf, admin.activeSelf });
		EngineHost.Frame(); // the day clock runs on with the sky switched off
		NoException();
		// A second swap turns the same parts back on.
		fps.SwapSkyEnable(); fps.SwapLocation();
		Assert.True(sky.activeSelf && sun.enabled && location.activeSelf);
		Slider slider = Go("Slider").AddComponent<Slider>();
		slider.maxValue = 24;
		slider.value = 6;
		// The slider value is taken as the hour, so 6 on a 0 to 24 slider gives Hour 6.
		fps.SetTimeOfDay(slider);
		Assert.Equal(6f, sun.Cycle.Hour);
	}

	[Fact]
	public void LensDriesAfterSurfacing()
	{
		Renderer lens = null; // wired as GameScene wires the camera lens
		Scene(() =>
		{
			GameObject go = Go("Lens");
			lens = go.AddComponent<MeshRenderer>();
			AquaLens aqua = Set(go.AddComponent<AquaLens>(), "airLensMaterial", new Material((Shader)null), "_render", lens);
			// There are three frames each for spray and cutout, with a wet time of 1 s and a
			// drying time of 1.5 s.
			aqua.sprayFrames = aqua.sprayFramesCutout = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
			aqua.wetTime = 1f;
			aqua.dryingTime = 1.5f;
		});
		lens.enabled = false;
		GameEvents.EventManager.Instance.DryLense();
		// At 2 s the lens is past its wet time of 1 s but inside wet plus drying, 2.5 s, so it
		// still shows. At 3 s it is past 2.5 s and hidden.
		EngineHost.Run(2f);
		Assert.True(lens.enabled);
		EngineHost.Run(1f);
		Assert.False(lens.enabled);
		// Switched off and on while drying, it still dries.
		GameEvents.EventManager.Instance.DryLense();
		EngineHost.Run(0.5f);
		lens.gameObject.SetActive(false);
		lens.gameObject.SetActive(true);
		// Three seconds after the toggle is more than 2.5 s from either start, so the lens must be
		// off whichever way drying resumed.
		EngineHost.Run(3f);
		Assert.False(lens.enabled);
	}

	[Fact]
	public void CubeRisesWhileThePlayerIsInsideAndSinksAfter()
	{
		Transform platform = Go("Platform").transform;
		// The cube sits one unit up on the platform, so the platform's own height measures how far
		// it rises or sinks.
		GameObject cube = Go("Cube", platform, 0, 1);
		cube.AddComponent<BoxCollider>().isTrigger = true;
		Go("Side", cube.transform).AddComponent<Animator>();
		LineRenderer line = cube.AddComponent<LineRenderer>();
		Set(cube.AddComponent<CubeMoover>(), "line", line, "mianAnim", cube.AddComponent<Animator>());
		EngineHost.Frame();
		GameObject player = Go("Player");
		player.tag = "Player";
		// An 8-unit-tall box at the origin overlaps the cube's trigger, which counts as the player
		// being inside.
		player.AddComponent<BoxCollider>().size = new Vector3(1, 8, 1);
		EngineHost.Run(3f);
		// After three seconds inside, the platform has risen to about 2 and the line shows.
		Assert.InRange(platform.position.y, 2f, 2.05f);
		Assert.True(line.enabled);
		// Moving 50 units away leaves the trigger, and three seconds bring the platform back to
		// about 0 with the line hidden.
		player.transform.position = Vector3.right * 50;
		EngineHost.Run(3f);
		Assert.InRange(platform.position.y, -0.05f, 0f);
		Assert.False(line.enabled);
	}

	[Fact]
	public void SmallComponentsDoTheirOneThing()
	{
		// CreativeModeController: the menu starts out of creative mode.
		Load("MainMenu", 0.1f);
		string menu = Play("show");
		Assert.DoesNotContain("CreativeBadge", menu);
		Assert.Contains("Main/NewGame", menu);
		var lamp = Go("Lamp").AddComponent<Light>();
		lamp.enabled = false;
		// The delay is 1 s, so the light is still off at 0.5 s and on at 1.1 s.
		Set(lamp.gameObject.AddComponent<DelayActivate>(), "delay", 1f, "beh", lamp);
		EngineHost.Run(0.5f);
		Assert.False(lamp.enabled);
		EngineHost.Run(0.6f);
		Assert.True(lamp.enabled);
		var door = Go("Door").AddComponent<Animator>();
		door.AddTransition("Open", "Opened");
		// SetValue sets the animator parameter named by fieldName, and the Open transition moves
		// to Opened.
		Set(door.gameObject.AddComponent<AnimatorControllerScript>(), "anim", door, "fieldName", "Open").SetValue(true);
		Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Opened"));
		Sprite on = new Sprite(), off = new Sprite();
		Image look = Img("Look", null);
		GameObject sound = Ui("Sound", null);
		sound.AddComponent<Toggle>();
		Set(sound.AddComponent<ToggleSpriteSwap>(), "tergetGraphic", look, "on", on, "off", off);
		var view = sound.AddComponent<ToggleSettingsView>();
		// Setting IsOn drives the Toggle, and the toggle change drives the sprite swap.
		view.IsOn = true;
		Assert.True(sound.GetComponent<Toggle>().isOn);
		Assert.Same(on, look.sprite);
		view.IsOn = false;
		Assert.Same(off, look.sprite);
		var model = Go("Model").AddComponent<ModelController>();
		model.leftHand = Go("Left", model.transform).transform;
		model.rightHand = Go("Right", model.transform).transform;
		GameObject sword = Go("Sword", model.rightHand), shield = Go("Shield", model.leftHand);
		// Unity defers Destroy to the end of the frame, so the held objects still compare non-null
		// until the Frame runs.
		model.UnequipAll();
		Assert.False(sword == null);
		EngineHost.Frame();
		Assert.True(sword == null && shield == null);
	}
}

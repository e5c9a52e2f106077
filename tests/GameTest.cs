using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh as a player does: a new stand-in, the game's statics as a new process has
// them, its own data folder, the scenes registered and the content folder served (once); the game's log is kept.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	static GameTest()
	{
		ContentServer.Start(ContentServer.Folder());
	}

	protected GameTest()
	{
		Console.SetOut(log);
		Start();
	}

	void Start()
	{
		EngineHost.Reset();
		Application.persistentDataPath = dataPath;
		ContentManager.isStarted = false;
		ContentManager.conected = true;
		MySingleton.isNewGame = MySingleton.isCreative = LocationLoader.forceLow = false;
		MySingleton.saveID = 0;
		// A new process holds no references to the last run's destroyed objects (the code's ?? would keep them).
		foreach (var t in typeof(PlayerStats).Assembly.GetTypes())
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!t.ContainsGenericParameters && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly && (UnityEngine.Object)f.GetValue(null) == null)
					f.SetValue(null, null);
		CnControls.CnInputManager.Reset();
		// Nor an ad that a test loaded, nor a product that a test paid for.
		typeof(AppodealAds.Unity.Api.Appodeal).GetField("loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		((System.Collections.Generic.HashSet<string>)typeof(UM_InAppPurchaseManager).GetField("paid", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		Scenes.Register();
	}

	// Loads a scene by name and runs its first seconds.
	protected static void Load(string scene, float seconds = 2f)
	{
		SceneManager.LoadScene(scene);
		EngineHost.Run(seconds);
	}

	// The first scene, which adds the menu; offline, nothing answers at the content server's address.
	protected static void Launch(bool offline = false)
	{
		string url = Environment.GetEnvironmentVariable(ContentServer.UrlVariable);
		if (offline) Environment.SetEnvironmentVariable(ContentServer.UrlVariable, "http://127.0.0.1:9");
		try { Load("ContentManager"); }
		finally { Environment.SetEnvironmentVariable(ContentServer.UrlVariable, url); }
	}

	// The program closed and started again on the same data folder.
	protected void Restart(bool offline = false)
	{
		Start();
		Launch(offline);
	}

	// A new game from the menu, past the tutorial unless it is asked for.
	protected static void NewGame(bool tutorial = false)
	{
		if (!tutorial) PlayerPrefs.SetInt("Tutorial", 1);
		Launch();
		Play("click Play", "click NewGame", "wait 2");
	}

	// Runs typed commands as a person would and returns what the last one printed.
	protected static string Play(params string[] lines)
	{
		string output = "";
		foreach (var line in lines)
		{
			output = Commands.Run(line);
			Assert.DoesNotContain("Exception", output ?? "");
		}
		return output;
	}

	protected static bool Shown(string path) { return Commands.Find(path) != null; }

	// The error dialog's text, or null while it is closed.
	protected static string ErrorText() { return Shown("ErrorPanel") ? Commands.Find("ErrorPanel/Text").GetComponent<UnityEngine.UI.Text>().text : null; }

	protected void NoException() { Assert.DoesNotContain("Exception", log.ToString()); }

	public virtual void Dispose()
	{
		Console.SetOut(console);
		Application.streamingAssetsPath = null;
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}

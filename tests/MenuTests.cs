/*
 * Starts the program through GameTest's Launch, Restart and NewGame, reading the menu screen, the
 * log and the data folder. State saved in one launch is seen by the next, so rating prompts,
 * language and inventory are checked over several launches on one data folder. Offline launches
 * point the content address at a port nothing answers on. The tests rely on the content server's
 * two islands and the shipped config.
 */
using System;
using System.IO;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void FirstLaunchStartsTheSessionAndTheSecondAsksForARating()
	{
		// With streamingAssetsPath on the data folder, the config the launch keeps is read back
		// from dataPath.
		Application.streamingAssetsPath = Application.persistentDataPath;
		Launch();
		Assert.Contains("\"version\":1", File.ReadAllText(Path.Combine(dataPath, "config")));
		Assert.True(PlayerPrefs.HasKey(MySingleton.FIRST_LAUNCH_KEY));
		Assert.Contains("[Analytics] session started", log.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("version"));
		string screen = Play("show");
		Assert.Contains("ContentSlot(Clone) [button] \"island\"", screen);
		Assert.Contains("ContentSlot(Clone)#1 [button] \"north_island\"", screen);
		Assert.Contains("Title: \"Version Valid\"", screen);
		Assert.True(Shown("MenuCanvas/CheckPanel"));
		Assert.False(Shown("MenuCanvas/RateUs"));

		Restart();
		// The second launch shows the rating prompt, and Rate opens the store page for the bundle
		// id and closes the prompt.
		Assert.True(Shown("MenuCanvas/RateUs"));
		Play("click RateUs/Rate");
		Assert.Equal("market://details?id=" + Application.bundleIdentifier, EngineHost.OpenedURL);
		Assert.False(Shown("MenuCanvas/RateUs"));

		Restart();
		// The third launch does not ask again.
		Assert.False(Shown("MenuCanvas/RateUs"));
		Assert.True(Shown("MenuCanvas/CheckPanel"));
		UnityEngine.Object.FindObjectOfType<MoreGames>().ExitButton();
		Assert.True(EngineHost.QuitRequested);
		NoException();
	}

	[Fact]
	public void ADeviceWithLittleMemoryPlaysTheLowLocation()
	{
		// With 512 MB of memory, the low location is forced and that choice is reported as an
		// analytics event.
		SystemInfo.systemMemorySize = 512;
		NewGame();
		Assert.True(LocationLoader.forceLow);
		Assert.Contains("[Analytics] event SettinsCore / forceLow = true", log.ToString());
		Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("LowLocation").isLoaded);
		Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("HighLocation").isLoaded);
		NoException();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OfflineTheLocalConfigIsUsedAndTheMenuStillLoads(bool localConfig)
	{
		// The shipped config path is taken before streamingAssetsPath moves. With localConfig, it
		// is copied into the data folder for the offline launch to find.
		string config = Path.Combine(Application.streamingAssetsPath, "config");
		Application.streamingAssetsPath = Application.persistentDataPath;
		if (localConfig) File.Copy(config, Path.Combine(dataPath, "config"));
		Launch(true);
		string screen = Play("show");
		Assert.Contains("Title: \"Offline mode\"", screen);
		Assert.DoesNotContain("ContentSlot", screen);
		// The manifest is set up only when a local config exists.
		Assert.Equal(localConfig, log.ToString().Contains("InitializeManifest manifest"));
		Assert.True(Shown("MenuCanvas/Main/NewGame"));
		NoException();
	}

	// Offline, a new game plays from the bundles an online run left in the cache, unless a new version cleaned it out.
	[Theory]
	[InlineData(1, "GameScene")]
	[InlineData(0, "loadingScene")]
	public void OfflineANewGamePlaysFromTheBundleCache(int versionPlayed, string scene)
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		Launch();
		// The online launch has filled the bundle cache. Setting version to 0 makes the offline
		// relaunch treat the cache as stale, so the new game stops at loadingScene.
		PlayerPrefs.SetInt("version", versionPlayed);
		Restart(true);
		Play("click PlayOffline", "click NewGame", "wait 2");
		Assert.Equal(scene, Application.loadedLevelName);
		NoException();
	}

	[Fact]
	public void NewGameMakesTheSaveInventoryFromTheBaseOne()
	{
		PlayerPrefs.SetFloat("Tutorial", 1);
		Launch();
		Play("click NewGame");
		// NewGame goes through loadingScene, which loads the island bundle's GameScene, as the log
		// shows.
		Assert.Equal("loadingScene", Application.loadedLevelName);
		Play("wait 2");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Contains("LoadSceneAnync island_gamescene_scenes GameScene", log.ToString());
		Assert.True(File.Exists(Path.Combine(dataPath, "ForestSurvivior_Inventory.db0")));
		Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.Banana).count);
		Assert.Equal(PlayerStats.maxHealth, PlayerStats.instance.health_Level);
		InventoryDB.inventoryDB.AddItem((int)AllItems.Stick, 3);

		// A new game over an old one starts from the base inventory again.
		Restart();
		Play("click NewGame", "wait 2");
		// Sticks added in the old game are gone, and the bananas are back at the base count of 2.
		Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.Stick).count);
		Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.Banana).count);
		NoException();
	}

	[Fact]
	public void NewGameWithoutTheTutorialKeyLoadsTheTutorial()
	{
		Launch();
		Play("click NewGame", "wait 2");
		// Without the Tutorial key, NewGame goes to the tutorial scene and isNewGame ends up
		// false.
		Assert.Equal("TutorialEvolve", Application.loadedLevelName);
		Assert.False(MySingleton.isNewGame);
		NoException();
	}

	[Fact]
	public void LanguageSwapsMenuTextsAndFontsAndIsKeptForTheNextLaunch()
	{
		Launch();
		Text label = Commands.Find("NewGame/Text").GetComponent<Text>();
		Font en = label.font;
		Play("click Russian");
		Assert.Equal("Новая игра", label.text);
		Assert.Contains("Exit [button] \"Выход\"", Play("show"));
		Font ru = label.font;
		Assert.NotSame(en, ru);
		Assert.Equal("Верёвка", Localization.GetItemName("Rope"));
		// An unknown name comes back unchanged.
		Assert.Equal("No such item", Localization.GetItemName("No such item"));

		// The Russian choice survives the restart, and English switches item and tab names back.
		Restart();
		label = Commands.Find("NewGame/Text").GetComponent<Text>();
		Assert.Equal("Новая игра", label.text);
		Play("click English");
		Assert.Equal("New game", label.text);
		Assert.Equal("Rope", Localization.GetItemName("Rope"));
		Assert.Equal("Inventory", Localization.GetTabName("Inventory"));
		NoException();
	}
}

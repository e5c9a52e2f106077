/*
 * Checks which scenes the location streaming keeps loaded around the player. A new game loads the
 * high-detail location, the island and segments 0_0 to 1_1. Walking north to z 160 raises a dialog
 * about the new island: accepting loads segment 0_3 and unloads the southern segments, while
 * declining places a fog object over the island that goes away once the player is far again. The
 * other tests cover a map download failure and the low-graphics location.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Location streaming: LocationManager loads the map segments near the player from bundles (job 26), LocationLoader.
public class StreamingTests : GameTest
{
	/// <summary>
	/// Looks the scene up by name and asks whether it is loaded.
	/// </summary>
	static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

	// Walks north until the new island (segment 0_3 of north_island) comes into view; the game asks first.
	static void WalkNorth()
	{
		PlayerStats.instance.transform.position = new Vector3(0, Scenes.Ground, 160);
		EngineHost.Run(1);
		Assert.Equal("Congratulations! You have found new island. Do you want to load it?", ErrorText());
	}

	[Fact]
	public void NearSegmentsLoadAndANewIslandLoadsWhenAccepted()
	{
		NewGame();
		Assert.True(Loaded("HighLocation"));
		Assert.False(Loaded("LowLocation"));
		foreach (string s in new[] { "island", "0_0", "0_1", "1_0", "1_1" }) Assert.True(Loaded(s), s);
		Assert.False(Loaded("0_3"));

		WalkNorth();
		Play("click ErrorPanel/Action", "wait 2");
		Assert.True(Loaded("0_3"));
		Assert.NotNull(GameObject.Find("Segment 0_3"));
		// After the move north, segments 0_0 and 1_0 are unloaded while 0_1 and 1_1 stay.
		Assert.False(Loaded("0_0"));
		Assert.False(Loaded("1_0"));
		Assert.True(Loaded("0_1") && Loaded("1_1"));
		Assert.Null(GameObject.Find("GlobalFog(Clone)"));
	}

	[Fact]
	public void DeclinedIslandIsFoggedAndTheFogGoesWhenFarAgain()
	{
		NewGame();
		WalkNorth();
		Play("click ErrorPanel/Close", "wait 2");
		Assert.False(Loaded("0_3"));
		GameObject fog = GameObject.Find("GlobalFog(Clone)");
		// Declining spawns a fog clone at (0,0,300) and closes the dialog.
		Assert.Equal(new Vector3(0, 0, 300), fog.transform.position);
		Assert.Null(Commands.Find("ErrorPanel"));

		PlayerStats.instance.transform.position = new Vector3(0, Scenes.Ground, 0);
		EngineHost.Run(2);
		// This uses Unity's overloaded == because the fog object is destroyed, not nulled, so its
		// reference itself is still set.
		Assert.True(fog == null);
		// Back at the origin, the southern segments load again and the dialog does not come back.
		Assert.True(Loaded("0_0") && Loaded("1_0"));
		Assert.Null(Commands.Find("ErrorPanel"));
	}

	// A content server that answers all but the global map: the map saved by an earlier launch stays, and the world streams.
	[Fact]
	public void AMapThatFailsToDownloadKeepsTheSavedOne()
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		Launch();
		// The content server's URL variable is kept here so the finally block can restore it for
		// later tests.
		string map = File.ReadAllText(Path.Combine(dataPath, "globalMap.xml")), folder = Path.Combine(dataPath, "content"), url = Environment.GetEnvironmentVariable(ContentServer.UrlVariable);
		Directory.CreateDirectory(Path.Combine(folder, "AssetBundles"));
		// Every bundle except globalMap.xml is copied into a new content folder, so only the map
		// request fails.
		foreach (string f in Directory.GetFiles(Path.Combine(ContentServer.Folder(), "AssetBundles")))
			if (Path.GetFileName(f) != "globalMap.xml") File.Copy(f, Path.Combine(folder, "AssetBundles", Path.GetFileName(f)));
		// The server is started on the copied folder before the restart, so the next launch
		// downloads from it.
		ContentServer.Start(folder);
		try
		{
			Restart();
			Assert.Equal(map, File.ReadAllText(Path.Combine(dataPath, "globalMap.xml")));
			Play("click NewGame", "wait 2");
			Assert.True(Loaded("0_0"));
		}
		finally
		{
			// Stopping the server and restoring the variable comes after any failure too, so later
			// tests see the usual content.
			ContentServer.Stop();
			Environment.SetEnvironmentVariable(ContentServer.UrlVariable, url);
		}
	}

	[Fact]
	public void LowGraphicsLoadsTheLowLocationWithAShortView()
	{
		PlayerPrefs.SetInt("Tutorial", 1);
		Launch();
		Play("click Low", "click NewGame", "wait 3");
		Assert.True(Loaded("LowLocation"));
		Assert.False(Loaded("HighLocation"));
		// Low graphics shortens the first-person camera's view to a far clip of 100.
		Assert.Equal(100, SettingsController.Instance.FPCamera.farClipPlane);
	}
}

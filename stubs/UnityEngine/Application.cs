// Part of the stand-in for Unity: Application, SystemInfo, QualitySettings and Screen.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		internal static bool quitRequested;
		static string persistent, streaming;
		internal static string RepoAssets(string sub)
		{
			for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets", sub);
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", sub);
		}
		public static string persistentDataPath
		{
			get => Directory.CreateDirectory(persistent ??= Path.Combine(Path.GetTempPath(), "unity-standin-data")).FullName;
			set => persistent = value;
		}
		public static string streamingAssetsPath { get => streaming ??= RepoAssets("StreamingAssets"); set => streaming = value; }
		/// <summary>
		/// The value is always the same fixed identifier here, while Unity gives the player's own
		/// bundle identifier.
		/// </summary>
		public static string bundleIdentifier => "com.example.host";
		public static void OpenURL(string url) { EngineHost.OpenedURL = url; Debug.Log("OpenURL " + url); }
		public static void Quit() => Engine.Quit();
		public static string loadedLevelName => new Scene(Engine.active).name;
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
		public static void LoadLevelAdditive(string name) => SceneManager.LoadScene(name, LoadSceneMode.Additive);
		public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
	}

	public static class SystemInfo
	{
		// The machine's megabytes unless the host sets a device's; EngineHost.Reset clears that.
		internal static int? memory;
		public static int systemMemorySize { get => memory ?? (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); set => memory = value; }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Does nothing here, while Unity switches the quality level.
		/// </summary>
		public static void SetQualityLevel(int index) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, while Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}
}

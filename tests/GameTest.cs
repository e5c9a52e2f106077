using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the stand-in afresh, with its own data folder, as the example does; the content folder is served once.
public abstract class GameTest : IDisposable
{
	static readonly string repo = FindRepo();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	static GameTest()
	{
		Directory.SetCurrentDirectory(repo);
		ContentServer.Start(ContentServer.Folder());
	}

	protected GameTest()
	{
		EngineHost.Reset();
		Application.persistentDataPath = dataPath;
		File.Delete(Path.Combine(repo, "Assets", "StreamingAssets", "matrix.xml"));
		Scenes.Register();
	}

	static string FindRepo([CallerFilePath] string source = "") => Path.GetDirectoryName(Path.GetDirectoryName(source));

	// Loads a scene by name and runs its first seconds.
	protected static void Load(string scene, float seconds = 2f)
	{
		SceneManager.LoadScene(scene);
		EngineHost.Run(seconds);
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

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}

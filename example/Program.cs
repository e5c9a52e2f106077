using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does Unity's part: registers the scenes, loads the first one, runs frames on typed commands.
public static class Program
{
	public static void Main()
	{
		// An address set beforehand is used as it is (one nothing answers at plays offline).
		if (Environment.GetEnvironmentVariable(ContentServer.UrlVariable) == null) ContentServer.Start(ContentServer.Folder());
		Scenes.Register();
		SceneManager.LoadScene("ContentManager");
		EngineHost.Run(2f);
		Console.WriteLine(Commands.Help);
		string line, output;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && (output = Commands.Run(line)) != null)
			if (output.Length > 0) Console.WriteLine(output);
		ContentServer.Stop();
	}
}

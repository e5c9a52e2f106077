using UnityEngine;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {


	public static LevelLoader Instance;
	public void SetLow(bool state)
	{
				LocationLoader.forceLow = state;
	}
	public void SetCreativ(bool state)
	{
		MySingleton.isCreative = state;
	}

	void Awake()
	{
				Instance = this;

	}

	public static	void LoadLevel(string name)
	{
				MySingleton.levelToload = name;
		#if UNITY_5_3

		UnityEngine.SceneManagement.SceneManager.LoadScene("loadingScene");
		#else

		Application.LoadLevel("loadingScene");
		#endif
	}

	public void LoadLevel2(string name)
	{
		MySingleton.isNewGame = false;

				LoadLevel (name);
	}
	
	public void NewGame(string name)
	{
		if(PlayerPrefs.HasKey("Tutorial"))
		{
		}
		else
		{
		LoadLevel("island_tutorial_100_scenes");
			return;
		}
		MySingleton.saveID = 0;
		MySingleton.isNewGame = true;
		LoadLevel(name);
	}
	public void ExitGame()
	{
		Application.Quit();
	}
}

/*
 * Loads the level named in MySingleton.levelToload when the scene starts, or whatever level a Load
 * call names, as a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StartLevelLoading : MonoBehaviour
{
    public Image loadBarFillImage;

    [SerializeField]
    private bool loadAtStart = true;

    void Start()
    {
        Debug.LogWarning(MySingleton.levelToload);
        if (loadAtStart) {
            this.Load(MySingleton.levelToload);
        }
    }


    public IEnumerator LoadLevel(string levelName)
    {
        Debug.Log(string.Format("[Start Level Loading: {0}]", levelName));

        // Only the main menu loads through the built-in async loader, and only this path moves the
        // load bar, setting it from the operation's progress every frame.
        if (levelName == "MainMenu") {

            AsyncOperation async = Application.LoadLevelAsync(levelName);

            while (!async.isDone)
            {
                this.loadBarFillImage.fillAmount = async.progress;
                yield return null;
            }
            yield break;
        }

        // Other levels wait for the cache to be ready, then go to ContentManager, with the second
        // argument mapped per level name and equal to the level name for any unlisted level.
        while (!Caching.ready) {
            Debug.Log("!Caching.ready");
            yield return null;
        }
        if (levelName == "island_gamescene_scenes") {
            yield return ContentManager.Instance.LoadSceneAnync(levelName, "GameScene", UnityEngine.SceneManagement.LoadSceneMode.Single);
        } else if (levelName == "island_tutorial_100_scenes") {
            
            yield return ContentManager.Instance.LoadSceneAnync(levelName, "TutorialEvolve", UnityEngine.SceneManagement.LoadSceneMode.Single);
        } else {
            yield return ContentManager.Instance.LoadSceneAnync(levelName, levelName, UnityEngine.SceneManagement.LoadSceneMode.Single); 
        }

        Debug.LogWarning(levelName + " isDone");
    }

    public void Load(string value)
    {
        StartCoroutine(LoadLevel(value));
    }
}

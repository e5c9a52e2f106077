/*
 * Runs the startup content pipeline as a persistent singleton. Awake routes AssetBundleManager
 * download events into the indicator and sets the bundle server URL. Start fetches the remote JSON
 * config, falling back to a locally saved copy and offline mode. When connected, it also downloads
 * globalMap.xml and builds content slots. It then clears the cache if the stored version differs,
 * initializes the manifest bundle, requests each base bundle and records the new version. The
 * static flags conected, isStarted and isLoading outlive scene loads. Other code loads bundled
 * scenes through LoadSceneAnync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using System.IO;
using System;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContentManager : MonoBehaviour
{
    const string sceneName = "ContentManager";
    const string configURL = "ContentManagerConfig.txt";
    const string currentVersionKey = "version";
    const string assetBundleManifestName = "assetbundlemanifest";

    private static ContentManager instance;
    public static ContentManager Instance
    {
        // Looks for an existing instance first. If none exists, it loads the ContentManager scene
        // additively, with isLoading guarding against a second load. Unity finishes LoadScene on
        // the next frame, so the second lookup can still return null on this call.
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<ContentManager>();
            }
            if (instance == null)
            {
                if (!isLoading)
                {
                    Debug.LogWarning("[ContentManager] LoadScene");
                    isLoading = true;
                    SceneManager.sceneLoaded += _contentManagerLoaded;
                    SceneManager.LoadScene(sceneName,LoadSceneMode.Additive);
                }
                instance = GameObject.FindObjectOfType<ContentManager>();
            }

            return instance;
        }
    }

    public ContentDownloadIndicator indicatior;
    /// <summary>
    /// Rebuilt on each access from the CONTENT_SERVER_URL environment variable, with a fixed host
    /// used when it is unset; the result always ends in /AssetBundles/.
    /// </summary>
    static string sourceURL { get { return (Environment.GetEnvironmentVariable("CONTENT_SERVER_URL") ?? "http://203.0.113.10") + "/AssetBundles" + "" + "/"; } }

    private int currentVersion;

    [SerializeField]
    private GameObject contentPrafab;
    [SerializeField]
    private Transform contentSlotsRoot;

	[SerializeField]
	Config config;
	/// <summary>
	/// Static, so it keeps its value across scene loads; InitializeConfig sets it false when no
	/// remote config arrives.
	/// </summary>
	public static bool conected = true;

    string localConfigPath;
    public string localManifestPath;

    public static bool isStarted = false;
    public static bool forceLow = false;
	void Awake()
    {
		// Each download event refreshes the indicator. A null download means nothing is in flight,
		// which enables play and shows full progress. An empty name leaves the canvas visibility
		// as it was.
		AssetBundleManager.DownloadingAsset += (string name, WWW download) => {
            if(name != string.Empty) indicatior.SetCanvas(true);
			indicatior.SetPlayable(download == null);
            indicatior.SetProgress(download != null ? download.progress : 1f);
            indicatior.SetMessage(name);
		};
        localConfigPath =  Application.streamingAssetsPath +"/config";
        localManifestPath =  Application.streamingAssetsPath +"/localManifest";
        DontDestroyOnLoad(this.gameObject);
		AssetBundleManager.SetSourceAssetBundleURL (sourceURL);
        instance = this;
        // Without a stored key, currentVersion stays 0.
        if (PlayerPrefs.HasKey(currentVersionKey))
        {
            currentVersion = PlayerPrefs.GetInt(currentVersionKey);
        }
        // isStarted is static, so MainMenu is loaded additively only on the first Awake in the
        // process.
        if(!isStarted)
        {
            Application.LoadLevelAdditiveAsync("MainMenu");
            isStarted = true;
        }
	}

    void SetError(string error)
    {
        GALMEZA.Patterns.Base.LogError(error);
        indicatior.SetMessage(error);
    }

    static bool isLoading = false;
    /// <summary>
    /// Subscribed by the Instance getter; it clears isLoading once the ContentManager scene has
    /// loaded, so a later lookup may start another load.
    /// </summary>
    public static UnityEngine.Events.UnityAction<Scene, LoadSceneMode> _contentManagerLoaded = (scene, mode) => 
        {
            if (scene.name == sceneName)
            {
                Debug.LogWarning("[ContentManager] LoadScene !Finished!");
                isLoading = false;
            }
        };


	protected IEnumerator Start()
	{
        indicatior.SetTitle("Checking internet connection");
        indicatior.SetMessage(string.Empty);
		yield return InitializeConfig();
        if (conected)
        {
            // Only fetched when the remote config arrived; the file is saved under
            // persistentDataPath with the same name.
            yield return LoadGlobalMap("globalMap.xml", Application.persistentDataPath + "/");
            CreateContentSlots(config.GetAvalibleBundles());
        }

        if (config != null)
        {
            // GetInt returns 0 for a missing key, so on a first run a nonzero config version
            // clears the cache.
            if (PlayerPrefs.GetInt(currentVersionKey) != config.version)
			{
				Caching.CleanCache ();
			}
            // Waits frame by frame until the cache is ready, before the manifest and bundles are
            // requested.
            while(!Caching.ready)
            {
                Debug.LogError("!Caching.ready");
                yield return null;
            }
			yield return InitializeManifest(config.manifest);
			indicatior.SetTitle ("Updating");
			indicatior.SetMessage (string.Empty);
			yield return UpdateVersion (config);
		}
        indicatior.SetTitle("" + (!conected ? "Offline mode" : "Version Valid"));
    }

    /// <summary>
    /// Fills config from the remote file and saves a copy to localConfigPath. If the download or
    /// the parse fails, config stays null, so the saved copy is loaded instead and conected becomes
    /// false.
    /// </summary>
    IEnumerator InitializeConfig()
    {
        // Reset so that a config left from an earlier run is not taken as a fresh download.
        config = null;
        yield return GALMEZA.Patterns.Base.WWWLoad(sourceURL + configURL, indicatior.SetProgress, SetError,(string data) =>
        {
            try
            {
                config = JsonUtility.FromJson<Config>(data);

                SaveConfig(config, localConfigPath);
            }
            catch(Exception ex)
            {
                GALMEZA.Patterns.Base.LogError(ex.Message);
            }
        });
        if (config == null)
        {
            conected = false;
            config = LoadLocalConfig(localConfigPath);
        }
        // Neither source produced a config, so Start skips the cache, manifest and update steps.
        if (config == null)
        {
            conected = false;
        }
        
    }

    private string GetFilePathFromCache(string name)
    {
        return Application.streamingAssetsPath + "/" + name;
    }

    void SetSettingsLow()
    {
        SettingsController.Instance.SetSettings(4);
        GameEvents.EventManager.Instance.SetWaterMaterial(SettingsController.Instance.waterMaterials[0]);
        SettingsController.Instance.SetCameraFar(100);
    }

    void CreateContentSlots(string[] availableContent)
    {
        // Creates one slot per bundle in the config under contentSlotsRoot, passing the name twice
        // and then the link.
        foreach (Bundle bundle in config.bundles)
        {
            GameObject slotGO = GameObject.Instantiate(contentPrafab);
            slotGO.transform.SetParent(contentSlotsRoot);
            // SetParent keeps the world transform by default, which can change local scale under a
            // scaled parent; this line restores it to 1.
            slotGO.transform.localScale = Vector3.one;
            Debug.LogWarning(bundle.name);
            slotGO.GetComponent<ContentSlot>().UpdateSlot(bundle.name, bundle.name,bundle.link);
        }
    }

    private string GetBundle(string URL)
    {
        // Drops the last character, then returns the second slash-separated segment; for
        // "base/levels/" that gives "levels". Input with no remaining slash throws.
        URL = URL.Remove(URL.Length - 1);
        return URL.Split('/')[1];
    }


    protected IEnumerator UpdateVersion(Config config)
	{
        // Each call only requests its bundle, so the loop moves on without waiting for downloads
        // to finish.
        foreach(string bundle in config.baseBundles)
        {
            yield return LoadingBundle(bundle);
        }
        yield return null;
        
		// Stored last, so the next Start compares the cached version against this config.
		PlayerPrefs.SetInt (currentVersionKey, config.version);
	}

    public void SaveConfig(Config config, string path)
    {
        // Serializes the config to JSON and writes its UTF-8 bytes through the shared save helper.
        GALMEZA.Patterns.Base.SaveFile(Encoding.UTF8.GetBytes(JsonUtility.ToJson(config)), path);
    }

    public Config LoadLocalConfig(string path)
    {        
        // Returns null when path does not exist or when the bytes read are empty; otherwise parses
        // them as JSON.
        if (!File.Exists(path))
        {
            Debug.LogError("Cant find local config");
            return null;
        }
       
        byte[] bytes = File.ReadAllBytes(Application.streamingAssetsPath + "/config");
        if (bytes.Length == 0) return null;
       
        Debug.Log(Encoding.Default.GetString(bytes));

	    return JsonUtility.FromJson<Config>(Encoding.Default.GetString(bytes));
    }

    public IEnumerator LoadGlobalMap(string dataName, string savePath)
    {
        string URL = AssetBundleManager.BaseDownloadingURL + dataName;
        WWW download = new WWW(URL);
        // Polls once per frame to feed the indicator's progress.
        while (!download.isDone)
        {
            indicatior.SetProgress(download.progress);
            yield return null;
        }
        // On error it only logs, so any copy saved earlier stays in place; the request is disposed
        // in both cases.
        if (download.error != null) Debug.LogError("LoadingBundle error" + download.error);
        else GALMEZA.Patterns.Base.SaveFile(download.bytes, savePath + dataName);
        download.Dispose();
    }

    #region AssetBundleManager fuctions
    [Obsolete]
	public void StartLoadBundle(string bundleName)
	{
        StartCoroutine(LoadingBundle(bundleName));
	}
    [Obsolete]
    public IEnumerator LoadingBundle(string bundleName)
    {
        
        // Requests the load and yields a single frame, so callers resume without waiting for the
        // bundle.
        AssetBundleManager.LoadAssetBundle(bundleName, false);
        yield return null;
    }
    public IEnumerator LoadSceneAnync(string bundle, string sceneName, LoadSceneMode mode)
    {
        float startTime = Time.realtimeSinceStartup;
        
        Debug.LogWarning("LoadSceneAnync " + bundle + " " + sceneName);
        // Lowercased before the lookup, so callers may pass mixed-case bundle names.
        bundle = bundle.ToLower();
		var request = AssetBundleManager.LoadLevelAsync(bundle, sceneName, mode == LoadSceneMode.Additive);

		// A null request ends the coroutine without logging the elapsed time.
		if (request == null)
			yield break;

		yield return StartCoroutine(request);
		// Calculate and display the elapsed time.
		float elapsedTime = Time.realtimeSinceStartup - startTime;

		Debug.LogWarning("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");
	}

	protected IEnumerator InitializeManifest(string manifestBunleName)
	{
        Debug.LogWarning(" InitializeManifest " + manifestBunleName);
		// Runs the returned operation as a nested coroutine, so Start resumes only after it
		// completes; a null request is skipped.
		var request = AssetBundleManager.Initialize(manifestBunleName);
		if (request != null)
			yield return StartCoroutine(request);
	}
    #endregion
}

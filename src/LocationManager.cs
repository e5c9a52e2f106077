/*
 * Streams map segments in and out as additive scenes around the player. GetMap expands
 * globalMap.xml into a grid of SceneStruct entries. After a level loads, the player is frozen
 * while WaitButton loads every segment in view, and SceneLoaded unfreezes the player once the
 * pending ToLoadScenes list empties. On each player update, after enough movement and with nothing
 * pending, ChangeWorld queues nearby segments and marks distant ones for unloading. AddScene asks
 * once per unloaded bundle before loading it, and places fog over segments the user declined.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class LocationManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so the most recently enabled instance wins; ShowMessage records declined
    /// bundles through it.
    /// </summary>
    public static LocationManager instance; 

    [Header("Игрок:")]
    public Transform player;
    [Header("Корректор пивота:")]
    public Vector3 offSet;

    /// <summary>
    /// Projected position (offset applied, y forced to 0) where the last world check ran;
    /// PlayerUpdate measures movement from here.
    /// </summary>
    private Vector3 oldPos;

    [Header("Сцены:")]
    public List<SceneStruct> scenesStructs = new List<SceneStruct>();

    [Header("Размер сегмента:")]
    public float segmentScale = 1;

    [Header("Шаг проверки (сколько сегментов):")]
    public float changeStep = 1;

    [Header("Обзор (сколько сегментов):")]
    public float visibility = 1.5f;

    /// <summary>
    /// Filled by ChangeWorld with out-of-range scene names and emptied by UnloadScenes on every
    /// PlayerUpdate.
    /// </summary>
    private List<string> scenesToRemove = new List<string>();
    /// <summary>
    /// Any non-zero value stops PlayerUpdate from calling ChangeWorld.
    /// </summary>
    public int newCubes;
    private Dictionary<SceneStruct, GameObject> fogs =
        new Dictionary<SceneStruct, GameObject>();
    /// <summary>
    /// Set true once a load prompt is answered and false when WaitButton finishes.
    /// </summary>
    public static bool button;
    /// <summary>
    /// Bundle names the user declined; GetMap already lowercases bundleName, so the ToLower checks
    /// elsewhere match the names added here.
    /// </summary>
    public List<string> notLoadBundles;
    /// <summary>
    /// Segments requested but not yet reported by SceneLoaded; while it is non-empty, ChangeWorld
    /// is held off.
    /// </summary>
    public List<SceneStruct> ToLoadScenes = new List<SceneStruct>();
    /// <summary>
    /// Handshake between the dialog callbacks and ShowMessage: the marker signals an answer and
    /// loadMessage holds it.
    /// </summary>
    private bool reciveMarker;
    private bool loadMessage;
    /// <summary>
    /// Scenes named after a bundle, which WaitButton loads once per bundle before that bundle's
    /// segment scenes.
    /// </summary>
    private List<Scene> NavMeshScenes = new List<Scene>();
    /// <summary>
    /// Subscriptions here are paired with the removals in OnDisable, so a disabled manager gets no
    /// callbacks.
    /// </summary>
    private void OnEnable()
    {
        instance = this;
        string name = MySingleton.Instance.name;
        GetMap();
        SaveController.levelLoaded += OnLevelLoaded;
        PlayerStats.playerUpdate += PlayerUpdate;
        SceneManager.sceneLoaded += SceneLoaded;
    }

    private void OnDisable()
    {
        SaveController.levelLoaded -= OnLevelLoaded;
        PlayerStats.playerUpdate -= PlayerUpdate;
        SceneManager.sceneLoaded -= SceneLoaded;
    }

    /// <summary>
    /// Called for every scene load, including unrelated ones. It unfreezes the player only if this
    /// call is the one that empties a non-empty pending list, so loads that arrive when nothing is
    /// pending change nothing.
    /// </summary>
    public void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.LogError("SceneLoaded "+scene.name);
        var wasEmpty = ToLoadScenes.Count == 0;
        var toRemove = new List<SceneStruct>();
        foreach (var sceneStruct in ToLoadScenes)
        {
            if (sceneStruct.sceneName == scene.name)
            {
                toRemove.Add(sceneStruct);
            }
        }

        // Matches are collected first and removed afterwards, because removing inside the foreach
        // over ToLoadScenes would break the enumeration.
        foreach (var removeStruct in toRemove)
        {
            ToLoadScenes.Remove(removeStruct);
        }
        
        if(!wasEmpty && ToLoadScenes.Count == 0)
            PlayerStats.instance.transform.GetComponent<Rigidbody>().isKinematic = false;
    }

    /// <summary>
    /// Each WorldSegment covers x by z cells starting at root. For example, root (2,0,5) with x=2,
    /// z=1 and segmentScale 100 gives "2_5" at (200,0,500) and "3_5" at (300,0,500). ReadXml
    /// returns an empty list when the file is missing or unreadable, which leaves no scenes.
    /// </summary>
    public void GetMap()
    {
        scenesStructs.Clear();
        var worldSegments = Base.XmlSerial.ReadXml<List<WorldSegment>>(Application.persistentDataPath + "/globalMap.xml");
        foreach (var worldSegment in worldSegments)
        {
            for (var x = 0; x < worldSegment.x; x++)
            {
                for (var z = 0; z < worldSegment.z; z++)
                {
                    
                    scenesStructs.Add(new SceneStruct()
                    {
                        coords =
                            new Vector3((worldSegment.root.x + x) * segmentScale, 0,
                                (worldSegment.root.z + z) * segmentScale),
                        sceneName = (worldSegment.root.x + x) + "_" + (worldSegment.root.z + z),
                        bundleName = worldSegment.bundleName.ToLower()
                    });
                    
                }
            }
        }

    }

    /// <summary>
    /// With changeStep 1 and segmentScale 100, a move of more than 100 units on the XZ plane
    /// triggers ChangeWorld. UnloadScenes runs on every call, whether or not ChangeWorld ran.
    /// </summary>
    private void PlayerUpdate()
    {
        if (player == null)
            return;
        if (Vector3.Distance(GetProectedPosition(player.position), oldPos) >
            changeStep * segmentScale
            && newCubes == 0 && ToLoadScenes.Count == 0)
        {
            ChangeWorld();
        }
        UnloadScenes();
    }

    private void UnloadScenes()
    {
        for (var i = 0; i < scenesToRemove.Count; i++)
        {
            var scene = SceneManager.GetSceneByName(scenesToRemove[i]);
            if (scene.isLoaded)
            {
                SceneManager.UnloadScene(scenesToRemove[i]);
            }

            // The i-- after RemoveAt keeps the index on the next entry, so the list always ends
            // empty, and names that are not loaded are simply dropped.
            scenesToRemove.RemoveAt(i--);
        }
    }

    private void OnLevelLoaded()
    {
        // Keeps the player from falling until SceneLoaded sees the pending list empty.
        PlayerStats.instance.transform.GetComponent<Rigidbody>().isKinematic = true;
        StartCoroutine(WaitButton());
    }

    IEnumerator WaitButton()
    {
        var playerTransform = PlayerStats.instance.transform;
        oldPos = GetProectedPosition(playerTransform.position);

        while (ContentManager.Instance == false)
        {
            yield return null;
        }

        // Every in-range segment is queued before any load starts, so SceneLoaded sees a non-empty
        // list and later unfreezes the player.
        for (var i = 0; i < scenesStructs.Count; i++)
        {
            if (Vector3.Distance(oldPos, scenesStructs[i].coords) < visibility * segmentScale)
            {
                ToLoadScenes.Add(scenesStructs[i]);
            }
        }
        
        for (var i = 0; i < scenesStructs.Count; i++)
        {
            if (Vector3.Distance(oldPos, scenesStructs[i].coords) < visibility * segmentScale)
            {
                if (!NavMeshScenes.Contains(SceneManager.GetSceneByName(scenesStructs[i].bundleName.ToLower())))
                {
                    // Loads run one after another, because each one is awaited before the next
                    // begins.
                    yield return ContentManager.Instance.LoadSceneAnync(scenesStructs[i].bundleName, scenesStructs[i].bundleName.ToLower(),
                        LoadSceneMode.Additive);
                    NavMeshScenes.Add(SceneManager.GetSceneByName(scenesStructs[i].bundleName.ToLower()));
                }
                yield return ContentManager.Instance.LoadSceneAnync(scenesStructs[i].bundleName, scenesStructs[i].sceneName,
                    LoadSceneMode.Additive);
            }
        }

        button = false;
        // If player was left unset, PlayerUpdate stays idle until this point, after all the
        // initial loads.
        player = playerTransform;

    }
    /// <summary>
    /// Runs only while ToLoadScenes is empty, so every segment added here is new. In-range segments
    /// that are already loaded are skipped. Out-of-range segments are marked for unloading and lose
    /// their fog.
    /// </summary>
    private void ChangeWorld()
    {
        scenesToRemove.Clear();
        oldPos = GetProectedPosition(player.position);
        for (var i = 0; i < scenesStructs.Count; i++)
        {
            var distance = Vector3.Distance(oldPos, scenesStructs[i].coords);
            if (distance < visibility * segmentScale)
            {
                var sceneStruct = scenesStructs[i];
                var scene = SceneManager.GetSceneByName(sceneStruct.sceneName);
                if (scene.isLoaded)
                    continue;
                ToLoadScenes.Add(scenesStructs[i]);
            }
            else
            {
                scenesToRemove.Add(scenesStructs[i].sceneName);

                GameObject go;
                if (fogs.TryGetValue(scenesStructs[i], out go))
                {
                    fogs.Remove(scenesStructs[i]);
                    Destroy(go);
                }
            }
        }
        // AddScene receives a snapshot array, so later changes to ToLoadScenes do not affect the
        // loop.
        StartCoroutine(AddScene(ToLoadScenes.ToArray()));
    }

    /// <summary>
    /// Example: player at (105,12,40) with offSet (0,0,-5) gives (105,0,35), so distances are
    /// measured on the ground plane only.
    /// </summary>
    private Vector3 GetProectedPosition(Vector3 vector)
    {
        var output = vector;
        output += offSet;
        output.y = 0;
        return output;
    }

    IEnumerator AddScene(SceneStruct[] scenesToLoad)
    {
        if (this.notLoadBundles == null)
        {
            this.notLoadBundles = new List<string>();
        }

        foreach (var scene in scenesToLoad)
        {
            // A prompt appears only for bundles that are neither loaded nor loading. The answer
            // lands in notLoadBundles before the check below.
            if (!AssetBundleManager.IsBundleLoaded(scene.bundleName) &&
                !AssetBundleManager.IsBundleLoading(scene.bundleName))
            {
                yield return ShowMessage(scene.bundleName, scene.sceneName, LoadSceneMode.Additive);
            }

            // A declined segment never loads, so it must not stay pending and block ChangeWorld.
            if (notLoadBundles.Contains(scene.bundleName.ToLower()))
                ToLoadScenes.Remove(scene);
            if (!notLoadBundles.Contains(scene.bundleName.ToLower()))
            {
                while (ContentManager.Instance == null)
                {
                    yield return null;
                }
                if (SceneManager.GetSceneByName(scene.sceneName).isLoaded)
                {
                    // SceneLoaded will not come for it, so it leaves the pending list here.
                    ToLoadScenes.Remove(scene);
                    continue;
                }
                Debug.LogWarning("AddScene");
                // Started without waiting, so loads for the remaining segments begin in parallel;
                // SceneLoaded later clears each one from the pending list.
                StartCoroutine(ContentManager.Instance.LoadSceneAnync(scene.bundleName, scene.sceneName, LoadSceneMode.Additive));
            }
            else if (!fogs.ContainsKey(scene))
            {
                // A declined segment gets one fog object at its coordinates; ChangeWorld destroys
                // it when the segment falls out of range.
                var go = Instantiate(Resources.Load<GameObject>("GlobalFog"));
                go.transform.position = scene.coords;
                fogs.Add(scene, go);
                Debug.LogError("FOG!!!");
            }
        }
    }

    void ReciveMessage(bool accepted)
    {
        // The marker is set last after loadMessage in time for ShowMessage, which polls the marker
        // and then reads loadMessage.
        reciveMarker = true;
        loadMessage = accepted;
    }

    /// <summary>
    /// Shows the loading indicator and waits for the dialog to exist. It then waits until either
    /// button calls ReciveMessage, and resets the marker for the next prompt. Only a declined
    /// answer records the bundle.
    /// </summary>
    IEnumerator ShowMessage(string bundleName, string sceneName, LoadSceneMode mode)
    {
        ContentManager.Instance.indicatior.SetCanvas(true);
        ContentManager.Instance.indicatior.SetTitle(bundleName);
        Debug.LogWarning("ShowMessage");
        while (!ErrorDialog.Instance)
        {
            yield return null;
        }
        ErrorDialog.Instance.SetError("Congratulations! You have found new island. Do you want to load it?",
        delegate
        {
            ReciveMessage(true);
            ErrorDialog.Instance.SetActive(false);
        }, delegate
        {
            ReciveMessage(false);
            ErrorDialog.Instance.SetActive(false);
        });

        while (!reciveMarker)
        {
            yield return null;
        }

        reciveMarker = false;
        button = true;
        Debug.LogWarning("loadMessage " + loadMessage);
        if (loadMessage == false)
        {
            Debug.Log("notLoadBundlesAdd " + bundleName);
            if (instance != null)
            {
                instance.notLoadBundles.Add(bundleName);
            }
        }

    }

    /// <summary>
    /// Handles a single segment. It waits for its load to finish, and it neither reads nor changes
    /// ToLoadScenes.
    /// </summary>
    IEnumerator AddScene(SceneStruct sceneStruct)
    {
        if (this.notLoadBundles == null)
        {
            this.notLoadBundles = new List<string>();
        }

        if (!AssetBundleManager.IsBundleLoaded(sceneStruct.bundleName) &&
            !AssetBundleManager.IsBundleLoading(sceneStruct.bundleName))
        {
            yield return ShowMessage(sceneStruct.bundleName, sceneStruct.sceneName, LoadSceneMode.Additive);
        }

        if (!notLoadBundles.Contains(sceneStruct.bundleName.ToLower()))
        {
            while (ContentManager.Instance == null)
            {
                yield return null;
            }
            Debug.LogWarning("AddScene");
            yield return
                ContentManager.Instance.LoadSceneAnync(sceneStruct.bundleName, sceneStruct.sceneName, LoadSceneMode.Additive);
        }

        // Runs when the user declines the prompt or the bundle was declined earlier, and adds fog
        // only once per segment.
        if (notLoadBundles.Contains(sceneStruct.bundleName.ToLower()) && !fogs.ContainsKey(sceneStruct))
        {
            var go = Instantiate(Resources.Load<GameObject>("GlobalFog"));
            go.transform.position = sceneStruct.coords;
            fogs.Add(sceneStruct, go);
            Debug.LogError("FOG!!!");
        }
    }

}

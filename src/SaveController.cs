/*
 * Saves and restores one game slot under Application.persistentDataPath: player state as a key
 * table, placed world objects as a location table, and the inventory database as a per-slot file.
 * PlayerStart runs on PlayerStats.playerStart. It either sets up a new game or calls LoadAll, then
 * raises levelLoaded and keeps an autosave coroutine running. SaveAll writes locations, player
 * keys and the database in that order before firing onSave. Each key read or write loads and
 * rewrites the whole slot file through BinSaveToFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveController : MonoBehaviour
{
  /// <summary>
  /// File prefixes get the slot number appended, e.g. slot 3 reads and writes SaveSlot3 and
  /// Location3 in loadPath.
  /// </summary>
  public const string keysFileName = "SaveSlot";
  public const string locationFileName = "Location";
  public const string resoursesPath = "Items/";
  [SerializeField]
  public const float saveRate = 60f;

  public static SaveController instance;
  public static Action onSave;
  public static Action onLoad;
  public static event Action levelLoaded;

  private GameObject loadedObject;
  private string objPath;
  public GameObject[] activate;
  public bool isDestroyOnSave = false;
  public List<GameObject> objects = new List<GameObject>();

  public static string loadPath
  {
    get { return Application.persistentDataPath + "/"; }
  }

  public void GameOver(bool enabled)
  {
    InterfaceController.SetActive(InterfaceController.Instance.gameOverPanel, enabled);
    Time.timeScale = enabled ? 0 : 1;
  }

  public static string GetPath()
  {
    return loadPath;
  }

  private void Awake()
  {
    instance = this;
  }

  private void OnEnable()
  {
    PlayerStats.playerStart += PlayerStart;
  }

  private void OnDisable()
  {
    PlayerStats.playerStart -= PlayerStart;
  }

  private void PlayerStart()
  {
    Debug.LogWarning("SaveController PlayerStart");
    StartCoroutine(SaveEnumerator(saveRate));
    // The inventory database is opened for the current slot before the branch, so CreatDatabase
    // has a connection to work on.
    InventoryDB.inventoryDB = new DataService("ForestSurvivior_Inventory", MySingleton.saveID.ToString());

    if (MySingleton.isNewGame)
    {
      foreach (GameObject go in instance.activate)
        go.SetActive(true);
      PlayerStats.instance.SetDefaultStats();
      InventoryDB.inventoryDB.CreatDatabase();
    }
    else
    {
      instance.LoadAll();
    }

    // Listeners run only after state has been set up or loaded; with none subscribed an error is
    // logged instead.
    if (levelLoaded != null)
      levelLoaded();
    else
      Debug.LogError("levelLoaded null");
  }

  private IEnumerator SaveEnumerator(float waitTime)
  {
    // The wait comes first, so the first autosave happens saveRate seconds (60) after start; the
    // loop ends only when Unity stops the coroutine.
    while (true)
    {
      yield return new WaitForSeconds(waitTime);
      SaveAll(MySingleton.saveID);
    }
  }

  public void SavePlayerPosition(int saveID)
  {
    // Each single WriteKey call loads and rewrites the whole key file, so the numeric keys below
    // are gathered first and written in one pass.
    WriteKey<string>("SaveTime", DateTime.Now.ToString(), saveID);
    WriteKey<bool>("isCreative", MySingleton.isCreative, saveID);

    // Equipment is stored as ints under the EquipReference names; LoadAll reads them back through
    // GetFloat, which converts them with Convert.ChangeType.
    foreach (KeyValuePair<GameItems.EquipReference, int> item in EquipSystem.Instance.equipedItems)
      WriteKey<int>(item.Key.ToString(), item.Value, saveID);

    WriteKey<string>("DAY_TIME", SunController.GetDayTime().ToString(), saveID);

    Transform player = PlayerStats.instance.transform;
    Dictionary<string, float> keys = new Dictionary<string, float>();
    keys.Add("PosX", player.position.x);
    keys.Add("PosY", player.position.y);
    keys.Add("PosZ", player.position.z);
    keys.Add("AngX", player.eulerAngles.x);
    keys.Add("AngY", player.eulerAngles.y);
    keys.Add("Health", PlayerStats.instance.health_Level);
    keys.Add("Eat", PlayerStats.instance.eat_Level);
    keys.Add("Warm", PlayerStats.instance.warm_Level);
    keys.Add("Water", PlayerStats.instance.water_Level);
    keys.Add("FishEdu", PlayerStats.instance.fishEdu);
    keys.Add("SpawnPosX", PlayerStats.instance.spawnPlace.x);
    keys.Add("SpawnPosY", PlayerStats.instance.spawnPlace.y);
    keys.Add("SpawnPosZ", PlayerStats.instance.spawnPlace.z);
    WriteKey(keys, saveID);
  }

  public void LoadAll()
  {
    Debug.Log("LoadAll");
    int saveID = MySingleton.saveID;
    // Every getter below rereads the slot file; a missing key logs a warning and yields false or
    // 0.
    MySingleton.isCreative = GetBool("isCreative", saveID);

    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Chest.ToString(), saveID));
    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Hands.ToString(), saveID));
    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Head.ToString(), saveID));
    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Legs.ToString(), saveID));
    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Shoes.ToString(), saveID));
    EquipSystem.Instance.EquipItemFromSave((int)GetFloat(GameItems.EquipReference.Weapon.ToString(), saveID));

    PlayerStats.instance.health_Level = (int)GetFloat("Health", saveID);
    PlayerStats.instance.eat_Level = (int)GetFloat("Eat", saveID);
    PlayerStats.instance.warm_Level = (int)GetFloat("Warm", saveID);
    PlayerStats.instance.LoadWaterValue((int)GetFloat("Water", saveID));
    PlayerStats.instance.fishEdu = (int)GetFloat("FishEdu", saveID);

    // Guarded because an absent string key returns null, and DateTime.Parse throws on null.
    if (HasKey("DAY_TIME", saveID))
      SunController.Instance.SetDayTime(DateTime.Parse(GetString("DAY_TIME", saveID)));

    PlayerStats.instance.transform.position = new Vector3(GetFloat("PosX", saveID), GetFloat("PosY", saveID), GetFloat("PosZ", saveID));
    // Only pitch and yaw are saved, so roll is reset to 0.
    PlayerStats.instance.transform.eulerAngles = new Vector3(GetFloat("AngX", saveID), GetFloat("AngY", saveID), 0f);

    Vector3 spawnPlace = new Vector3(GetFloat("SpawnPosX", saveID), GetFloat("SpawnPosY", saveID), GetFloat("SpawnPosZ", saveID));
    // A missing spawn key reads as 0, so an all-zero result keeps the current spawn place instead
    // of moving it to the origin.
    if (spawnPlace != Vector3.zero)
      PlayerStats.instance.spawnPlace = spawnPlace;

    // Objects are restored before onLoad so listeners see the finished scene.
    LoadLocation();
    if (onLoad != null)
      onLoad();
  }

  public void SaveAll(int saveID)
  {
    SaveLocation(saveID);
    SavePlayerPosition(saveID);
    bSaveDataBase(saveID);
    if (onSave != null)
      onSave();
    Debug.Log("SaveFinished");
  }

  public void bSaveDataBase(int newSaveID)
  {
    // The connection is closed and disposed first so the database file is not held open while it
    // is copied.
    InventoryDB.inventoryDB.Close();
    InventoryDB.inventoryDB._connection.Dispose();
    InventoryDB.inventoryDB = null;

    string currentPath = DataService.SetDataBasePath("ForestSurvivior_Inventory") + MySingleton.saveID.ToString();
    string newPath = DataService.SetDataBasePath("ForestSurvivior_Inventory") + newSaveID;
    // Only a different slot number copies the active database over the target, replacing any file
    // there; saving to the active slot just reopens the connection.
    if (newSaveID != MySingleton.saveID)
    {
      if (File.Exists(newPath))
        File.Delete(newPath);
      File.Copy(currentPath, newPath);
    }

    // Reopened on MySingleton.saveID, not newSaveID, so the active slot stays the same after
    // saving to another one.
    InventoryDB.inventoryDB = new DataService("ForestSurvivior_Inventory", MySingleton.saveID.ToString());
  }

  public static void WriteKey(Dictionary<string, float> allKeysTioWrite, int saveID)
  {
    // Falls back to a new table if the load result isn't a Hashtable.
    Hashtable table = BinSaveToFile.Load(loadPath + keysFileName + saveID.ToString()) as Hashtable ?? new Hashtable();
    foreach (KeyValuePair<string, float> pair in allKeysTioWrite)
    {
      // Hashtable.Add throws on an existing key, so an old entry is removed first.
      if (table.ContainsKey(pair.Key))
        table.Remove(pair.Key);
      table.Add(pair.Key, pair.Value);
    }
    BinSaveToFile.Save(table, loadPath + keysFileName + saveID.ToString());
  }

  public void WriteKey<T>(string key, T value, int saveID)
  {
    Hashtable table = BinSaveToFile.Load(loadPath + keysFileName + saveID) as Hashtable;
    if (table.ContainsKey(key))
      table.Remove(key);
    table.Add(key, value);
    BinSaveToFile.Save(table, loadPath + keysFileName + saveID.ToString());
  }

  public static T GetKey<T>(string key, int saveID) where T : IComparable, IConvertible
  {
    Hashtable table = BinSaveToFile.Load(loadPath + keysFileName + saveID.ToString()) as Hashtable;
    // Linear scan comparing keys as strings; the stored value is converted to T, e.g. a stored int
    // 5 becomes 5f for GetFloat, and for string a missing key yields null.
    foreach (DictionaryEntry entry in table)
    {
      if ((string)entry.Key == key)
        return (T)Convert.ChangeType(entry.Value, typeof(T));
    }
    Debug.LogWarning("[SaveController: Key Not Found] Key: " + key);
    return default(T);
  }

  public bool HasKey(string key, int saveID)
  {
    Hashtable table = BinSaveToFile.Load(loadPath + keysFileName + saveID) as Hashtable;
    return table.ContainsKey(key);
  }

  public void DeleteAllKeys(int saveID)
  {
    // Deletes the whole key file for the slot; the location and database files are left in place.
    BinSaveToFile.DeleteFile(loadPath + keysFileName + saveID);
  }

  public static bool GetBool(string key, int saveID)
  {
    return GetKey<bool>(key, saveID);
  }

  public static float GetFloat(string key, int saveID)
  {
    return GetKey<float>(key, saveID);
  }

  public static string GetString(string key, int saveID)
  {
    return GetKey<string>(key, saveID);
  }

  public void SaveLocation(int saveID)
  {
    Hashtable table = new Hashtable();
    // Null and inactive objects are skipped; the table is built fresh, so it replaces the whole
    // location file.
    foreach (GameObject go in objects)
    {
      if (go != null && go.activeSelf)
      {
        GameItems.DB_Core core = go.GetComponent<GameItems.DB_Core>();
        // Names are table keys, so a duplicate is renamed by appending its instance ID, e.g. a
        // second "Campfire" with ID -1234 becomes "Campfire-1234".
        if (table.ContainsKey(go.name))
          go.name = go.name + go.GetInstanceID();
        // The stored resource path is the name derived from the DB_Core id, which LoadLocation
        // looks up under Items/.
        table.Add(go.name, new SerialObject(go, GameItems.DB_Core.IdToName(core.id)));
      }
    }

    if (isDestroyOnSave)
    {
      // Every list entry goes to the pool, including the skipped inactive ones, after the table
      // has been built.
      foreach (GameObject go in objects)
        SmartPool.Instance.Despawn(go);
    }

    BinSaveToFile.Save(table, loadPath + locationFileName + saveID.ToString());
  }

  public void LoadLocation()
  {
    // Clearing first means the list holds only what this load spawns; a missing file yields an
    // empty table and nothing is spawned.
    objects.Clear();
    Hashtable table = BinSaveToFile.Load(loadPath + locationFileName + MySingleton.saveID.ToString()) as Hashtable;
    foreach (SerialObject serialObject in table.Values)
    {
      objPath = serialObject.GetObjectPath();
      loadedObject = Instantiate(Resources.Load(resoursesPath + objPath)) as GameObject;
      loadedObject.transform.position = serialObject.GetPosition();
      loadedObject.transform.rotation = serialObject.GetRotation();
      // Named by resource path, so names made unique by SaveLocation are not kept.
      loadedObject.name = objPath;
      loadedObject.GetComponent<GameItems.PlaceItem>().Place();
      // Added to objects so the next SaveLocation writes it back.
      objects.Add(loadedObject);
    }
  }
}

/*
 * Holds the static item databases for the bag, crafting, cooking and equipment, builds slot lists
 * from them, and runs cooking. Awake opens the craft and cook databases, builds the cooking list
 * and, depending on the scene, opens a tutorial inventory or a fresh per-save inventory database.
 * Inventory slots are rebuilt with the last used type filter when the player panel opens, or when
 * an item is added while the inventory tab is visible. Cooking follows the nearest pot reported by
 * trigger events: CookButton checks the ingredients, swaps them for the result in the inventory,
 * and a one-second loop keeps re-raising the pot's enter event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameEvents;
using GameItems;

using ControllerStateMap = System.Collections.Generic.Dictionary<UnityEngine.KeyCode, bool>;

public class InventoryDB : MonoBehaviour
{
    /// <summary>
    /// The inventory key also names the base database file that is copied for each save.
    /// </summary>
    public const string INVENTORY_DB_KEY = "ForestSurvivior_Inventory";
    public const string DB_COOK_KEY = "ForestSurvivior_Cook";
    public const string DB_CRAFT_KEY = "ForestSurvivior_Craft3";
    public const string TUTORIAL_INVENTORY = "TutorialInventory";


	public static InventoryDB instance;
	[Space(10)]
	[Header("DataBases")]
	public static DataService inventoryDB; // сумка
	public static DataService craftDB;     // крафт
	public static DataService cookDB;      // готовка
	public static DataService equipedDB;   // одето

	public static string DatabaseKey = string.Empty;
	public static string inventoryTableName = "InventoryDB_Record";
	public static string itemsDBName = "Items";

	public static InventorySlot activeSlot;
	/// <summary>
	/// Item-type filter from the last CreatingSlots call; 0 means no filter, and event-driven
	/// refreshes reuse it.
	/// </summary>
	int inventoryFilter;
	/// <summary>
	/// The pot the player is currently near, or null; the cooking trigger events set and clear it.
	/// </summary>
	public GameCook.CookingPot nearestPot;

	public GameObject prefabSlotCook;
	public GameObject prefabSlotCraft;
	public GameObject prefabSlotInventory;

	GameObject TempSlot;
	/// <summary>
	/// Set once the cooking loop starts, so that the loop is started only once.
	/// </summary>
	IEnumerator _updateCooking;

	void Awake()
	{
		instance = this;

		// Creating DataBases
		craftDB = new DataService(DB_CRAFT_KEY);
		cookDB = new DataService(DB_COOK_KEY);
		// Cooking slots are built before any inventory database is opened, with no type filter.
		CreatingCraftSlots<GameCook.CookingSlot>(InterfaceController.Instance.containerCooking.transform, cookDB, prefabSlotCook, ItemTypes.None);
		if (Application.loadedLevelName == "TutorialEvolve" || Application.loadedLevelName == "TutorialEvolveNewBU")
		{
			ConnectTutorialDB();
		}
        // In other scenes, or when a saved game is loaded, inventoryDB keeps whatever the static
        // field already holds.
        if (MySingleton.isNewGame && Application.loadedLevelName == "GameScene")
		{
			ConnectInventoryDB();
		}
	}

	void ConnectTutorialDB()
	{
		inventoryDB = new DataService(TUTORIAL_INVENTORY);
		inventoryDB.CreatDatabase();
	}

	static void ConnectInventoryDB()
	{
		inventoryDB = null;
		string databasePathSource = DataService.SetDataBasePath(INVENTORY_DB_KEY);
		// The save copy's path is the base path with the save id appended; for example, save id 3
		// adds "3".
		string databasePathDestination = DataService.SetDataBasePath(INVENTORY_DB_KEY) + MySingleton.saveID.ToString(); 
		// Any earlier copy for this save is deleted first, because File.Copy without overwrite
		// throws when the destination exists.
		if (File.Exists(databasePathDestination))
			File.Delete(databasePathDestination);
		File.Copy(databasePathSource, databasePathDestination);
		inventoryDB = new DataService(INVENTORY_DB_KEY, MySingleton.saveID.ToString());
		inventoryDB.CreatDatabase();
	}

	public void CreatingCraftSlots<T>(Transform root, DataService dts, GameObject prefab, ItemTypes itemTypeFilter) where T : GameItems.BaseSlot
	{
		RemovingSlots(root,true);

		foreach (var item in dts.GetAllTableNames())
		{
			// ItemTypes.None lists every table; otherwise the table name is turned into an id and
			// items of other types are skipped.
			if (itemTypeFilter != ItemTypes.None && !DataService.GetItemData(item.NameToId()).CompareItemType(itemTypeFilter))
			{
				continue;
			}
			// Craft slots are created with Instantiate rather than taken from the pool.
			TempSlot = GameObject.Instantiate(prefab);
			if (!TempSlot) { TempSlot = GameObject.Instantiate(prefab); }
			TempSlot.transform.SetParent(root);
			TempSlot.transform.localScale = Vector3.one;
			T slot = TempSlot.GetComponent<T>();
			// Slots show only the item, with count 1 and the count text hidden.
			slot.InitializeSlot(item,1);
            slot.SetActiveCountText(false);
        }
	}

	public void CreatingSlots<T>(DataService dts, string tableName, GameObject prafab, Transform parent, int itemTypeFilter) where T : GameItems.BaseSlot
	{
        Debug.Log("CreatingSlots");
        GameItems.ContextMenu.Instance.Disable();
		// Remembered so that event-driven refreshes rebuild with the same filter.
		inventoryFilter = itemTypeFilter;
		RemovingSlots(parent.gameObject);
		foreach (var record in dts.GetTableData(tableName))
		{
			// Records with no items left are not shown.
			if (record.count <= 0)
				continue;
			var data = DataService.GetItemData(record.id);
			// 0 lists every record; any other value is cast to ItemTypes and compared with the
			// item's type.
			if (itemTypeFilter != 0 && !data.CompareItemType((ItemTypes)itemTypeFilter))
				continue;
			TempSlot = SmartPool.Instance.Spawn(prafab, parent, Vector3.one).gameObject;
			// Initialized through BaseSlot, whatever T is.
			TempSlot.GetComponent<BaseSlot>().InitializeSlot(record.id, record.count);
		}
	}

	#region Creating Tabs

	public void CreatingSlots<T>(int itemTypeFilter) where T : GameItems.BaseSlot
	{
		CreatingSlots<T>(inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
	}

	public void CreatingInventorySlots()
	{
		CreatingSlots<InventorySlot>(inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, 0);
	}

	public void CreatingInventorySlots(int itemTypeFilter)
	{
		CreatingSlots<InventorySlot>(inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
	}
	#endregion

	/// <summary>
	/// Despawns every child of the container through the pool.
	/// </summary>
	public void RemovingSlots(Transform container, bool force = true)
	{
		int childs = 0;
		childs = container.childCount;
		// Example: 3 children give 3 passes, each despawning the current first child.
		for (int i = childs - 1; i >= 0; i--)
		{
			SmartPool.Instance.Despawn(container.GetChild(0).gameObject); // через ребенка - так как ребенок пропадает из иерархии при Despawn
		}
	}

	public void RemovingSlots(GameObject container)
	{
		RemovingSlots(container.transform, true);
	}

	#region Events_Call_Back
	void OnEnable()
	{
		GameCook.CookingPot.onCookingTriggerEnter += SetCookingPotTriggerEnter;
		GameCook.CookingPot.onCookingTriggerExit += SetCookingPotTriggerExit;
		EventManager.Instance.onCookButton += CookButton;
		EventManager.Instance.onItemAdded += RefreshInvetoryFilter; // обновление инвентаря при добавлении вещей
        // Fires before the panel switch, carrying the panel being opened.
        InterfaceController.Instance.onSetActiveInterfacePanel += RefreshOnInventoryOpen;
    }

	void OnDisable()
	{
		GameCook.CookingPot.onCookingTriggerEnter -= SetCookingPotTriggerEnter;
		GameCook.CookingPot.onCookingTriggerExit -= SetCookingPotTriggerExit;
		EventManager.Instance.onCookButton -= CookButton;
		EventManager.Instance.onItemAdded -= RefreshInvetoryFilter;
        InterfaceController.Instance.onSetActiveInterfacePanel -= RefreshOnInventoryOpen;
	}

	void OnDestroy()
	{
        // The inventory database is opened only in some scenes, so it may be null here, while
        // craft and cook are always created in Awake.
        if (inventoryDB != null)
		    inventoryDB.Close();
		craftDB.Close();
		cookDB.Close();
	}
    #endregion

    #region Events_Implementation

    void RefreshOnInventoryOpen(GameObject go)
    {
        // Only opening the player panel triggers a rebuild, and it uses the remembered filter.
        if (InterfaceController.Instance.IsPlayerPanel(go))
        {
            CreatingSlots<InventorySlot>(inventoryFilter);
        }
            
    }

    void RefreshInvetoryFilter(int itemID)
	{
			// Items added while the inventory tab is hidden skip the rebuild; the slots are
			// rebuilt on the next opening of the player panel.
			if (InterfaceController.Instance.InventroyTab.activeInHierarchy)		
				CreatingSlots<InventorySlot>(inventoryFilter);
	}

	/// <summary>
	/// value is the item id of the dish to cook.
	/// </summary>
	void CookButton(int value)
	{
		int cookItemID = value;
		var itemData = DataService.GetItemData(cookItemID);
		// Asks CraftManager whether the ingredients for one item are available, using the cook
		// database's recipe.
		if (CraftManager.ChechCraftIngridients(cookItemID, cookDB, 1))
		{
			// Example: a pot at 20 with a craft time of 5 drops to 15.
			nearestPot.temperature -= itemData.craftTime;
			foreach (InventoryDB_Record record in cookDB.GetTableData((AllItems)cookItemID))
			{
				// Each recipe record's name is turned into an id, and that record's count is
				// removed from the bag.
				inventoryDB.RemoveItem(record.GetName().NameToId(), record.count);
			}
			// A Mushroom yields 10; every other dish yields 1.
			inventoryDB.AddItem(cookItemID,((AllItems)cookItemID == AllItems.Mushroom) ? 10 : 1);
		}
		else
		{
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnogugIngredients, () =>
            {
                // The error's action opens entry 3 of PlayerTabs and closes the dialog, so
                // PlayerTabs needs at least four entries.
                InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]);
                ErrorDialog.Instance.SetActive(false);
            });
		}
		// Re-raising the enter event after every attempt, whether it succeeded or not, refreshes
		// the pot's listeners, including the cook button.
		GameCook.CookingPot.OnCookingTriggerEnter(nearestPot);
	}

	/// <summary>
	/// Runs forever once started; every second while a pot is set, it re-raises the pot's enter
	/// event, which also re-runs SetCookingPotTriggerEnter and turns the cook button on again.
	/// </summary>
	IEnumerator UpdateCooking()
	{
		while (true)
		{
			if (nearestPot != null)
				GameCook.CookingPot.OnCookingTriggerEnter(nearestPot);
			yield return new WaitForSeconds(1f);
		}
	}

	void SetCookingPotTriggerEnter(GameCook.CookingPot pot)
	{
		nearestPot = pot;
		if (_updateCooking == null)
		{
			_updateCooking = UpdateCooking();
			StartCoroutine(_updateCooking);
		}
	}

	void SetCookingPotTriggerExit(GameCook.CookingPot pot)
	{
		// Leaving a pot other than the current one keeps the current one.
		if (nearestPot == pot)
			nearestPot = null;
	}

	#endregion
}

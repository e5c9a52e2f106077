using System.Collections;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;

namespace GameItems
{
	/// <summary>
	/// The craft tab, CookingSystem's twin: one slot per recipe of the craft database, the chosen
	/// recipe (name, sprite, craft time, one slot per ingredient) and the craft, which spends the
	/// ingredients and adds the item when its craft time is over.
	/// </summary>
	public class CraftManager : MonoBehaviour
	{
		public static CraftManager instance;

		public static event DB_CoreHandler setInfo;

		[SerializeField] private Text itemName;
		[SerializeField] private Image itemImage;
		[SerializeField] private Text timeText;
		[SerializeField] private Transform craftRoot;
		public GameObject prefab;
		public DB_Core activeCraftSlot;

		private IEnumerator _crafting;
		private int craftingID;

		private void Awake()
		{
			instance = this;
		}

		public void CreatSlots(int itemTypeFilter)
		{
			InventoryDB.instance.CreatingCraftSlots<CraftSlot>(InterfaceController.Instance.containerCraft.transform, InventoryDB.craftDB, InventoryDB.instance.prefabSlotCraft, (ItemTypes)itemTypeFilter);
		}

		/// <summary>
		/// Items without a recipe (a log entry of a pickup) are not chosen.
		/// </summary>
		public void SetInfo(DB_Core item)
		{
			string name = DB_Core.IdToName(item.id);
			if (!InventoryDB.craftDB.GetAllTableNames().Contains(name))
				return;
			activeCraftSlot = item;
			InventoryDB.instance.RemovingSlots(craftRoot, true);
			itemName.text = Localization.GetItemName(name);
			itemImage.sprite = DB_Core.GetItemSprite(name);
			itemImage.color = Color.white;
			timeText.text = DataService.GetItemData(item.id).craftTime.ToString();
			foreach (var recep in InventoryDB.craftDB.GetTableData(name))
			{
				var slotGO = Instantiate(prefab);
				slotGO.transform.SetParent(craftRoot);
				slotGO.transform.localScale = Vector3.one;
				slotGO.GetComponent<BaseSlot>().InitializeSlot(recep.name, recep.count);
				slotGO.GetComponent<BaseSlot>().SetActiveCountText(true);
			}
			if (setInfo != null)
				setInfo(item);
		}

		public static bool ChechCraftIngridients(int id, DataService recipes, int times)
		{
			foreach (var recep in recipes.GetTableData(DB_Core.IdToName(id)))
			{
				if (InventoryDB.inventoryDB.GetRecord(recep.GetName().NameToId()).count < recep.count * times)
					return false;
			}
			return true;
		}

		/// <summary>
		/// The craft button. While a craft runs it offers to skip it for 5 gold; without enough
		/// ingredients it offers the item for a rewarded video (ForceCraft).
		/// </summary>
		public void CraftButton()
		{
			if (_crafting != null)
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftSkip, () =>
				{
					ErrorDialog.Instance.SetActive(false);
					if (PlayerPrefs.GetInt(PlayerStats.GOLD_KEY) < 5)
					{
						ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney, ErrorDialog.ActionType.onlyCansel);
						return;
					}
					EventManager.Instance.AddGold(-5);
					Skip();
				});
			}
			else if (activeCraftSlot == null)
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.EmptyCraftRecepie, ErrorDialog.ActionType.onlyCansel);
			}
			else if (!ChechCraftIngridients(activeCraftSlot.id, InventoryDB.craftDB, 1))
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, () =>
				{
					ErrorDialog.Instance.SetActive(false);
					AdvertiseService.Instance.ShowRewardedVideo(4);
				});
			}
			else
			{
				foreach (var recep in InventoryDB.craftDB.GetTableData(DB_Core.IdToName(activeCraftSlot.id)))
					InventoryDB.inventoryDB.RemoveItem(recep.GetName().NameToId(), recep.count);
				ForceCraft();
			}
		}

		/// <summary>
		/// Starts crafting the chosen item without spending ingredients.
		/// </summary>
		public void ForceCraft()
		{
			Skip();
			craftingID = activeCraftSlot.id;
			_crafting = Crafting(DataService.GetItemData(craftingID).craftTime);
			StartCoroutine(_crafting);
		}

		/// <summary>
		/// Ends the running craft at once.
		/// </summary>
		public void Skip()
		{
			if (_crafting == null)
				return;
			StopCoroutine(_crafting);
			Crafted();
		}

		private IEnumerator Crafting(float time)
		{
			yield return new WaitForSeconds(time);
			Crafted();
		}

		private void Crafted()
		{
			_crafting = null;
			InventoryDB.inventoryDB.AddItem(craftingID, 1);
			EventManager.Instance.OnAddLog(craftingID, 1);
		}
	}
}

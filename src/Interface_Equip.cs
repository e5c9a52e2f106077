/*
 * Runs the equipment screen: a set of slots rebuilt from the equip system's current items, plus
 * its own copies of the four stat fills. Refresh empties every slot, then fills each slot that
 * matches an equipped entry. It runs on enable and after an unequip. The stat handlers are
 * subscribed only while the screen is enabled. UpdateBodyView switches between showing the slots
 * and showing the stats root.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameItems;
using GameEvents;
using MyTools.Extensions;

public class Interface_Equip : MonoBehaviour
{
	public static Interface_Equip instance;
	public EquipSlot[] slots;
	public EquipSlot weapon;

	[SerializeField]
	GameObject statsRoot;

	[SerializeField]
	Image hpImage;
	[SerializeField]
	Image eatImage;
	[SerializeField]
	Image temperatureImage;
	[SerializeField]
	Image waterImage;

	void Awake()
	{
		instance = this;
	}


	/// <summary>
	/// Every matching slot receives the item, always with count 1.
	/// </summary>
	void SetActive(EquipReference equip, int id)
	{
		foreach (EquipSlot slot in slots)
			if (slot.CheckEquipMatch(equip))
				slot.InitializeSlot(id, 1);
	}

	void OnEnable()
	{
		// Refreshing before subscribing shows the current equipment as soon as the screen opens.
		Refresh();
		EventManager.Instance.updateInterfaceEat += UpdateInterfaceEat;
		EventManager.Instance.updateInterfaceHealth += UpdateInterfaceHealth;
		EventManager.Instance.updateInterfaceTemperature += UpdateInterfaceTemperature;
		EventManager.Instance.updateInterfaceWater += UpdateInterfaceWater;
	}

	void OnDisable()
	{
		EventManager.Instance.updateInterfaceEat -= UpdateInterfaceEat;
		EventManager.Instance.updateInterfaceHealth -= UpdateInterfaceHealth;
		EventManager.Instance.updateInterfaceTemperature -= UpdateInterfaceTemperature;
		EventManager.Instance.updateInterfaceWater -= UpdateInterfaceWater;
	}

	void UpdateInterfaceEat(object sender, FloatValue fillValue)
	{
		eatImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceHealth(object sender, FloatValue fillValue)
	{
		hpImage.fillAmount = fillValue.val;
	}
	
	void UpdateInterfaceTemperature(object sender, FloatValue fillValue)
	{
		temperatureImage.fillAmount = fillValue.val;
	}

	void UpdateInterfaceWater(object sender, FloatValue fillValue)
	{
		waterImage.fillAmount = fillValue.val;
	}

	/// <summary>
	/// Emptying every slot first removes items that are no longer equipped.
	/// </summary>
	public void Refresh()
	{
		foreach (EquipSlot slot in slots)
			slot.SetEmpty(true);
		foreach (var data in EquipSystem.Instance.equipedItems)
			SetActive(data.Key, data.Value);
	}

	/// <summary>
	/// Raises the unequip event with the slot's item data, then rebuilds from the equip system's
	/// dictionary.
	/// </summary>
	public void Unequip(EquipSlot slot)
	{
		EventManager.Instance.OnUnequip(DataService.GetItemData((AllItems)slot.id));
		Refresh();
	}

	/// <summary>
	/// true shows the slots and hides the stats; false does the reverse.
	/// </summary>
	[EditorCall]
	public void UpdateBodyView(bool isEquip)
	{
		slots.Select(e => e.gameObject).ToArray().SetActiveAll(isEquip);
		statsRoot.SetActive(!isEquip);
	}
}

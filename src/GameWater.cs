using GameEvents;
using GameItems;
using UnityEngine;

/// <summary>
/// The sea. Its height is the water level; a player inside its trigger swims; with the bucket
/// in hand a tap on it gathers water (its DB_Item); the quality setting swaps its material.
/// </summary>
public class GameWater : MonoBehaviour
{
	public static GameWater instance;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		EventManager.Instance.onEquip += OnEquip;
		EventManager.Instance.unequipItem += OnUnequip;
		EventManager.Instance.setWaterMaterial += SetMaterial;
	}

	void OnDisable()
	{
		EventManager.Instance.onEquip -= OnEquip;
		EventManager.Instance.unequipItem -= OnUnequip;
		EventManager.Instance.setWaterMaterial -= SetMaterial;
	}

	void OnEquip(int id)
	{
		if (id == (int)AllItems.Bucket)
			GetComponent<DB_Item>().isPickupAble = true;
	}

	void OnUnequip(object sender, ItemData item)
	{
		// Raised for the slot that is freed; whatever leaves the hand, the bucket is gone.
		if (item.equip == EquipReference.Weapon)
			GetComponent<DB_Item>().isPickupAble = false;
	}

	void SetMaterial(Material material)
	{
		GetComponent<Renderer>().material = material;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<PlayerStats>())
			UserControl.SetSwim(true);
	}

	void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<PlayerStats>())
			UserControl.SetSwim(false);
	}
}

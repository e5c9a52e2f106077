using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameItems
{
	/// <summary>
	/// Whatever stands for an item: a pickup in the world (DB_Item), a building part (PlaceItem)
	/// or a slot of the interface (BaseSlot). Its id is the item's AllItems value. While a pickup
	/// is in reach, the icon prefab Resources/Icons/&lt;path&gt; stands above it; item sprites are
	/// Resources/Sprites/&lt;name&gt;.
	/// </summary>
	public abstract class DB_Core : MonoBehaviour, Item, Interactable
	{
		[field: SerializeField]
		public int id { get; set; }

		[field: SerializeField]
		public int count { get; set; } = 1;

		[field: SerializeField]
		public AllItems _typeItem { get; set; }

		[field: SerializeField]
		public string nameRes { get; set; }

		public virtual GameObject icon { get; set; }

		public virtual float interactTime { get { return 0; } }

		public virtual string path { get { return null; } }

		public virtual bool canInteract { get { return false; } }

		public virtual void Use()
		{
		}

		public void SpawnIcon()
		{
			if (icon == null)
				icon = SmartPool.Instance.Spawn((GameObject)Resources.Load("Icons/" + path), transform.position + Vector3.up, Quaternion.identity);
		}

		public void DespawnIcon()
		{
			if (icon == null)
				return;
			SmartPool.Instance.Despawn(icon);
			icon = null;
		}

		public InventoryDB_Record GetRecord()
		{
			return InventoryDB.inventoryDB.GetRecord(id);
		}

		public Sprite GetItemSprite()
		{
			return GetItemSprite(IdToName(id));
		}

		public static Sprite GetItemSprite(string name)
		{
			return Resources.Load<Sprite>("Sprites/" + name);
		}

		/// <summary>
		/// The first member declared with that value, so the other names after Last never stand in
		/// for an item's own name (enum ToString may pick either).
		/// </summary>
		public static string IdToName(int id)
		{
			return typeof(AllItems).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => (int)f.GetValue(null) == id).Name;
		}

		public static int ItemToId(AllItems item)
		{
			return (int)item;
		}
	}

	public static class ItemNames
	{
		public static int NameToId(this string name)
		{
			return (int)Enum.Parse(typeof(AllItems), name);
		}
	}
}

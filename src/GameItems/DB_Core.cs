using System;
using UnityEngine;

namespace GameItems
{
	/// <summary>
	/// Whatever stands for an item: a pickup in the world (DB_Item), a building part (PlaceItem)
	/// or a slot of the interface (BaseSlot). Its id is the item's AllItems value; item sprites are
	/// Resources/Sprites/&lt;name&gt;. By default it is not used by a tap.
	/// </summary>
	public abstract class DB_Core : InteractableBase, Item
	{
		[field: SerializeField]
		public int id { get; set; }

		[field: SerializeField]
		public int count { get; set; } = 1;

		[field: SerializeField]
		public AllItems _typeItem { get; set; }

		[field: SerializeField]
		public string nameRes { get; set; }

		public override GameObject icon { get; set; }

		public override string path { get { return null; } }

		public override bool canInteract { get { return false; } }

		public override void Use()
		{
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

		public static string IdToName(int id)
		{
			return ((AllItems)id).ToString();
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

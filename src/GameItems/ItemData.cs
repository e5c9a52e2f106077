using System;
using System.Linq;

namespace GameItems
{
	/// <summary>
	/// An item's row of the item data ("Items"); as event args it carries an id and a count.
	/// </summary>
	public class ItemData : EventArgs
	{
		public int id { get; set; }
		public int count { get; set; }
		/// <summary>
		/// The item's ItemTypes names, comma separated, e.g. "Weapon".
		/// </summary>
		public string types { get; set; }
		public EquipReference equip { get; set; }
		public EquipHand hand { get; set; }
		public float attackRange { get; set; }
		public int damageScores { get; set; }
		public DamageType damageType { get; set; }
		public WeaponType attackType { get; set; }
		public int eatScores { get; set; }
		public int healthScores { get; set; }
		public int waterScores { get; set; }
		/// <summary>
		/// Seconds a craft takes; for cooking, the degrees the pot loses.
		/// </summary>
		public int craftTime { get; set; }

		public ItemTypes[] itemType
		{
			get { return (types ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => (ItemTypes)Enum.Parse(typeof(ItemTypes), t)).ToArray(); }
		}

		public bool CompareItemType(ItemTypes type)
		{
			return itemType.Contains(type);
		}
	}
}

/*
 * Holds two serializable records. InventoryDB_Record is a row keyed by id through SQLite4Unity3d's
 * PrimaryKey. ItemPerson pairs an item id with the equip slot read from DataService.GetItemData.
 * The ItemPerson(int) constructor and the explicit cast from a record both fill itemID and slotID
 * this way, leaving inventoryID and userID at 0.
 */
using UnityEngine;

namespace GameItems
{
    [System.Serializable]
    public class InventoryDB_Record
    {

        #region Properties
        [SQLite4Unity3d.PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; }
        public int durability { get; set; }
        public bool pickuped { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns name without spaces, e.g. "Iron Sword" gives "IronSword"; reassigning name
        /// inside the loop does not change what foreach walks, which keeps the original string.
        /// </summary>
        public string GetName() {
            string name = this.name;
            string nonSpace = string.Empty;
            foreach (char c in name)
            {
                if (c != ' ')
                {
                    nonSpace += c;
                }

                name = nonSpace;
            }
            return name;
        }

        public override string ToString() {
            return string.Format ("[InventoryDB_Record: ItemID={0}, name={1},  count={2}, durability={3}", id, name, count, durability);
        }

        public static explicit operator GameItems.ItemPerson (InventoryDB_Record rec)
        {
            ItemPerson person = new ItemPerson();
            person.itemID = rec.id;
            person.slotID = (int)DataService.GetItemData(rec.id).equip;
            return person;
        }
        #endregion
    }
    [System.Serializable]
    public class ItemPerson
    {
        public ItemPerson(int id)
        {
            this.itemID = id;
            slotID = (int)DataService.GetItemData(id).equip;
        }
        /// <summary>
        /// Leaves every property at 0.
        /// </summary>
        public ItemPerson()
        {
            
        }
        #region Properties

        public int inventoryID { get; set; }

        public int itemID { get; set; }

        public int slotID { get; set; }
        
        public int userID { get; set; }

        #endregion

        #region Methods

        public override string ToString() {
            return string.Format ("[InventoryDB_Record: ");
        }


        #endregion
    }
}

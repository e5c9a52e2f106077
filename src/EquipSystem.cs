/*
 * Tracks which item id fills each equipment slot and keeps the inventory, the held weapon object
 * and the player's attack stats in step. Equip requests arrive through an event or by direct call;
 * any item already in the target slot is unequipped first and returned to inventory. Weapons are
 * spawned from Resources into a hand, and their durability drains through DisDurability until the
 * weapon is despawned and its slot cleared.
 */
using GameEvents;
using GameItems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class EquipSystem : MonoBehaviour
{
    static EquipSystem instance;

    public static EquipSystem Instance
    {
        get
        {
            // Falls back to a scene search when accessed before Awake has run.
            return instance ?? (instance = FindObjectOfType<EquipSystem>());
        }
    }

    [SerializeField]
    List<DB_Item> nearestDrop;

    public Transform rightHand;
    public Transform leftHand;
    
    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // These subscriptions pair with the removals in OnDisable, so a disabled system stops
        // reacting to equip events.
        EventManager.Instance.onEquip += equip;
        EventManager.Instance.unequipItem += UnequipItem;
    }

    private void OnDisable()
    {
        EventManager.Instance.onEquip -= equip;
        EventManager.Instance.unequipItem -= UnequipItem;
    }

    /// <summary>
    /// The key is the equipment slot and the value is the equipped item id, one item per slot.
    /// </summary>
    public Dictionary<EquipReference, int> equipedItems = new Dictionary<EquipReference, int>();

    private void equip(int id)
    {
        EquipItem(id);

        Interface_Equip.instance.Refresh();
    }

    public void AddDrop(DB_Item item)
    {
        nearestDrop.Add(item);
    }

    [SerializeField]
    [Tooltip("Экипированное оружие")] GameObject _weaponEquiped;

    public GameItems.DB_Item db_item;

    public void UnequipItem(object sender, ItemData equipReference)
    {
        foreach (var item in equipedItems)
        {
            if (item.Key != equipReference.equip) continue;
            // The break after this removal is needed, because changing the dictionary while
            // enumerating it would make the next step of the loop throw.
            equipedItems.Remove(item.Key);
            // Weapons go back through unEquipWeapon, which restores both the item and its
            // durability; other items return to inventory by id alone.
            if (equipReference.CompareItemType(ItemTypes.Weapon)) unEquipWeapon();
            else
            {
                UnityEngine.Debug.Log("UnequipItem" + item.Value + "");
                InventoryDB.inventoryDB.AddItem(item.Value);
            }
            break;
        }
    }

    public void EquipItem(int id)
    {

        // An id of 0 is ignored.
        if (id == 0) return;

        ItemData ItemData = DataService.GetItemData((AllItems) id);
        // Clearing the slot first keeps the Add below from throwing on a duplicate key.
        UnequipItem(this, ItemData);
        equipedItems.Add(ItemData.equip, id);
        InventoryDB.inventoryDB.RemoveItem(id);
        if (ItemData.CompareItemType(ItemTypes.Weapon)) EquipWeapon(ItemData, id);
    }

    public void EquipItemFromSave(int id)
    {

        if (id == 0) return;

        ItemData ItemData = DataService.GetItemData((AllItems)id);
        // Unlike EquipItem, this neither clears the slot nor touches inventory, so the slot must
        // be empty or Add throws.
        equipedItems.Add(ItemData.equip, id);
        if (ItemData.CompareItemType(ItemTypes.Weapon)) EquipWeapon(ItemData, id);
    }

    public void EquipWeapon(ItemData item, int id)
    {
        var targetParent = item.hand == EquipHand.Left ? leftHand : rightHand;
        
        _weaponEquiped = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(id)) as GameObject, targetParent.position, targetParent.rotation);
        db_item = _weaponEquiped.GetComponent<DB_Item>();
        db_item.isPickupAble = false;
        UnityEngine.Debug.Log("db_item id:" + db_item.id);
        PlayerAttack.instance.attackRange = item.attackRange;
        PlayerAttack.instance.addDamage = item.damageScores;
        PlayerAttack.instance.damageType = item.damageType;
        PlayerAttack.instance.weaponType = item.attackType;
        PlayerAttack.instance.anim.SetFloat("Armed", 1);
        equipedItemDurability = InventoryDB.inventoryDB.GetRecord(id).durability;

        // A stored durability of zero or below is treated as a fresh item at 300, the full value.
        if (equipedItemDurability <= 0) equipedItemDurability = 300;

        _weaponEquiped.transform.SetParent(targetParent);
        
        // Durability divided by 300 gives the bar fraction; for example, 150 shows half.
        Interface_AttackButton.instance.SetInfo(equipedItemDurability / 300, db_item.GetItemSprite());
    }

    public float equipedItemDurability;
    private IEnumerator torchDestroy;
    public void unEquipWeapon()
    {
        if (_weaponEquiped == null) return;
        PlayerAttack.instance.anim.SetFloat("Armed", 0);
        PlayerAttack.instance.addDamage = 0;
        PlayerAttack.instance.attackRange = 0;
        PlayerAttack.instance.damageType = GameItems.DamageType.Null;
        PlayerAttack.instance.weaponType = WeaponType.Null;
        InventoryDB.inventoryDB.AddItem(db_item.id, db_item.count);
        InventoryDB.inventoryDB.SetDurability(db_item.id, (int) equipedItemDurability);
        Interface_AttackButton.instance.Disable();
        SmartPool.Instance.Despawn(_weaponEquiped);
        _weaponEquiped = null;
    }

    public void DestroyWeapon()
    {
        PlayerAttack.instance.anim.SetFloat("Armed", 0);
        GameWater.instance.GetComponent<DB_Item>().isPickupAble = false;
        PlayerAttack.instance.addDamage = 0;
        PlayerAttack.instance.damageType = GameItems.DamageType.Null;
        PlayerAttack.instance.weaponType = WeaponType.Null;
        InventoryDB.inventoryDB.SetDurability(db_item.id, 0);
        equipedItems.Remove(DataService.GetItemData(db_item.id).equip);
        SmartPool.Instance.Despawn(_weaponEquiped.gameObject);
        _weaponEquiped = null;
    }

    public void DisDurability(float disDurability)
    {
        if (_weaponEquiped == null) return;
        equipedItemDurability -= disDurability;
        // Reaching zero despawns the weapon and reports the attack as finished with 0.
        if (equipedItemDurability<=0)
        {
            DestroyWeapon();
            EventManager.Instance.OnAttackComplete(0);
        }
    }
}

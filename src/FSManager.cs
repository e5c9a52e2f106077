/*
 * Keeps quick-access inventory slots in step with the inventory database. While enabled it listens
 * to two events: adding a fast slot fills the first empty entry of AllFastSlots and the
 * fastUsageSlots entry at the same index, and any item being added reloads counts from InventoryDB
 * and marks slots with no stock as inactive. The two collections are paired by index, so
 * fastUsageSlots must be at least as long as AllFastSlots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameItems;
using UnityEngine.UI;
using GameEvents;

public class FSManager : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    List<BaseSlot> AllFastSlots;               //Все слоты, находящиеся в панели быстрого доступа и использующие кастомное поведение

    [SerializeField]
    private BaseSlot[] fastUsageSlots;          // Основные ячейки, которые будут отображаться в игре

    #endregion Attributes

    #region UnityMethods

    private void OnEnable()
    {
        // Subscribing here and removing in OnDisable means the handlers run only while the panel
        // is enabled and are not added twice across enable cycles.
        EventManager.Instance.addFastSlot += AddSlotToPanel;
        EventManager.Instance.onItemAdded += RefreshFastSlots;
    }

    private void OnDisable()
    {
        EventManager.Instance.addFastSlot -= AddSlotToPanel;
        EventManager.Instance.onItemAdded -= RefreshFastSlots;
    }

    #endregion UnityMethods

    #region Methods
    private void UpdateFastUsageInventory()                     // Обновляет ячейки быстрого доступа и закрывает те, которые уже кончились в инвентаре 
    {
        foreach (BaseSlot fastSlot in AllFastSlots)
        {
            if (fastSlot.isEmpty)
                continue;
            // Empty slots are skipped before the lookup; a filled slot whose database count is
            // below one is set inactive.
            if (InventoryDB.inventoryDB.GetRecord(fastSlot.id).count < 1)
            {
                fastSlot.SetInactive(true);
            }
        }
    }

    /// <summary>
    /// The id argument is not used; every call rechecks all slots, so adding any item triggers a
    /// full refresh.
    /// </summary>
    public void RefreshFastSlots(int id)
    {
        UpdateFastUsageInventory();

        foreach (BaseSlot slot in fastUsageSlots)
        {
            // Ids of zero or below mark unassigned slots and are skipped. The rest are
            // reinitialized with the current count and then set inactive when that count is zero
            // or less, so a slot showing 0 ends up inactive.
            if (slot.id <= 0)
                continue;
            slot.InitializeSlot(slot.id, InventoryDB.inventoryDB.GetRecord(slot.id).count);
            if(InventoryDB.inventoryDB.GetRecord(slot.id).count <= 0)
            {
                slot.SetInactive(true);
            }
        }
    }

    public void AddSlotToPanel(object sender, ItemData item)
    {
        Debug.Log("[AddSlotToPanel] ");
         // An item already on any fast slot is not placed a second time.
         if (IsContains(item.id))
            return;
        foreach(BaseSlot fastUsage in AllFastSlots)
        {
            if (fastUsage.isEmpty)
            {                                                 
                // IndexOf gives this slot's position so the matching fastUsageSlots entry is
                // filled as well; if no slot is empty, the loop ends without placing the item.
                int index = AllFastSlots.IndexOf(fastUsage);                 // Если ячейка пустая, индексирует ее

                fastUsageSlots[index].SetEmpty(false);                       // Включает ячейку

                fastUsageSlots[index].InitializeSlot(item.id, item.count);   // И инициализирует данные их для отображения пользователю
                fastUsage.InitializeSlot(item.id, item.count);

                break;
            }
        }
    }

    private bool IsContains(int id)
    {
        return AllFastSlots.Any(slot => slot.id == id);
    }

    #endregion Methods
}

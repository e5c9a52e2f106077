/*
 * A quick-access slot that redraws its count on every initialization but reloads its name and
 * sprite only when the id changes, and opens the context menu for its item when activated.
 */
using UnityEngine;
using UnityEngine.UI;
using GameItems;

public class FastUsageSlot : BaseSlot
{
    public override void InitializeSlot(int id, int count)
    {
        image.color = Color.white;
        isEmpty = false;

        SetActiveCountText(true);
        this.count = count;
        if (countText != null)
            countText.text = count.ToString();

        if (this.id == id)
            return;

        this.id = id;
        _typeItem = (AllItems)id;
        nameRes = _typeItem.ToString();
        image.sprite = DB_Core.GetItemSprite(nameRes);
    }

    public override void SetActive()
    {
        GameItems.ContextMenu.Instance.SetActive(this.transform, DataService.GetItemData(id).itemType, id);
    }
}

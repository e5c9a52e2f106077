/*
 * An equipment slot tied to one EquipReference that shows an item icon by id; re-initialising with
 * the same id only resets the text and colour.
 */
using UnityEngine;
using GameItems;

[ExecuteInEditMode]
public class EquipSlot : BaseSlot
{
    public EquipReference equip;

    public bool CheckEquipMatch (EquipReference e)
    {
        if (equip == e)
            return true;
        return false;
    }

    public override void SetActive ()
    {
    }

    public override void InitializeSlot(int id, int count)
    {
        SetActiveCountText(false);
        image.color = Color.white;
        if (this.id == id)
            return;
        this.id = id;
        // The numeric id is cast straight to AllItems, and that name picks the sprite.
        _typeItem = (AllItems)id;
        nameRes = _typeItem.ToString();
        image.sprite = GameItems.DB_Core.GetItemSprite(nameRes);
    }
}

/*
 * Sets an inventory slot's item id and count, and when the slot is selected it sends the item to
 * the fast-slot event, makes this slot the active inventory slot and opens the context menu for
 * the item's type.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvents;
using GALMEZA.Patterns;

using GameItems;
public class InventorySlot : BaseSlot {
	
	public static BaseSlot lastInventory;

	public override void InitializeSlot(int id, int count){
		isEmpty = false;
		SetActiveCountText(true);
		this.count=count;
		if(countText!=null)
			countText.text = count.ToString();
		image.color = Color.white;
		// The count, its text and the colour are refreshed on every call, but the name and sprite
		// lookup is skipped when the id has not changed.
		if(this.id == id)return;
		this.id = id;
		_typeItem = (AllItems)id;
		nameRes = _typeItem.ToString();
		image.sprite = DB_Core.GetItemSprite(nameRes);
	}

	public override void SetActive(){
		if(isEmpty)return;
		EventManager.Instance.AddFastSlot(id,count);
		ChangeActive(ref lastInventory);
		GameItems.ContextMenu.Instance.SetActive(transform,DataService.GetItemData(id).itemType,id);
	}
}

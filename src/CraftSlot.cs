/*
 * Crafting-menu slot that shows an item sprite for its id and, when selected, reports itself to
 * CraftManager.
 */
using UnityEngine;
using GameItems;

public class CraftSlot : BaseSlot
{
	public static BaseSlot lastCraft;

	public override void InitializeSlot(int id, int count)
	{
		// The early return comes before the count text is set, so calls that repeat the current id
		// leave the count unchanged.
		if (this.id == id)
			return;

		countText.text = count.ToString();
		countText.gameObject.SetActive(false);
		this.id = id; 
		_typeItem = (AllItems)id;
		nameRes = _typeItem.ToString();
		image.sprite = DB_Core.GetItemSprite(nameRes);
	}

	public override void SetActive()
	{
		// lastCraft is shared by all craft slots and passed by reference, so ChangeActive can
		// replace it.
		ChangeActive(ref lastCraft);
		backGround.color = activeColor;
		CraftManager.instance.SetInfo(this);
	}
}

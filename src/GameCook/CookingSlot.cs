/*
 * Cooking-menu slot that loads its item sprite by id and forwards selection to CookingSystem.
 */
using UnityEngine;
using GameItems;

namespace GameCook
{
	public class CookingSlot : BaseSlot
	{
		public override void SetActive()
		{
			CookingSystem.instance.SetInfo(this);
		}

		public override void InitializeSlot(int id, int count)
		{
			Debug.LogWarning(id);

			if (id == 0)
			{
				Debug.LogError("id == 0");
			}

			// These resets run before the same-id return, so color and count refresh on every
			// call; only the sprite waits for an id change.
			SetActiveCountText(false);
			image.color = Color.white;
			countText.text = count.ToString();

			if (this.id == id)
				return;

			this.id = id;
			_typeItem = (AllItems)id;

			nameRes = _typeItem.ToString();
			image.sprite = DB_Core.GetItemSprite(nameRes);
		}
	}
}

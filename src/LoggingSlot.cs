/*
 * Shows one crafting result in a log: the count and the localized item name, or an upper-case fail
 * text in Russian or English when the count is zero or less. Each fill schedules Despawn three
 * seconds later, and selecting the slot highlights it and passes it to CraftManager.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvents;
using GALMEZA.Patterns;

using GameItems;
public class LoggingSlot : BaseSlot {
	
	public static BaseSlot lastCraft;
	public Text itemName;
	public override void InitializeSlot(int id, int count){
		countText.text = count.ToString();
		itemName.text = count>0 ?Localization.GetItemName( ((AllItems)id).ToString() ) : SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ru" ? "провал".ToUpper() :"fail".ToUpper();
		if(this.id != id)
		{
			this.id = id;
			_typeItem = (AllItems)id;
			image.sprite = DB_Core.GetItemSprite(_typeItem.ToString());
			nameRes = Localization.GetItemName (_typeItem.ToString ());
		}
		Invoke("Despawn",3);
	}
	
	public override void SetActive ()
	{
		
		ChangeActive(ref lastCraft);
		backGround.color = activeColor;
		CraftManager.instance.SetInfo(this);

	}
}

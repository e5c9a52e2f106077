/*
 * Handles UI localization through SmartLocalization's LanguageManager. On Start it switches to
 * British English if that culture is supported, runs the bundle check, then reapplies any language
 * saved in PlayerPrefs. Static helpers look up text by category prefix and fall back to the
 * English key. SetLocale saves the chosen language and rewrites the menu texts that still show the
 * old language's value.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Localization : MonoBehaviour {
	public static Localization instance;

	[SerializeField] private Font ru,en;

	public Text[] allTexts;

	public Transform transf;



	public bool getTexts;

	public GameObject panel;
	void Awake(){
				instance = this;
	}
	[ExecuteInEditMode]
	void Start(){
		if( LanguageManager.Instance.IsCultureSupported("en-GB") )
		{
						// Change the language to British English
						LanguageManager.Instance.ChangeLanguage("en-GB");
		}
		ПроверкаБандла();
		//ищем в PlayerPrefs
		if(PlayerPrefs.HasKey("Language"))
		{
				SetLocale(PlayerPrefs.GetString("Language"));
		}

	}
	public static string GetTutorialLane(string engName)
	{
		return GetValueWithinCategory("Tutorial.",engName);
	}
	public static string GetItemName(string engName)
	{
			return GetValueWithinCategory("Item.",engName);
	}	
	public static string GetTip(string engName)
	{
		return GetValueWithinCategory("Tips.",engName);
	}
	public static string GetTabName(string engName)
	{
		return GetValueWithinCategory("Tab.",engName);
	}		public static string GetFishingName(string engName)
	{
		return GetValueWithinCategory("Fishing.",engName);
	}
	public static string GetDescriptionLane(string engName)
	{
		return GetValueWithinCategory("Description.",engName);
	}

	/// <summary>
	/// Keys are stored as category plus key, so "Item." and "Axe" give "Item.Axe". When no such key
	/// exists, the key itself is returned, so callers always get a string they can display.
	/// </summary>
	public static string GetValueWithinCategory(string category,string key)
	{

		List<string> categoryKeys = SmartLocalization.LanguageManager.Instance.GetKeysWithinCategory(category);
		if(categoryKeys.Exists(x=>x==category+key))
			return SmartLocalization.LanguageManager.Instance.GetTextValue(categoryKeys.Find(x=>x==category+key));
		else
			return key;
	}
	public void ПроверкаБандла()
	{
		// Shows the panel when the bundle identifier matches neither of the two listed
		// identifiers.
		if(Application.bundleIdentifier != "com.renreZa.sitf" && Application.bundleIdentifier != "com.renreZa.sievolvecreativ" )
				panel.SetActive(true);
  }
	public void SetLocale(Dropdown dropdown)
	{


		SetLocale(dropdown.options[dropdown.value].text);
	}

	public  void SetLocale(string name)
	{


		PlayerPrefs.SetString("Language",name);
		string category = "Menu.";
		// Only "ru" selects the ru font, and every other language name uses en.
		Font font = name =="ru" ? ru : en;
		string oldLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		// Each Menu. key's old-language value is compared with every text in allTexts. A match
		// gets the same key's new-language value: the language is switched briefly and then
		// switched back, so later keys are still read in the old language.
		if(name!=oldLanguage)
		foreach(string key in LanguageManager.Instance.GetKeysWithinCategory(category))
		{

			string text = LanguageManager.Instance.GetTextValue(key);
			foreach(Text t in allTexts)
			{
				if(t!=null && t.text == text)
				{
						LanguageManager.Instance.ChangeLanguage(name);
						t.text = LanguageManager.Instance.GetTextValue(key);
						t.font=font;
						LanguageManager.Instance.ChangeLanguage(oldLanguage);
				}
			}
		}

		LanguageManager.Instance.ChangeLanguage(name);
	}
}

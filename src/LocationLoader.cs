/*
 * On Start it additively loads the low or high detail location scene, depending on the static
 * forceLow flag, and applies low graphics settings first when that flag is set. For a new game it
 * then raises the location-loaded event.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationLoader : MonoBehaviour {

    [SerializeField]
		public static bool forceLow = false;
    [SerializeField]
		public static bool newGame = false;
	void Start () {
		if(forceLow){
			SetSettingsLow();
		LoadScene("LowLocation");
		}
		else{
			LoadScene("HighLocation");
		}
		if(MySingleton.isNewGame)
		{
				GameEvents.EventManager.Instance.LocationLoaded();
		}
	}

	public  void LoadScene(string sceneName)
	{

		Application.LoadLevelAdditive(sceneName);
}

	private void SetSettingsLow()
	{
		
		SettingsController.Instance.SetSettings(4);
		GameEvents.EventManager.Instance.SetWaterMaterial(SettingsController.Instance.waterMaterials[0]);
		SettingsController.Instance.SetCameraFar(100);
	}
}

/*
 * One save slot in the load menu. When enabled, it stays visible only if a save file for its
 * saveID exists, and it shows that save's stored time. Its buttons either load the game scene with
 * this ID or delete the file and hide the slot.
 */
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadSlot : MonoBehaviour {
 [SerializeField]  private int saveID;
    
 [SerializeField]  private Text dataText;



	void OnEnable ()
	{
       
        Debug.Log(SaveController.GetPath() + "OnEnable".ToString());
        if (File.Exists(SaveController.GetPath() + "SaveSlot" + saveID.ToString()))
        {
            Debug.Log(SaveController.GetPath() + "SaveSlot" + saveID.ToString());
            gameObject.SetActive(true);
            dataText.text = SaveController.GetString("SaveTime",saveID);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public void Loading()
    {
        // This is set before LoadLevel so that MySingleton.saveID already holds this slot's ID
        // when the loading scene runs.
        MySingleton.saveID = saveID;
        LevelLoader.LoadLevel("island_gamescene_scenes");
    }
    public void Delete()
    {
        File.Delete(SaveController.GetPath() + "SaveSlot" + saveID.ToString());
        gameObject.SetActive(false);
    }

}

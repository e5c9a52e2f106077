/*
 * Menu helper that clears the pending level name on Awake and shows or hides the rate-us panel
 * through a static event that each enabled instance subscribes to. SetInt stores a PlayerPrefs
 * flag, ShowRateUs by default, which MySingleton checks before it raises the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;
public class MoreGames : MonoBehaviour {

   
    public static event BoolHandler	showRate;
    [SerializeField]
    private GameObject rateUsPanel;
    void Awake()
    {
        MySingleton.levelToload = string.Empty;
    }

    public static void ShowRateUs(bool state)
    {
        if (showRate != null)
            showRate(state);
    }
    void OnEnable()
    {
        showRate += ShowRatePanel;
    }
    void OnDisable()
    {
        showRate -= ShowRatePanel;
    }

    void ShowRatePanel(bool state)
    {
        rateUsPanel.SetActive(state);
    }

    
    public void SetInt(string name = "ShowRateUs")
    {
        PlayerPrefs.SetInt(name, 1);//отключить rateus
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ExitButton()
    {
        Application.Quit();

    }
}

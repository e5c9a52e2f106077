/*
 * Wraps the Appodeal ad SDK for the game. Awake publishes this component through the static
 * Instance. Start sets up interstitial, skippable and rewarded video and registers this object as
 * the rewarded-video listener. Each loaded scene named in adsLevels shows an interstitial if one
 * is ready. A rewarded request stores its reward id in the static rewartId before showing the
 * video, and onRewardedVideoFinished switches on that id to grant gold, healing, crafting or a
 * restart; in creative mode Checkcreative grants the reward at once and no ad is shown.
 */
using UnityEngine;
using AppodealAds.Unity.Api;

public class AdvertiseService : MonoBehaviour,AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    const string appKey = "YOUR_APPODEAL_APP_KEY";
    public static AdvertiseService Instance;
    public bool isTest;
    public bool precache;
    public bool dontDestoy;
    /// <summary>
    /// After each scene load, the loaded scene's name is compared with these; a match shows an
    /// interstitial.
    /// </summary>
    string[] adsLevels = new string[] { "GameScene", "TutorialEvolve" };

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    void OnLevelWasLoaded (int level)
    {
        foreach (string s in adsLevels)
        {
            if (s == Application.loadedLevelName)
            {
                ShowSkipableAds ();
            }
        }
    }

    void Initialize()
    {

        Appodeal.setTesting(isTest); //уставить на true когда отдаем на тестинг
        Appodeal.setLogging(true);
        
        Appodeal.confirm(Appodeal.SKIPPABLE_VIDEO);

        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO);

        Appodeal.setRewardedVideoCallbacks(this);
        // Only interstitial and rewarded video are cached when precache is set; skippable video is
        // not in this mask.
        if (precache)
        {
            Appodeal.cache(Appodeal.INTERSTITIAL|Appodeal.REWARDED_VIDEO);
        }
  
    }



    public void ShowNonSkipableAds()
    {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            // -1 matches no case in onRewardedVideoFinished, so finishing this video logs the
            // event but grants nothing.
            rewartId = -1;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }
    public void ShowSkipableAds()
    {
		Debug.Log("Show SkipableAds");
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }
    public void RestorePlayer()
    {
        
    }

    /// <summary>
    /// Reward id of the rewarded video being shown, read by onRewardedVideoFinished; it is not
    /// reset after a reward, so it keeps its last value until the next show.
    /// </summary>
    static public int rewartId = -1;

    /// <summary>
    /// Returns true when creative mode is on, after granting ids 2 to 5 directly; id 1 or any other
    /// id grants nothing here but still returns true, so ShowRewardedVideo shows no ad.
    /// </summary>
    bool Checkcreative(int id)
    {
        if (MySingleton.isCreative)
        {
            switch (id)
            {
                case 2:
                    PlayerStats.instance.HealUp();
                    break;
                case 3:
                    GameItems.CraftManager.instance.Skip();
                    break;
                case 4:
                    GameItems.CraftManager.instance.ForceCraft();
                    break;
                case 5:
                    PlayerStats.instance.SetDefaultStats();
                    PlayerStats.instance.SetDefaultPosition();
                    SaveController.instance.GameOver(false);
                    break;
            }
        }

        return MySingleton.isCreative;
    }

    public void ShowRewardedVideo(int id)
    {
        if (Checkcreative(id))
            return;
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            rewartId = id;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {
            // No rewarded video is loaded, so the player gets an error dialog with only a cancel
            // action, and rewartId keeps its old value.
            ErrorDialog.Instance.SetError (ErrorDialog.ErrorType.RewardNotReady, ErrorDialog.ActionType.onlyCansel);
        }
    }


    #region IRewardedVideoAdListener Members

    /// <summary>
    /// The load, load-failure, shown and closed events are required by the listener interface and
    /// do nothing here.
    /// </summary>
    public void onRewardedVideoLoaded()
    {

    }

    public void onRewardedVideoFailedToLoad()
    {

    }

    public void onRewardedVideoShown()
    {

    }

    public void onRewardedVideoFinished(int amount, string name)
    {

        MySingleton.Instance.googleAnalytics.LogEvent("Default Category", "onRewardedVideoFinished " + rewartId, "RewardedAds", 1);
        // Ids 1 to 5 grant rewards; -1 from ShowNonSkipableAds and any other id fall through with
        // no reward.
        switch (rewartId)
        {
            case 1:
                GameEvents.EventManager.Instance.AddGold(5);
                break;
            case 2:
                PlayerStats.instance.HealUp();
                break;
            case 3:
                GameItems.CraftManager.instance.Skip();
                break;
            case 4:
                GameItems.CraftManager.instance.ForceCraft();
                break;
            case 5:
                PlayerStats.instance.SetDefaultStats();
                PlayerStats.instance.SetDefaultPosition();
                SaveController.instance.GameOver(false);
                break;
        }
    }

    public void onRewardedVideoClosed()
    {
    }
    #endregion
}

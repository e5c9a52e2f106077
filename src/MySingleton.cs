/*
 * Holds game-wide state: compile-time build switches and static fields that carry values between
 * scenes, such as the save ID, the new-game and creative flags and the level name. A single
 * instance is found or created on demand and kept across scene loads. Awake starts analytics,
 * records the first launch, requests the rate-us panel on later launches and forces low settings
 * on devices with little memory. An inspector toggle writes a sample table structure to XML.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using static GALMEZA.Patterns.Base;

public class MySingleton : MonoBehaviour
{
		public const bool isPremium = false;
		public const bool isDevbuild = false;
		public const bool isAmazon = false;
		public const bool isTest = false;
		public const bool isFly = false;
		public const bool isSkipTutorial = false;

	public const string FIRST_LAUNCH_KEY= "FirstLaunch";



		public static bool isCreative = false;
    public bool isGameOver = false;

    private Transform playerTransform;
		private GameObject playerGameObject;
		public static Image fillIndicator;
		public static string levelToload="";
		public bool isNight;
		public bool isPlayerInside = false;
		public float senstitivity;
    bool Shown = false;
	
	public static bool SkipCraft;
		
	public static bool isLoadOnStart;
	[SerializeField] public static int saveID;
[SerializeField] public static bool isNewGame;
    private static MySingleton instance = null;
		public AndroidGoogleAnalytics googleAnalytics;


		public float masterVolume = 1.0f;
	[SerializeField]private bool exportl = false;
    /// <summary>
    /// Searches the scene for an existing MySingleton first and creates a GameObject named
    /// Singleton only when none is found. Either way, the instance is marked DontDestroyOnLoad on
    /// every access.
    /// </summary>
    public static MySingleton Instance
    {
        get
        {

            if (instance == null) 
			
                instance = FindObjectOfType<MySingleton>();

            if (instance == null)
            {
                GameObject go = new GameObject("Singleton");
                instance = go.AddComponent<MySingleton>();
                Debug.Log("[Creating Singleton].");
            }


            DontDestroyOnLoad(instance);

            return instance;
        }
    }
		void Awake(){
				googleAnalytics= gameObject.AddComponent<AndroidGoogleAnalytics>();
			googleAnalytics.StartSession();
			// The first launch shows no rate-us prompt, because the key is written only below.
			// Later launches show it until ShowRateUs has been stored.
			if(PlayerPrefs.HasKey(FIRST_LAUNCH_KEY) && !PlayerPrefs.HasKey("ShowRateUs"))
			MoreGames.ShowRateUs(true);
			if(!PlayerPrefs.HasKey(FIRST_LAUNCH_KEY))
			{
				Debug.LogWarning(FIRST_LAUNCH_KEY);
				PlayerPrefs.SetInt(FIRST_LAUNCH_KEY,1);
				googleAnalytics.LogEvent("Default Category",FIRST_LAUNCH_KEY,FIRST_LAUNCH_KEY,1);
			}
			AdsOnGameStart();
			// systemMemorySize is in megabytes, so devices under 800 MB get forceLow, which
			// LocationLoader reads to pick the low location.
			if(SystemInfo.systemMemorySize < 800)//на всякий случай
			{
				LocationLoader.forceLow=true;
    						googleAnalytics.LogEvent("SettinsCore", "forceLow = true", "SystemInfo.systemMemorySize < 1000", 1);//ЛОГГИРРОВАНИЕ
			}

		}
		void OnApplicationQuit(){
				if(googleAnalytics)
						googleAnalytics.StopSession();
		}
		void OnLevelWasLoaded(int level)
		{
				// Entering the MainMenu scene resets the quality level to 1.
				if(Application.loadedLevelName == "MainMenu")
				     QualitySettings.SetQualityLevel(1);

		}
		public void AdsOnGameStart()
		{

		}
	

				void Update()
				{
					// exportl is cleared before the write, so ticking it in the inspector writes
					// the file once.
					if(exportl)
					{
						exportl=!exportl;//обоработка однократная
						
						string path = Application.streamingAssetsPath+"/DBStuctXML.xml";
						
						List<DatabaseStuct> items = new List<DatabaseStuct>();
						items.Add(new DatabaseStuct("table"));
						XmlSerial.WriteXml(path, items);
						Debug.Log(Application.streamingAssetsPath);
					}

				}
				
				[Serializable]

				public class DatabaseStuct
				{
						//https://forum.unity.com/threads/c-database-or-what.99547/
						
						public string tableName = "test";
						public List<Fields> fields = new List<Fields>();
						
						public DatabaseStuct(){}
						public DatabaseStuct(string tablename)
						{
								tableName=tablename;
						}
				}
				[Serializable]
				public class Fields
				{
						
						
						public int id =0;
						public string name = "test";
						public int count = 1;
	public Fields(){}
	public override string ToString ()
	{
		return string.Format("id = {0} , name = {1} ,count = {2}",id,name,count);
	}
				}

}

/*
 * Starts the game as a scene singleton. Awake sets portrait rotation, forces the config to load,
 * copies the debug flag and creates the player, whose init callback starts resource loading. When
 * resources finish, it builds the price manager, loads the slots screen, starts timers and creates
 * persistent objects for billing, ads and localization. Start separately checks Firebase
 * dependencies, tries to fix them when they are lacking, and sets remote config defaults once they
 * are available. The static accessors read through instance, so they need Awake to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Firebase.RemoteConfig;
using Firebase;

/// <summary>
/// GameWorld
/// </summary>
public class World : MonoBehaviour
{
	public string current_config_name="default";
    public static World instance;

    public static Player player;

    public bool debug=false;

	DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    bool appLovinInited;

    PriceManager m_priceManager; 
    public static PriceManager priceManager
    {
        // Null until resources have loaded, because m_priceManager is only set in OnResLodaded.
        get { return instance.m_priceManager; }
    }

    public Font m_game_font;
    public static Font GameFont
    {
        get { return World.instance.m_game_font; }
    }

    public UIAtlas m_game_atlas;
    public static UIAtlas GameAtlas
    {
        get { return World.instance.m_game_atlas; }
    }

    public Transform spinner;

    void Awake()
    {
        InitPortraitSupport();

        // Reading the config singleton here makes the config resource load before later code uses
        // it.
        PriceManager t = GameConfData.Instance.m_priceManager;
        Utils.debug = debug;
               
        instance = this;

        player = new PlayerMobile();
        // OnPlayerInited continues the start-up chain once the player is ready.
        player.init(OnPlayerInited);		
    }

    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value == true ? 1 : 0);
    }

    public static bool GetBool(string name)
    {
        // A missing key reads as 0, so only a stored 1 counts as true.
        return PlayerPrefs.GetInt(name) == 1 ? true : false;
    }

    void Start()
    {
		
			dependencyStatus = FirebaseApp.CheckDependencies();
			if(dependencyStatus != DependencyStatus.Available)
			{
				// The continuation runs after the async fix finishes, possibly off the main
				// thread, and checks again before initializing.
				FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
					// If they haven't been fixed, there's nothing more we can do. The app 
					// should run in a reduced capacity or modal dialog can be shown.
					dependencyStatus = FirebaseApp.CheckDependencies();
					// If they are all available, Firebase is ready for use.
					if (dependencyStatus == DependencyStatus.Available)
					{
						InitializeFirebase();
					}
					else
					{
						Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
					}
				});
			}
			else
			{
				InitializeFirebase();
			}		
    }


	void InitializeFirebase() 
	{
		Dictionary<string, object> defaults = new Dictionary<string, object>();
		// WinChance falls back to 1 for any lookup that has no fetched value.
		defaults.Add("WinChance", 1);
		FirebaseRemoteConfig.SetDefaults(defaults);

		Debug.Log("RemoteConfig configured and ready!");
	}


    void OnPlayerInited(object sender, EventArgs e)
    {
        // Subscribed before StartLoad, so a completion raised during that call is not missed.
        ResourcesManager.OnResourcesLoaded += OnResLodaded;

        ResourcesManager.instance.StartLoad();
    }



    void OnResLodaded()
    {
        // A new PriceManager, separate from the one held by GameConfData.
        m_priceManager = new PriceManager();
        
		
		
		ScreenManager.load_screen(EScreen.slots);

        TimerManager.StartTimers(this.gameObject);

       

        InitComponents();
    }

    /// <summary>
    /// On resume the rotation settings are applied again with the current AllowAutorotation result.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            InitPortraitSupport();
        }
    }

    void InitPortraitSupport()
    {
        bool allowAutorotation = false;
        allowAutorotation = AndroidRotationLockUtil.AllowAutorotation();
        Screen.autorotateToPortrait = true;
        // Upright portrait is always allowed, upside-down only when AllowAutorotation returns
        // true, and landscape never.
        Screen.autorotateToPortraitUpsideDown = allowAutorotation;
        //unity bug
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
    }

    void InitComponents()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        //<<OpenIAB
        if (GameObject.Find("OpenIAB") == null)
        {
            // Each persistent object is created only when no object of that name exists, so a
            // scene reload does not duplicate it.
            GameObject adsManager = new GameObject("OpenIAB");
            adsManager.AddComponent<OpenIABSlots>();
            DontDestroyOnLoad(adsManager);
        }
        if (GameObject.Find("OpenIABEventManager") == null)
        {
            GameObject adsManager = new GameObject("OpenIABEventManager");
            adsManager.AddComponent<OpenIABEventManager>();
            DontDestroyOnLoad(adsManager);
        }
        //>>OpenIAB

        if (GameObject.Find("GoogleAds") == null)
        {
            GameObject googleAds = new GameObject("GoogleAds");
            googleAds.AddComponent<GoogleAdsHandler>();
            DontDestroyOnLoad(googleAds);
        }
         
        if (GameObject.Find("AdsManager") == null)
        {
            GameObject googleAds = new GameObject("AdsManager");
            googleAds.AddComponent<AdsManager>();
            DontDestroyOnLoad(googleAds);
        }

        BannerController.Init();

        //добавляем мобайл локализацию        
        if (GameObject.Find("Localization") != null)
        {
            DontDestroyOnLoad(GameObject.Find("Localization"));
        }
        // English loads its own file; every other language loads the other file under
        // Localizations.
        if (Localization.language == "English")
        {
            Localization.Load(Resources.Load("Localizations/English") as TextAsset);
        }
        else
        {
            Localization.Load(Resources.Load("Localizations/Русский") as TextAsset);
        }

    }

    public static void ShowSpinner()
    {
        // Needs Awake to have run and spinner to be assigned in the inspector.
        instance.spinner.gameObject.SetActive(true);
    }

    public static void HideSpinner()
    {
        instance.spinner.gameObject.SetActive(false);
    }
}

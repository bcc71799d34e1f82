/*
 * Loads and shows AdMob interstitial, rewarded video and banner ads, limiting rewarded views per
 * day and keeping ad settings in PlayerPrefs. Awake restores the saved settings, and Start
 * requests the first interstitial and the first rewarded ad. The SDK load callbacks put Admob into
 * the remaining-advertiser lists, which the show methods check and empty. Closing an ad requests a
 * fresh one. Update watches a stored reset time; when it passes, Update zeroes the view counter
 * and starts a download whose settings are saved for the next Awake.
 */
using GoogleMobileAds.Api;
using OnePF;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Static readonly initializers run when the class is first used, so GameConfData.Instance must
    /// already exist before any AdsManager member is touched.
    /// </summary>
    private static readonly string BANNER_AD_UNIT_ID = GameConfData.Instance.m_AndroidAdMobBanner;

    private static readonly string INTER_AD_UNIT_ID = GameConfData.Instance.m_AndroidAdMobInter;

    private static readonly string REWARD_AD_UNIT_ID = GameConfData.Instance.m_AndroidAdMobRewarded;

    /// <summary>
    /// Each list holds Admob at most once. Load handlers add it and show methods remove it, so a
    /// non-empty list means a loaded ad that has not been shown yet.
    /// </summary>
    private static List<AdsRate.Advertisers> remainingVideoAdvertisers = new List<AdsRate.Advertisers>();
    public static List<AdsRate.Advertisers> remainingRewardedVideoAdvertisers = new List<AdsRate.Advertisers>();
    private static List<AdsRate.Advertisers> remainingStaticAdvertisers = new List<AdsRate.Advertisers>();

	/// <summary>
	/// PlayerPrefs key counting rewarded views since the last daily reset; it is compared against
	/// limitPerDay.
	/// </summary>
	public const string TIMES_VIEW = "timesview";
	/// <summary>
	/// The stored value is a DateTime.ToBinary result written as a string.
	/// </summary>
	private const string AVALIBLE_REWARDED_TIME = "avalible_rewarded_time";

	private const string REWARDED_VIDEO_ADS = "rewarded_video_ads";
	private const string STATIC_ADS = "static_ads";
	private const string VIDEO_ADS = "video_ads";

	private const string LOBBY_INTERSTITIAL_CHANCE = "lobby_interstitial_chance";
	private const string LOBBY_INTERSTITIAL = "lobby_interstitial";
	private const string INTERSTITIAL_ON_OPEN = "interstitial_on_open";
	private const string DAILY_REWARDED_LIMIT = "daily_rewarded_limit";

	public static int lobbyInterstitialChance;
	public static int lobbyInterstitial;
	public static bool interstitialOnOpen;

	public bool IsWatchForVideo = false;

	/// <summary>
	/// The cap on rewarded views per day; it is 10 until the remote settings supply another value.
	/// </summary>
	public static int limitPerDay;
	private static bool incentivizedVungle;
	private DateTime nextRewoardAvalibleTime;

	/// <summary>
	/// These are restored in Awake and replaced and saved by loadJson; no other code in this class
	/// reads them.
	/// </summary>
	private static JSON rewardedVideoAds;
	private static JSON videoAds;
	private static JSON staticAds;

	private static BannerView bannerView;
	private static InterstitialAd interstitialAd;
	private static RewardBasedVideoAd rewardBasedVideo;

	public static AdsManager Instance;

    private void Awake()
	{
		AdsManager.Instance = this;

		// These defaults apply until loadJson has saved remote values: no interstitial on open,
		// lobby value 0, chance 100, limit 10.
		AdsManager.interstitialOnOpen = (PlayerPrefs.GetInt ("interstitial_on_open", 0) == 1);
		AdsManager.lobbyInterstitial = PlayerPrefs.GetInt ("lobby_interstitial", 0);
		AdsManager.lobbyInterstitialChance = PlayerPrefs.GetInt ("lobby_interstitial_chance", 100);
		AdsManager.limitPerDay = PlayerPrefs.GetInt ("daily_rewarded_limit", 10);

		// The "{}" default gives an empty JSON object when nothing has been stored yet.
		rewardedVideoAds = new JSON (PlayerPrefs.GetString ("rewarded_video_ads", "{}"));
		videoAds = new JSON (PlayerPrefs.GetString ("video_ads", "{}"));
		staticAds = new JSON (PlayerPrefs.GetString ("static_ads", "{}"));
	}

	private void Start()
	{
        RequestInterstitial();
        RequestRewarded();
    }

    #region HIDE/SHOW
    public static bool isOpen = false;
    #endregion

    #region REWARD

    private void RequestRewarded()
    {
        // The SDK returns the same rewarded object on every call. The flag stops handlers from
        // being added again on each reload, which would otherwise run the reward handler once per
        // registration.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, REWARD_AD_UNIT_ID);
        if (!rewardBasedEventHandlersSet)
        {
            rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardFailedToLoad;
            rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
            rewardBasedEventHandlersSet = true;
        }
    }

    private void RequestInterstitial()
    {
        // Each request builds a new InterstitialAd, so its handlers must be attached to that new
        // object every time.
        interstitialAd = new InterstitialAd(INTER_AD_UNIT_ID);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);

        interstitialAd.OnAdClosed += this.HandleAdClosed;
        interstitialAd.OnAdLoaded += this.HandleAdLoaded;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Reloading on close keeps the next rewarded ad ready.
        RequestRewarded();
    }

    public void HandleRewardFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load only logs. Admob stays out of the rewarded list, so ShowRewardedVideo
        // locks the button instead of showing an ad.
        Debug.LogError("HandleRewardFailedToLoad event received: " + args.Message);
    }

    private void OnDestroy()
    {  
        // Only the current interstitial and rewarded objects are detached here.
        interstitialAd.OnAdClosed -= this.HandleAdClosed;
        rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardFailedToLoad;
        interstitialAd.OnAdLoaded -= this.HandleAdLoaded;
        rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
    }

    /// <summary>
    /// Clears IsWatchForVideo and forces the watch-video locker shut. The cast assumes the current
    /// screen is a ScreenSlots.
    /// </summary>
    private void lockRewardedButton()
    {
        IsWatchForVideo = false;
        ScreenBase screen = ScreenManager.get_current_screen();
        if (screen != null)
        {
            ScreenSlots screenSlots = (ScreenSlots)screen;
            screenSlots.watchVideoLocker.stayLocked = true;
            screenSlots.watchVideoLocker.Lock();
        }
    }

    private static void RewardPlayer()
    {
        // The prize is 40000 coins until loadJson stores the remote prize times 20; for example, a
        // remote value of 2000 gives 40000.
        World.player.update_monets(PlayerPrefs.GetInt("rewarded_prize", 40000));
        SoundManager.PlayFX("sfx_alchemy_game_over");
    }
    #endregion REWARD

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // A loaded ad is marked available even when the limit is reached, but the button only
        // unlocks below the limit. For example, with a limit of 10 and 10 views, the method
        // returns here.
        if (!remainingRewardedVideoAdvertisers.Contains(AdsRate.Advertisers.Admob))
        {
            remainingRewardedVideoAdvertisers.Add(AdsRate.Advertisers.Admob);
        }

        if (PlayerPrefs.GetInt("timesview", 0) < AdsManager.limitPerDay)
        {
            IsWatchForVideo = true;
        }
        else return;

        WindowData activeWind = WindowManager.current_window;
        ScreenBase screen = ScreenManager.get_current_screen();
        if (screen != null)
        {
            ScreenSlots screenSlots = (ScreenSlots)screen;
            screenSlots.watchVideoLocker.stayLocked = false;
            // stayLocked is cleared in either case, but Unlock runs only while
            // UISlotController.isPlaying is false.
            if (!UISlotController.isPlaying)
            {
                screenSlots.watchVideoLocker.Unlock();
            }
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The counter rises once for every reward event, before the coins are added.
        PlayerPrefs.SetInt(TIMES_VIEW, PlayerPrefs.GetInt(TIMES_VIEW, 0) + 1);
        RewardPlayer();
    }

    #region ADS HANDLER
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
        // One interstitial load fills both lists. Whichever of ShowStatic or ShowVideo runs first
        // shows the ad, and the other list still holds Admob afterwards.
        if (!remainingStaticAdvertisers.Contains(AdsRate.Advertisers.Admob))
        {
            remainingStaticAdvertisers.Add(AdsRate.Advertisers.Admob);
        }
        if (!remainingVideoAdvertisers.Contains(AdsRate.Advertisers.Admob))
        {
            remainingVideoAdvertisers.Add(AdsRate.Advertisers.Admob);
        }
    }


    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");

        RequestInterstitial();
    }
    #endregion

    private void Update()
	{
		// When the key is missing, the default is now, so the first frame treats the reset as due.
		// After the reset, the next reset falls one day later, for example 10:00 today becomes
		// 10:00 tomorrow.
		long ticks = Convert.ToInt64 (PlayerPrefs.GetString ("avalible_rewarded_time", System.DateTime.Now.ToBinary ().ToString ()));
		nextRewoardAvalibleTime = DateTime.FromBinary (ticks);

		if (nextRewoardAvalibleTime <= System.DateTime.Now)
		{
			PlayerPrefs.SetInt ("timesview", 0);
			PlayerPrefs.SetString ("avalible_rewarded_time", System.DateTime.Now.AddDays (1.0).ToBinary ().ToString ());

			StartCoroutine (loadJson ());
		}
	}

	#region SHOW
	public static void ShowRewardedVideo()
	{
        // The button locks when the daily count has reached the limit or no rewarded ad is loaded.
        if (PlayerPrefs.GetInt("timesview", 0) >= AdsManager.limitPerDay || remainingRewardedVideoAdvertisers.Count == 0)
        {
            Instance.lockRewardedButton();
            return;
        }
            
        // Admob is removed before Show, so a second call finds an empty list until the next load
        // refills it.
        remainingRewardedVideoAdvertisers.Remove(AdsRate.Advertisers.Admob);
        rewardBasedVideo.Show();
		WindowManager.current_window.hide ();
    }

	public static void ShowStatic()
	{
        // The "disable ads" world flag suppresses interstitials and banners but not rewarded
        // video.
        if (World.GetBool("disable ads")) return;
        if (remainingStaticAdvertisers.Count == 0) return;
        remainingStaticAdvertisers.Remove(AdsRate.Advertisers.Admob);
        interstitialAd.Show();
    }

	public static void ShowVideo()
	{
        if (World.GetBool("disable ads")) return;
        if (remainingVideoAdvertisers.Count == 0) return;
        remainingVideoAdvertisers.Remove(AdsRate.Advertisers.Admob);
        interstitialAd.Show();
    }
	#endregion

	#region BANNER
	/// <summary>
	/// The first ShowBanner call only creates and loads the banner and then returns; later calls
	/// show it.
	/// </summary>
	private static void LoadBanner()
	{
        bannerView = new BannerView(BANNER_AD_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);

		isLoadBanner = true;
	}

	public static void ShowBanner()
	{
		if (World.GetBool("disable ads")) return;
		if (!isLoadBanner)
		{
			LoadBanner();
			return;
		}

        bannerView.Show();
	}

	public static void HideBanner()
	{
		// The null check lets HideBanner run before any banner has been created.
		if (bannerView != null)
        {
            bannerView.Hide();
		}
    }
	#endregion

	/// <summary>
	/// Fetches remote ad settings, copies them into the static fields, and saves them to
	/// PlayerPrefs so the next Awake restores them.
	/// </summary>
	private IEnumerator loadJson()
	{
		string platform = string.Empty;
		string package = string.Empty;

		platform = "Android";
		package = GameConfData.Instance.m_BundleAndroid;

		string url = "https://otherapps.example/ads2.json?platform=" + platform + "&package=" + package + "&ad_type=apps_list";

		WWW www = new WWW (url);

		yield return www;

		// On a network error the stored settings stay as they are until the next daily reset
		// starts another download.
		if (!string.IsNullOrEmpty (www.error))
		{
			Debug.Log (www.error);
			yield break;
		}

		JSON json = new JSON (www.text);
		JSON preferences = json.ToJSON ("preferences");

		lobbyInterstitial = preferences.ToInt ("lobby_interstitial");

		interstitialOnOpen = preferences.ToBoolean ("interstitial_on_open");
		lobbyInterstitialChance = preferences.ToInt ("lobby_interstitial_chance");

		staticAds = preferences.ToJSON ("static_ads");
		videoAds = preferences.ToJSON ("video_ads");
		rewardedVideoAds = preferences.ToJSON ("rewarded_video_ads");

		limitPerDay = preferences.ToInt ("daily_rewarded_limit");

		// The prize is saved already multiplied by 20; RewardPlayer reads it unchanged.
		PlayerPrefs.SetInt ("rewarded_prize", preferences.ToInt ("rewarded_prize") * 20);
		PlayerPrefs.SetInt (Player.AD_EVERY_SPIN, preferences.ToInt("spin_ad"));

		// Saving these values lets Awake restore them on the next launch without a download.
		PlayerPrefs.SetInt ("daily_rewarded_limit", AdsManager.limitPerDay);

		PlayerPrefs.SetInt ("interstitial_on_open", AdsManager.interstitialOnOpen ? 1 : 0);
		PlayerPrefs.SetInt ("lobby_interstitial", lobbyInterstitial);
		PlayerPrefs.SetInt ("lobby_interstitial_chance", AdsManager.lobbyInterstitialChance);

		PlayerPrefs.SetString ("static_ads", AdsManager.staticAds.serialized);
		PlayerPrefs.SetString ("video_ads", AdsManager.videoAds.serialized);
		PlayerPrefs.SetString ("rewarded_video_ads", AdsManager.rewardedVideoAds.serialized);
	}

	/// <summary>
	/// LoadBanner sets this flag and no code here clears it, so the banner is created only once.
	/// </summary>
	private static bool isLoadBanner = false;

    
    /// <summary>
    /// This is an instance field, so a new AdsManager adds its rewarded handlers again even though
    /// the SDK object is shared.
    /// </summary>
    bool rewardBasedEventHandlersSet = false;
}

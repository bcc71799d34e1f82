/*
 * Wraps an Android notification plugin through AndroidJavaClass static calls, always under
 * notification id 1. Awake creates the class handle, and each call does nothing while it is null.
 * Start cancels the pending notification, and quitting schedules one for the player's next bonus
 * time. notificationAdded stops it being scheduled twice in one run.
 */
using UnityEngine;

public class NotificationUtils : MonoBehaviour 
{
    private static AndroidJavaClass _utils;

    void Awake()
    {
        _utils = new AndroidJavaClass("net.agasper.unitynotification.UnityNotificationManager");
    }
	
	void Start () 
	{
        RemoveNotification(); 
	}

	void OnApplicationQuit()
	{
		StartNotification();
	}

	private static bool notificationAdded = false;

	public static void StartNotification()
	{
		if(notificationAdded)
			return;
		
		notificationAdded = true;

		Player player = World.player;
		string message = Localization.Get("text_notification_bonus");
		// Fills in double the stored rewarded_prize, e.g. 80000 when unset.
		message = message.Replace("&value", string.Format("{0:0}", PlayerPrefs.GetInt("rewarded_prize", 40000) * 2));
		AddNotification((long)player.get_next_bonus_time().Subtract(System.DateTime.Now).TotalSeconds, GameConfData.Instance.m_AppName, message, new Color32(183, 28, 28, 255), true, "get_bonus", true, true, "app_icon", "image_1024");
	}
	
	public static void RemoveNotification()
	{
        if(_utils != null)
        {
            _utils.CallStatic("CancelNotification", 1);
		}
	}
	
	public static void AddNotification(long afterSeconds, string title, string message, Color32 bgColor,
	                                   bool sound = true, string soundName = "",
	                                   bool vibrate = true, bool lights = true,
	                                   string bigIcon = "", string bigImage = "")
	{
        if(_utils != null)
        {
            // Seconds become milliseconds. The color packs as 0xRRGGBB: (183, 28, 28) gives
            // 183·65536 + 28·256 + 28 = 12000284.
            _utils.CallStatic("SetNotification", 1, afterSeconds * 1000, title, message, message, sound? 1 : 0, soundName, vibrate? 1 : 0, lights? 1 : 0,
			                 bigIcon, bigImage, "notify_icon_small", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b);
		}
	}
	
	public static void OpenInMarket(string packageName)
	{
        // Opens the package's Google Play store page.
        Application.OpenURL("https://play.google.com/store/apps/details?id="+packageName);
	}
	
	public static string getPackageName()
	{
		return GameConfData.Instance.m_BundleAndroid;
	}
	
	public static string getVersionCode()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayerNativeActivity"))
		{
			// Reads the version code through a static call on the Java activity class.
			return jc.CallStatic<string>("getMyVersionCode");
		}
	}
}

/*
 * Decides whether the promo button can be shown from images already cached on disk, or starts a
 * PromoCacher to fetch the feed and images again. The cache is reused only while the file count
 * reaches the last stored request size and the timer has not run out. When the cacher raises
 * OnPromoReady, the subscribed handler enables the button.
 */
using System;
using UnityEngine;
using System.Linq;
using System.IO;
using OnePF;

[System.Reflection.Obfuscation(Exclude = true)]
public class PromoController : MonoBehaviour
{
	public const int PROMO_HOURS = 24;

	/// <summary>
	/// Set in Start; PromoCacher and PromoItem build file paths from it, so they rely on Start
	/// having run first.
	/// </summary>
	public static string FullPath;
	public static readonly string Extension = ".data";
	public static readonly string TIMER_KEY = "PromoTimer";
	public static readonly string REQUEST_SIZE_KEY = "PromoRequestSize";
	public static readonly string HAS_NEW_APPS = "ShowNewLabel";

	private static string base_url = "http://apps-feed-two.example/ads2.json";

	public static OnePF.JSON[] promos_array;
	public static OnePF.JSON[] dev_apps_array;
	
	public GameObject button_promo;
	bool show_new;
	string[] files;

	void OnEnable()
	{
		PromoCacher.OnPromoReady += SetButtonEnable;
	}

	void OnDisable()
	{
		PromoCacher.OnPromoReady -= SetButtonEnable;
	}

	void Start()
	{
		FullPath = Application.persistentDataPath + Path.DirectorySeparatorChar + "promo" + Path.DirectorySeparatorChar;
		button_promo.SetActive(false);
		Init();
	}
	
	public void Init()
	{
		if (!Directory.Exists(FullPath))
		{
			Directory.CreateDirectory(FullPath);
		}
		files = Directory.GetFiles(FullPath).Where(x => x.EndsWith(Extension)).ToArray();
		
		// With no stored request size GetInt returns 0 and the file check passes, but an absent
		// timer counts as expired, so a first run still goes to the cacher.
		if (files.Length >= PlayerPrefs.GetInt(REQUEST_SIZE_KEY) && button_promo != null && !TimerPassed())
		{
			SetButtonEnable();
		}
		else
		{
			// The cacher sits on its own object that survives scene loads and destroys itself when
			// done.
			GameObject promo_cacher = new GameObject("Temp promo cacher");
			DontDestroyOnLoad(promo_cacher);
			promo_cacher.AddComponent<PromoCacher>().Cache(base_url);
		}
	}
	
	bool TimerPassed()
	{
		string str = PlayerPrefs.GetString(TIMER_KEY, string.Empty);
		if (str.Length <= 0)
		{
			return true;
		}
		// TIMER_KEY holds the expiry as DateTime.ToBinary, written by PromoCacher as now plus
		// PROMO_HOURS; a zero or negative difference counts as expired.
		double val = long.Parse(str) - System.DateTime.Now.ToBinary();
		return val <= 0;
	}
	
	void SetButtonEnable()
	{
		button_promo.SetActive(true);
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	void OpenPromo()
	{
		WindowManager.show_window(EGameWindow.wnd_promo);
	}
}

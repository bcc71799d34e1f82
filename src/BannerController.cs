using System.Collections;
using System;
using UnityEngine;
using OnePF;
using System.Collections.Generic;



public class Banner
{
	public string name = string.Empty;
	public string url = string.Empty;
	public string img = string.Empty;

	public Texture2D texture;
	public bool complit;

	EventHandler parent_callback;
		
	public Banner(JSON jsonBanner)
	{
		if (jsonBanner.fields.ContainsKey("promo"))
		{
			JSON json = jsonBanner.ToJSON("promo");
			if (json.fields.ContainsKey("name"))
			{
				name = WWW.UnEscapeURL(json.ToString("name"));
			}
			if (json.fields.ContainsKey("img"))
			{
				img = WWW.UnEscapeURL(json.ToString("img"));
			}
			if (json.fields.ContainsKey("url"))
			{
				url = WWW.UnEscapeURL(json.ToString("url"));
			}
		}
	}
	
	public void LoadBanner(EventHandler callback)
	{
		parent_callback = callback;
		if (string.IsNullOrEmpty(img))
		{
			if (parent_callback != null)
			{
				parent_callback(null, null);
			}
			return;
		}
		WebTextureDownloader.Download(img, OnBannerDownloaded);
	}

	void OnBannerDownloaded(object sender, EventArgs e)
	{
		if (sender is Texture2D)
		{
			texture = (Texture2D)sender;
			complit = true;
		}
		if (parent_callback != null)
		{
			parent_callback(null, null);
		}

	}

	public void show()
	{
		WindowManager.show_window(EGameWindow.wnd_banner, this);
	}
}

public class BannerController : MonoBehaviour
{
	static string base_url = "http://apps-feed-one.example/ads.json";


	bool inited = false;
	public static BannerController _instance;
	public static List<Banner> bannerList = new List<Banner>();
	int counter;
	internal bool banner_was_show = false;

	public static void Init()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("Banners");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<BannerController>();
			_instance.StartCoroutine("WebRequest");
		}
	}

	IEnumerator WebRequest()
	{
		string platform = string.Empty;
		platform = "Android";
#if UNITY_IPHONE
		
		platform = "iPhone";
#endif
		string url = base_url + "?platform=" + platform + "&package=" + NotificationUtils.getPackageName() + "&ad_type=popup_banner";
		
		if (Utils.debug)
			Debug.LogWarning("url ==== " + url);
		WWW w = new WWW(url);
		yield return w;
		if (w.error == null)
		{
			CreateBannerList(w.text);
			if (Utils.debug)
				Debug.LogWarning("w.text ==== " + w.text);
		}
		inited = true;
		w.Dispose();
		w = null;

		yield return 0;
	}

	void CreateBannerList(string text)
	{
		JSON json = new JSON(text);
		JSON[] array = json.ToArray("promos");		
	
		foreach (JSON ja in array)
		{
			bannerList.Add(new Banner(ja));
		}
		DownloadAndShowBannerList();
	}

	void DownloadAndShowBannerList()
	{
		counter = bannerList.Count;
		foreach (Banner banner in bannerList)
		{
			banner.LoadBanner(OnBannerDownloaded);					
		}
	}

	public static bool CanShowBanner()
	{
		bool can_show = true;
		if (_instance == null)
		{
			return false;
		}
		if (_instance.banner_was_show)
			return false;
		// Not until every banner image has been downloaded or has failed.
		if (_instance.counter > 0)
			return false;
		if (bannerList.Count == 0)
		{
			return false;
		}
		return can_show;
	}

	internal void ShowBanner()
	{
		banner_was_show = true;
		foreach (Banner ban in bannerList)
		{
			if (ban.complit)
			{
				ban.show();
			}			
		}
	}

	void OnBannerDownloaded(object sender, EventArgs e)
	{
		counter--;
	}
}

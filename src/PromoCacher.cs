using UnityEngine;
using System.Collections;
using System.IO;
using OnePF;
using System;
using System.Linq;


public class PromoCacher : MonoBehaviour
{
	public static event Action OnPromoReady;
	int downloadQueue;
	string baseUrl;


	public void Cache(string baseUrl)
	{
		this.baseUrl = baseUrl;
		StartCoroutine("WebRequest");
	}
	
	IEnumerator WebRequest()
	{		
		string platform = string.Empty;
		platform = "Android";
#if UNITY_IPHONE
		
		platform = "iPhone";
#endif
		string url = string.Empty;
		if (platform != "Android")
		{
			url = baseUrl + "?platform=" + platform + "&package=" + NotificationUtils.getPackageName() + "&show_dev_apps=true";
		}
		else
		{
			AndroidConfig config = new AndroidConfig();
			url = baseUrl + "?platform=" + platform + "&package=" + NotificationUtils.getPackageName()
				+ "&tablet=" + config.isTablet()
					+ "&connection=" + (config.isConnected() ? config.getNetworkTypeName() : "NOCONNECTION")
					+ "&deviceid=" + config.getEncryptedUserId("USER_ID_KEY_PLACEHOLDER") + "&show_dev_apps=true";
		}
		
		WWW w = new WWW(url);
		yield return w;
		
		if (w.error == null)
		{
			ClearCache();
			CachePromo(w.text);
		}
		else
		{
			Debug.LogError(w.error.ToString());
			Destroy(gameObject);			
			string[] files = Directory.GetFiles(PromoController.FullPath).Where(x => x.EndsWith(PromoController.Extension)).ToArray();
			if (files.Length > 0 && OnPromoReady != null)
			{
				OnPromoReady();
			}			
		}
		
		w.Dispose();
		w = null;
		
		yield return 0;
	}
	
	void ClearCache()
	{
		DirectoryInfo dinfo = new DirectoryInfo(PromoController.FullPath);
		
		foreach (FileInfo file in dinfo.GetFiles())
		{
			PlayerPrefs.DeleteKey(Path.GetFileName(file.ToString()));
			file.Delete();
		}
	}
	
	void CachePromo(string text)
	{
		downloadQueue = 0;
		JSON json = new JSON(text);
		
		PromoController.promos_array = json.ToArray("promos");
		PromoController.dev_apps_array = json.ToArray("dev_apps");
		
		int per_spins = json.ToJSON("preferences").ToInt("spin_ad");
		
		PlayerPrefs.SetInt(Player.AD_EVERY_SPIN, per_spins);
		
		if (PromoController.promos_array.Length <= 0 && PromoController.dev_apps_array.Length <= 0)
		{
			Destroy(gameObject);
			return;
		}
		
		PlayerPrefs.SetInt(PromoController.HAS_NEW_APPS, 0);
		if (PromoController.promos_array.Any(js => js.ToJSON("promo").ToBoolean("new")))
		{
			PlayerPrefs.SetInt(PromoController.HAS_NEW_APPS, 1);	
		}
		
		PlayerPrefs.SetInt(PromoController.REQUEST_SIZE_KEY, PromoController.promos_array.Length + PromoController.dev_apps_array.Length);
		int paddingCount = 1 + (PromoController.promos_array.Length + PromoController.dev_apps_array.Length) / 10;
		
		int per = 0;
		foreach (JSON js in PromoController.promos_array)
		{
			string img = js.ToJSON("promo").ToString("img");
			string name = js.ToJSON("promo").ToString("name");
			string url = js.ToJSON("promo").ToString("url");
			string package = js.ToJSON("promo").ToString("package");
			string type = "promo";
			downloadQueue++;
			per++;
			StartCoroutine(CacheImage(new WWW(img), per.ToString().PadLeft(paddingCount, '0') + "__" + name + PromoController.Extension, url, package, type, js.ToJSON("promo").ToBoolean("new")));
		}
		
		foreach (JSON js in PromoController.dev_apps_array)
		{
			string package = js.ToJSON("dev_app").ToString("package");
			if (package == NotificationUtils.getPackageName())
			{
				PlayerPrefs.SetInt(PromoController.REQUEST_SIZE_KEY, PlayerPrefs.GetInt(PromoController.REQUEST_SIZE_KEY) - 1);
				continue;
			}
			
			string img = js.ToJSON("dev_app").ToString("img");
			string name = js.ToJSON("dev_app").ToString("name");
			string url = js.ToJSON("dev_app").ToString("url");
			string type = "dev_app";
			downloadQueue++;
			per++;
			StartCoroutine(CacheImage(new WWW(img), per.ToString().PadLeft(paddingCount, '0') + "__" + name + PromoController.Extension, url, package, type));
		}
		
		SetTimer();
	}
	
	IEnumerator CacheImage(WWW www, string imgName, string storeLink, string package, string type, bool isNew = false)
	{
		if (!www.url.StartsWith("http"))
		{
			www = new WWW("http:" + www.url);
		}
		imgName = imgName.Replace(':', '-').Replace(Path.DirectorySeparatorChar, '-').Replace(Path.AltDirectorySeparatorChar, '-');
		yield return www;
		if (www.error == null)
		{
			PlayerPrefs.SetString(imgName, storeLink + " " + isNew + " " + package + " " + type);
			
			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(texture);
			
			if (!Directory.Exists(PromoController.FullPath))
			{
				Directory.CreateDirectory(PromoController.FullPath);
			}
			File.WriteAllBytes(PromoController.FullPath + imgName, texture.EncodeToPNG());
			Destroy(texture);
		}
		// A failed image is counted off too, so the others still come ready.
		www.Dispose();
		downloadQueue--;
		if (downloadQueue <= 0)
		{
			if (OnPromoReady != null)
			{
				OnPromoReady();
			}
			Destroy(gameObject);
		}
	}
	
	void SetTimer()
	{
		PlayerPrefs.SetString(PromoController.TIMER_KEY, System.DateTime.Now.AddHours(PromoController.PROMO_HOURS).ToBinary().ToString());
	}
}

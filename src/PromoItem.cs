/*
 * Fills one promo tile from a cached image file whose name has the form counter, "__", display
 * name, Extension. The PlayerPrefs entry under that file name gives the store link, new flag,
 * package and type, which choose the label colour, the download sprite and what a click does. New
 * items also get a pulsing scale tween.
 */
using UnityEngine;
using System;
using System.IO;
using AndroidConfig = OnePF.AndroidConfig;
using System.Collections.Generic;

[System.Reflection.Obfuscation(Exclude = true)]
public class PromoItem : MonoBehaviour
{
	public UITexture texture;
	public UILabel labelName;
	public GameObject downloadSprite;
	
	
	string store_link = string.Empty;
	string image_link = string.Empty;
	
	bool is_new;	
	string package_name = string.Empty;	
	string type = string.Empty;
	
	public static List<string> onDeviceList = new List<string>();
	
	
	public void Init(string imageName)
	{
		if (string.IsNullOrEmpty(imageName))
		{
			return;
		}
		int _extensionIndex = imageName.IndexOf("__");
		
		// The label is the text between "__" and the extension: for "03__Game.data" the start is 2
		// + 2 = 4 and the length is 13 - 4 - 5 = 4, giving "Game".
		labelName.text = imageName.Substring(_extensionIndex + 2, imageName.Length - (_extensionIndex + 2) - PromoController.Extension.Length);
		
		// The fields come in the order the cacher joined them with single spaces: store link, new
		// flag, package, type.
		string[] info = PlayerPrefs.GetString(imageName).Split(' ');
		store_link = info[0];
		package_name = info[2];
		type = info[3];
		if (type == "promo")
		{
			downloadSprite.SetActive(true);
		}
		else
		{
			// Promos always show the download sprite; dev apps hide it when their package is in
			// onDeviceList.
			downloadSprite.SetActive(!onDeviceList.Contains(package_name));
		}		
		is_new = Convert.ToBoolean(info[1]);
		if (is_new)
		{
			labelName.color = Color.green;
		}
		LoadFromCache(imageName);
	}
	
	void LoadFromCache(string imgName)
	{
		Texture2D texture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		texture2D.LoadImage(File.ReadAllBytes(PromoController.FullPath + imgName));
		Material material = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = texture2D };
		texture.material = material;
		if (!is_new) return;
		// Scales from the current size to 1.1 times it over one second and back, repeating.
		TweenScale tween = TweenScale.Begin(texture.gameObject, 1.0f, texture.transform.localScale * 1.1f);
		tween.from = texture.transform.localScale;
		tween.method = UITweener.Method.EaseInOut;
		tween.style = UITweener.Style.PingPong;
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	public void on_download_clik()
	{
		// An installed dev app is launched; everything else opens the unescaped store link.
		if (type != "promo" && onDeviceList.Contains(package_name))
		{
			new AndroidConfig().LaunchApp(package_name);
			return;
		}
		
		if (Utils.debug)
			Debug.LogWarning("on_download_clik !!!=" + WWW.UnEscapeURL(store_link));
		Application.OpenURL(WWW.UnEscapeURL(store_link));
	}
}

/*
 * Requests an atlas with an empty name and, on a non-null result, assigns it and sprite_name to
 * this object's UISprite, optionally making it pixel-perfect.
 */
using UnityEngine;
using System;


public class UIThemeAtlasDownloader : MonoBehaviour
{	
	public bool use_pixel_perfect;

	public string sprite_name = string.Empty;


	void Awake()
	{		
		ResourcesDownloader.Download(string.Empty, EResourceType.atlas, OnDownload);		
	}
	
	void OnDownload(object sender, EventArgs e)
	{
		UISprite panel = this.gameObject.GetComponent<UISprite>();
		if(panel != null && sender != null)
		{
			panel.atlas = (UIAtlas)sender;
			panel.spriteName = sprite_name;
			if(use_pixel_perfect) 
				panel.MakePixelPerfect();	
		}
	}
}

/*
 * Once both names are set, requests the atlas and applies it with sprite_name to this object's
 * UISprite, optionally pixel-perfect, rebuilding a UISpriteAnimation so its frames come from the
 * new atlas. Download repeats the request, for example after the names change.
 */
using UnityEngine;
using System;

public class UICachedAtlasDownloader : MonoBehaviour
{	
	public bool use_pixel_perfect;
	
	public string atlas_name = string.Empty;
	public string sprite_name = string.Empty;	



	void Awake()
	{		
		if(atlas_name != string.Empty && sprite_name != string.Empty)
		{
			ResourcesDownloader.Download(atlas_name, EResourceType.atlas, OnDownload);
		}
	}	
	internal void Download ()
	{
		Awake ();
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
				
			if(panel.GetComponent<UISpriteAnimation>() != null)
				panel.GetComponent<UISpriteAnimation>().RebuildSpriteList();
		}
	}
}

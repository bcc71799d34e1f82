/*
 * Holds a mark's animation settings read from JSON and, when an atlas name was given, downloads
 * that atlas and keeps it once the download reports it.
 */
using System;
using UnityEngine;

public class AnimationInfo
{
	public int id;
	public string sprite = string.Empty;
	public string atlas_name = string.Empty;
	public string prefix = string.Empty;
	public UIAtlas atlas;
	public float dy;

	public AnimationInfo (OnePF.JSON json)
	{
		id = json.ToInt ("id");
		sprite = json.ToString ("sprite");
		atlas_name = json.ToString("atlas");
		prefix = json.ToString ("prefix");
	}

	public void DownloadAtlas ()
	{
		if (atlas_name != string.Empty) {
			ResourcesDownloader.Download (atlas_name, EResourceType.atlas, OnAtlasDownloaded);
		}
	}

	/// <summary>
	/// Any downloaded atlas reaches this callback, so only one whose name matches atlas_name is
	/// kept.
	/// </summary>
	void OnAtlasDownloaded (object sender, System.EventArgs e)
	{
		if (sender is UIAtlas) {
			if (((UIAtlas)sender).name == atlas_name)
				atlas = (UIAtlas)sender;
		}
	}

	public void SetAtlas () 
	{
	}
}

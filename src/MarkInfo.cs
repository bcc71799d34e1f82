/*
 * Describes one reel mark parsed from JSON: its id, sprite, payout multipliers, type and groups,
 * with optional fields keeping their defaults when absent. DownloadAtlas fetches the mark's atlas,
 * then starts its animation atlas, before calling back. SetAtlas instead takes the shared atlases
 * from the slot controller.
 */
using UnityEngine;
using System;

[Serializable]
public class MarkInfo: ICloneable
{
	public byte id;
	public string atlas_name = string.Empty;
	public string spriteName = string.Empty;
	public byte multiple = 1;
	public byte multiple2;
	public byte wildWorth;
	public bool resultPerLine;
	public bool in3places;
	public UIAtlas spriteAtlas;
	public UIAtlas blurspriteAtlas;
	public MarkInfo subMarkInfo;
	public AnimationInfo animationInfo;
	public RationInfo rationInfo;
	public EExtraMarkType markType;
	public EExtraMarkGroup[] groups = new EExtraMarkGroup[0]; 

	public MarkInfo (OnePF.JSON json)
	{
		id = (byte)json.ToInt ("id");
		spriteName = json.ToString ("name");
		atlas_name = json.ToString ("atlas");

		// Type and group names are parsed ignoring case; a name not in the enum makes Enum.Parse
		// throw.
		if (json.fields.ContainsKey ("extra")) {
			markType = (EExtraMarkType)System.Enum.Parse(typeof(EExtraMarkType), json.ToString("extra"), true);
		}

		if (json.fields.ContainsKey ("groups")) {
			string[] groupsStr = json.ToArray<string> ("groups");
			groups = new EExtraMarkGroup[groupsStr.Length];
			for (int i = 0; i < groups.Length; i++) {
				groups [i] = (EExtraMarkGroup)System.Enum.Parse(typeof(EExtraMarkGroup), groupsStr [i], true);
			}
		}

		if (json.fields.ContainsKey ("multiple")) {
			multiple = (byte)json.ToInt("multiple");
		}

		if (json.fields.ContainsKey ("multiple2")) {
			multiple2 = (byte)json.ToInt ("multiple2");
		}

		// wildWorth is read only for wild marks; others keep 0.
		if (markType == EExtraMarkType.wild && json.fields.ContainsKey ("wildWorth")) {
			wildWorth = (byte)json.ToInt ("wildWorth");
		}

		if (json.fields.ContainsKey ("resultPerLine")) {
			resultPerLine = json.ToBoolean ("resultPerLine");
		}

		if (json.fields.ContainsKey ("in3places")) {
			in3places = json.ToBoolean ("in3places");
		}
	}

	public bool have_animation
	{
		get
		{
			return !(animationInfo == null);
		}
	}

	/// <summary>
	/// Shallow copy: groups, subMarkInfo, animationInfo and the atlases stay shared with the
	/// source.
	/// </summary>
	public object Clone ()
	{
		return this.MemberwiseClone ();
	}

	/// <summary>
	/// Set by DownloadAtlas; a second call replaces the earlier callback.
	/// </summary>
	Action OnEndInit;

	public void DownloadAtlas (Action OnEndInit)
	{
		this.OnEndInit = OnEndInit;
		string atlas_name = GetAtlasName ();
		ResourcesDownloader.Download (atlas_name, EResourceType.atlas, OnAtlasDownloaded);
	}

	/// <summary>
	/// OnEndInit runs after any download callback, even when the sender is not an atlas or its name
	/// does not match.
	/// </summary>
	void OnAtlasDownloaded (object sender, System.EventArgs e)
	{
		if (sender is UIAtlas) {
			if (((UIAtlas)sender).name == GetAtlasName ())
				spriteAtlas = (UIAtlas)sender;

			if (have_animation) {
				animationInfo.DownloadAtlas ();
			}
		}
		if (OnEndInit != null) {
			OnEndInit ();
		}
	}

	string GetAtlasName ()
	{
		return atlas_name;
	}

	public void SetAtlas ()
	{
		spriteAtlas = UISlotController.instance.marksAtlas;
		blurspriteAtlas = UISlotController.instance.blurMarksAtlas;


		if (have_animation) {
			animationInfo.SetAtlas ();
		}
	}

}

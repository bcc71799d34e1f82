// Stands in for NGUI, the UI toolkit: a small working replacement. Atlases (a material whose texture
// holds named sprite rectangles) and the sprite animation that steps through an atlas' sprites.
using System;
using System.Collections.Generic;
using UnityEngine;

/// One named rectangle of an atlas texture, in pixels, y counted from the top.
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// The sprite of that name, or null.
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || spriteList == null) return null;
		foreach (UISpriteData sd in spriteList)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}

/// Plays the atlas sprites whose names start with namePrefix, in name order, on the UISprite beside it.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;
	public bool loop = true;

	protected UISprite mSprite;
	protected List<string> mSpriteNames = new List<string>();
	protected int mIndex;
	protected float mDelta;
	protected bool mActive = true;


	protected virtual void Start()
	{
		RebuildSpriteList();
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames = new List<string>();
		if (mSprite == null || mSprite.atlas == null || mSprite.atlas.spriteList == null) return;
		string prefix = namePrefix ?? string.Empty;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (sd != null && sd.name.StartsWith(prefix, StringComparison.Ordinal)) mSpriteNames.Add(sd.name);
		mSpriteNames.Sort(StringComparer.Ordinal);
		mIndex = 0;
	}

	protected virtual void Update()
	{
		if (!mActive || mSprite == null || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (mIndex + 1 >= mSpriteNames.Count)
			{
				if (!loop) { mActive = false; return; }
				mIndex = 0;
			}
			else mIndex++;
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}
}

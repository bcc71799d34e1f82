/*
 * Holds one cache entry for ResourcesDownloader: the requested name and type, the loaded object
 * and every callback waiting for it. Notify passes the object, even when null, as sender to each
 * callback; the list is not cleared afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class  ResourceInfo
{
	public EResourceType type = EResourceType.unknown;
	
	public string name = string.Empty;		
	public object recource = null;	
	public bool in_theme = false;
	public List<EventHandler> callbacks = new List<EventHandler>();
		
	public ResourceInfo(string name, EResourceType type, EventHandler callback)
	{
		this.name = name;
		this.type = type;
		callbacks.Add(callback);
	}
	
	
	/// <summary>
	/// Only atlases and textures release anything here; for material and sound entries the stored
	/// object is left as it is.
	/// </summary>
	public void Unload()
	{
		switch(type)
		{
			case EResourceType.atlas:
			{
				UIAtlas atlas = (UIAtlas)recource;
				Resources.UnloadAsset(atlas.spriteMaterial.mainTexture);
				recource = null;
				break;
			}
			
			case EResourceType.texture:
			{
				Texture2D tex = (Texture2D)recource;
				Resources.UnloadAsset(tex);	
				
				GameObject.Destroy(tex);
				recource = null;
				break;
			}
		}	
	}
	
	public void Notify()
	{
		foreach(EventHandler callback in callbacks)
		{
			if(callback != null)
			{
				callback(recource, null);
			}
		}
	}	
}

/// <summary>
/// Kinds of resource a load can ask for; each picks a Resources folder and an asset type.
/// </summary>
public enum EResourceType
{
	unknown,
	texture,
	material,
	atlas,
	sound
}

/*
 * Loads named assets through one static cache shared by all callers. A first request adds an
 * entry, tries Resources.Load at once, and if that finds nothing starts a coroutine on a new
 * GameObject that loads an asset bundle from the path Utils.GetPath gives. Later requests get the
 * cached object straight away, or join the callback list while the entry has no object yet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



[ExecuteInEditMode]
public class ResourcesDownloader : MonoBehaviour
{
	static Dictionary<string, ResourceInfo> cache = new Dictionary<string, ResourceInfo>();
	
	public static object GetFromCache(string res_name)
	{
		if(cache.ContainsKey(res_name)) 
			return cache[res_name].recource;
		else 
			return null;
	}
	
	
	public static void Download(string res_name, EResourceType res_type, EventHandler callback)
	{
		// An empty name makes no cache entry and invokes no callback.
		if(res_name == string.Empty) 
			return;
			
		ResourceInfo res_info = null;
		if(cache.ContainsKey(res_name))
		{
			if(cache[res_name].recource != null)
			{
				if(callback != null)
					callback(cache[res_name].recource, null);
			}
			else
			{
				// The entry is still loading, so this caller is called back by a later Notify.
				cache[res_name].callbacks.Add(callback);				
			}
			return;
		}
		
		res_info = new ResourceInfo(res_name, res_type, callback);
		
		cache.Add(res_name, res_info);
		
		if(res_info == null) 
			return;		
			
		DownloadFromResources(res_info);
		
		if(res_info.recource == null)
		{	
			// One temporary object per bundle load; it is destroyed when the coroutine ends.
			GameObject go = new GameObject(res_name + "Res Downloader");			
			ResourcesDownloader rd = go.AddComponent<ResourcesDownloader>();
			rd.StartDownload(res_info);	
		}
	}
	
	#region downloads	
	internal static void DownloadFromResources(ResourceInfo resInfo)
	{
		switch(resInfo.type)
		{
		case EResourceType.texture:
			resInfo.recource = Resources.Load(resInfo.name, typeof(Texture2D)) as Texture2D;
			break;
			
		case EResourceType.material:
			resInfo.recource = Resources.Load(resInfo.name, typeof(Material)) as Material;
			break;
			
		case EResourceType.atlas:
			resInfo.recource = Resources.Load("Atlases/" + resInfo.name, typeof(UIAtlas)) as UIAtlas;
			break;
			
		case EResourceType.sound:
			resInfo.recource = Resources.Load("Music/" + resInfo.name, typeof(AudioClip)) as AudioClip;
			break;
		}
		// Notify runs even when Resources.Load found nothing, so callbacks can first receive a
		// null sender before the bundle load is tried; the UI downloaders check for null.
		resInfo.Notify();
	}
	
	public void StartDownload(ResourceInfo resInfo)
	{
		StartCoroutine(LoadResource(resInfo));
	}
	
	IEnumerator LoadResource(ResourceInfo resInfo)
	{
		string path = Utils.GetPath(resInfo.name);
		
		WWW w = new WWW(path);
		yield return w;

		if (w.error == null && w.assetBundle != null)
		{
			switch(resInfo.type)
			{
			case EResourceType.texture:
				resInfo.recource = w.assetBundle.LoadAsset(resInfo.name, typeof(Texture2D)) as Texture2D;
				break;

			case EResourceType.material:
				resInfo.recource = w.assetBundle.LoadAsset(resInfo.name, typeof(Material)) as Material;
				break;

			case EResourceType.atlas:
				resInfo.recource = w.assetBundle.LoadAsset(resInfo.name, typeof(UIAtlas)) as UIAtlas;
				break;

			case EResourceType.sound:
				resInfo.recource = w.assetBundle.LoadAsset(resInfo.name, typeof(AudioClip)) as AudioClip;
				break;
			}
			resInfo.Notify();		
			// Unload(false) frees the bundle but keeps the asset already taken from it for the
			// cache.
			w.assetBundle.Unload(false);		
		}
		else
		{
			Debug.Log( "Error load bundle - "+ w.error + "  " + resInfo.type );	
			// A failed load leaves the cache, so the next Download tries again.
			cache.Remove(resInfo.name);
		}		
		
		if(w != null) w.Dispose();
		// The class runs in edit mode as well, where Destroy cannot be used, so DestroyImmediate
		// is called there.
		if(Application.isPlaying) Destroy(this.gameObject);
		else DestroyImmediate(this.gameObject);
		yield return 0;
	}
	
	/// <summary>
	/// Removing the entry means the next Download of this name loads it again from scratch.
	/// </summary>
	public static void Unload(string res_name, EResourceType res_type)
	{
		if(cache.ContainsKey(res_name))
		{
			cache[res_name].Unload();
			cache[res_name] = null;
			cache.Remove(res_name);
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
}

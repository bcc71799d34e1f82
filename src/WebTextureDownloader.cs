/*
 * Downloads an image URL in a coroutine on a temporary GameObject that destroys itself afterwards.
 * The callback gets the Texture2D as sender on success, or a boxed false on an empty URL or a
 * failed load, so listeners test the sender's type.
 */
using UnityEngine;
using System.Collections;
using System;

public class WebTextureDownloader : MonoBehaviour
{	
	public static void Download(string img, EventHandler callback)
	{
		if (string.IsNullOrEmpty(img))
		{
			// An empty URL is answered at once, without creating a downloader object.
			if (callback != null)
				callback(false, null);
			return;
		}		
		
		GameObject go = new GameObject("Web Downloader");	
		WebTextureDownloader wtd = go.AddComponent<WebTextureDownloader>();
		wtd.StartDownload(img, callback);
	}		
	
	public void StartDownload(string img, EventHandler callback)
	{
		StartCoroutine(StartDownloadImg(img, callback));
	}
	
	IEnumerator StartDownloadImg(string img, EventHandler callback)
	{
		WWW w = new WWW(img);
		
		yield return w;
		
		// Each read of w.texture makes a new texture, so it is read once.
		Texture2D texture = w.error == null ? w.texture : null;
		if (texture != null)
		{
			if (callback != null)
				callback(texture, null);
		}
		else
		{
			if (callback != null)
				callback(false, null);
			Debug.Log("Error load texture - " + w.error);
		}
		
		if(w != null) w.Dispose();
		Destroy(gameObject);
		yield return 0;
	}
}

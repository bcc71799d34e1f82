/*
 * Requests a texture by name and, on a non-null result, gives this object's UITexture a new unlit
 * material, transparent or opaque, holding that texture. On destroy it frees its own material and,
 * if unload_on_destroy is set, the cache entry.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UITextureDownloader : MonoBehaviour
{	
	public bool in_theme;
	public bool use_pixel_perfect;
	public bool use_transition;
	public bool transparent;
	
	public string texture_name = string.Empty;
	string fool_name = string.Empty;
	
	public bool unload_on_destroy = true;
	Material material; // the one made here, not one the scene gave

	void Awake()
	{
		if(texture_name != string.Empty)
		{
			// Keeps the requested name so OnDestroy unloads the same entry even if texture_name
			// changes later.
			fool_name = texture_name;
			ResourcesDownloader.Download(fool_name, EResourceType.texture, OnDownload);
		}
	}
	
	internal void Download ()
	{
		Awake ();
	}

	void OnDownload(object sender, EventArgs e)
	{	
		if(sender != null)
		{
			UITexture panel = this.gameObject.GetComponent<UITexture>();
			if(panel != null)
			{
				// A new material is made on each callback; the one before it is destroyed.
				if(material != null) DestroyImmediate(material);
				panel.material = material = new Material(Shader.Find(transparent ? "Unlit/Transparent Colored" : "Unlit/Texture"));
				panel.material.mainTexture = (Texture2D)sender;
				if(use_pixel_perfect) 
					panel.MakePixelPerfect();				
			}
		}
		// Runs on every callback, including a null sender.
		if(use_transition)
			Transition.Set(false);
	}
	
	void OnDestroy()
	{
		UITexture tex = this.gameObject.GetComponent<UITexture>();
		if(tex != null && material != null)
		{
			DestroyImmediate(material);
		}
		
		if(unload_on_destroy)
			ResourcesDownloader.Unload(fool_name, EResourceType.texture);
	}
}

/*
 * Requests an atlas by atlas_name when it wakes and, on a non-null result, copies its sprite
 * material and sprite list into the UIAtlas on this object. On destroy it clears that material and
 * unloads the cache entry. Replace switches every scene sprite that uses find_atlas to
 * replace_atlas.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UIAtlasDownloader : MonoBehaviour
{
	public bool in_theme;				
	
	public UIAtlas find_atlas;
	public UIAtlas replace_atlas;	
	
	public string atlas_name = string.Empty;
	
	
	void Awake()
	{
		string name = atlas_name;
		ResourcesDownloader.Download(name, EResourceType.atlas, OnDownload);
	}

	public void Replace()
	{
		if(find_atlas == null || replace_atlas == null) 
			return;
		
		UISprite[] sprites = (UISprite[])GameObject.FindSceneObjectsOfType(typeof(UISprite));
		for(int i = 0; i < sprites.Length; i++)
		{
			// Atlases are compared by reference, so only sprites pointing at this exact find_atlas
			// are changed.
			if(sprites[i].atlas == find_atlas)
			{
				sprites[i].atlas = replace_atlas;			
			}
		}
	}
	
	void OnDownload(object sender, EventArgs e)
	{		
		if(sender != null)
		{
			UIAtlas atlas = this.gameObject.GetComponent<UIAtlas>();
			UIAtlas r_atlas = (UIAtlas)sender;
			atlas.spriteMaterial = r_atlas.spriteMaterial;
			atlas.spriteList = r_atlas.spriteList;
			atlas = (UIAtlas)sender;
		}
	}
	
	void OnDestroy()
	{
		UIAtlas atlas = this.gameObject.GetComponent<UIAtlas>();
		if (atlas != null)
		{
			string name = atlas_name;			
			// The texture reference is cleared before the cache entry's own Unload releases the
			// cached atlas texture.
			atlas.spriteMaterial.mainTexture = null;
			atlas.spriteMaterial = null;
			atlas = null;
			ResourcesDownloader.Unload(name, EResourceType.atlas);
		}
	}	
}

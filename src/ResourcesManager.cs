/*
 * Loads all AudioClips and GameObjects under the Resources folders "Bundles/sounds" and
 * "Bundles/prefabs" in one synchronous step when StartLoad is called, then raises
 * OnResourcesLoaded. LoadPrefab and LoadSound search those arrays by name and return the first
 * match. instance is whichever component ran Awake last.
 */
using UnityEngine;
using System;


public class ResourcesManager :  MonoBehaviour
{
	public static ResourcesManager instance;	
	AssetBundle bundle;
	
	public GameObject[] prefabs;
	public AudioClip[] sounds;
	
	public static Action OnResourcesLoaded;	

	void Awake()
	{
		instance = this;
	}
	
	public void StartLoad()
	{
		LoadBundle();
	}
	
	void LoadBundle()
	{		
		sounds = Resources.LoadAll<AudioClip>("Bundles/sounds");
		prefabs = Resources.LoadAll<GameObject>("Bundles/prefabs");
		if(OnResourcesLoaded != null) 	OnResourcesLoaded();
	}
	
	public GameObject LoadPrefab(string name)
	{
		if (prefabs == null)
			return null;
		GameObject go = null;
		foreach(GameObject p in prefabs)
		{
			// If no name matches, null is returned.
			if(p.name == name)
			{
				go = p;
				break;
			}
		}
		return go;
	}
	
	public AudioClip LoadSound(string name)
	{
		if (sounds == null)
			return null;
		AudioClip sound = null;
		foreach(AudioClip s in sounds)
		{
			// As with prefabs, an unmatched name returns null.
			if(s.name == name)
			{
				sound = s;
				break;
			}
		}
		return sound;
	}
}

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
			go = p;
			// If no name matches, the loop ends on the last element, so the last prefab is
			// returned rather than null.
			if(go.name == name)
			{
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
			sound = s;
			// As with prefabs, an unmatched name returns the last clip, and an empty array returns
			// null.
			if(sound.name == name)
			{
				break;
			}
		}
		return sound;
	}
}

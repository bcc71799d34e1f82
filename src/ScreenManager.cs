using System;
using UnityEngine;

/// <summary>
/// Loads screens from the prefab of the same name and keeps the current one.
/// </summary>
public class ScreenManager
{
	// Raised by a screen's Start, once it is up.
	public static event Action<EScreen> OnScreenIsLoaded;

	private static ScreenBase m_current_screen;
	private static GameObject m_current_object;

	/// <summary>
	/// Instantiates the screen prefab under "Anchor", replaces the current screen and calls Init.
	/// </summary>
	public static void load_screen (EScreen screen)
	{
		string name = screen.ToString ();
		GameObject prefab = ResourcesManager.instance != null ? ResourcesManager.instance.LoadPrefab (name) : null;

		if (prefab == null) {
			Debug.LogError ("Screen prefab not found: " + name);
			return;
		}

		GameObject clone = UnityEngine.Object.Instantiate<GameObject> (prefab);
		clone.name = name;
		GameObject anchor = GameObject.Find ("Anchor");
		if (anchor != null) {
			clone.transform.parent = anchor.transform;
		}
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localScale = Vector3.one;
		// A template kept inactive comes up active, as a loaded screen must.
		clone.SetActive (true);

		ScreenBase screen_base = clone.GetComponentInChildren<ScreenBase> ();
		if (screen_base == null) {
			Debug.LogError ("Screen prefab has no ScreenBase: " + name);
			UnityEngine.Object.Destroy (clone);
			return;
		}

		// A screen that refuses to close stays, but is no longer the current one.
		if (m_current_screen != null && m_current_screen.CanCloseScreen ()) {
			UnityEngine.Object.Destroy (m_current_object);
		}
		m_current_screen = screen_base;
		m_current_object = clone;

		screen_base.Init (null);
	}

	public static ScreenBase get_current_screen ()
	{
		// A destroyed screen counts as none.
		return m_current_screen != null ? m_current_screen : null;
	}

	public static void ScreenIsLoaded (EScreen screen)
	{
		if (OnScreenIsLoaded != null) {
			OnScreenIsLoaded (screen);
		}
	}
}

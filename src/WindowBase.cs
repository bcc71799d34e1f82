using System;
using UnityEngine;

/// <summary>
/// Base of every pop-up window; usable as is on a plain window prefab. WindowData.show sets
/// windowData and OnWindowCloseAction, then calls Init and show.
/// </summary>
public class WindowBase : MonoBehaviour
{
	public WindowData windowData;
	public Action<WindowData> OnWindowCloseAction;

	private bool m_closed;

	public virtual EGameWindow GetWindowType ()
	{
		return windowData.window_name;
	}

	public virtual void Init (object init_params)
	{
	}

	/// <summary>
	/// Shows the window and tells it and its children (the shop lists among them) OnWindowShow.
	/// </summary>
	public virtual void show ()
	{
		// A window that closed itself in Init stays closed.
		if (m_closed)
			return;

		gameObject.SetActive (true);
		BroadcastMessage ("OnWindowShow");
	}

	/// <summary>
	/// Reached once per show through the BroadcastMessage in show.
	/// </summary>
	public virtual void OnWindowShow ()
	{
	}

	/// <summary>
	/// Closes the window once: the close callback, the queue, then the window's objects.
	/// </summary>
	public virtual void hide ()
	{
		// A fade and a timer may both close the window; only the first close counts.
		if (m_closed)
			return;
		m_closed = true;

		if (OnWindowCloseAction != null) {
			OnWindowCloseAction (windowData);
		}
		WindowManager.OnWindowClose (this);

		GameObject root = windowData != null && windowData.transform != null ? windowData.transform.gameObject : gameObject;
		Destroy (root);

		if (CanShowBanner () && BannerController.CanShowBanner ()) {
			BannerController._instance.ShowBanner ();
		}
	}

	public virtual void OnBack ()
	{
		hide ();
	}

	/// <summary>
	/// Whether closing this window may show the popup banners.
	/// </summary>
	internal virtual bool CanShowBanner ()
	{
		return false;
	}
}

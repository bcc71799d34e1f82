using UnityEngine;

/// <summary>
/// A popup banner. Init takes the Banner; a tap opens its url and closes the window.
/// </summary>
public class Window_Banner : WindowBase
{
	public UITexture texture;

	private Banner m_banner;

	public override EGameWindow GetWindowType () { return EGameWindow.wnd_banner; }

	public override void Init (object init_params)
	{
		m_banner = init_params as Banner;
		if (m_banner != null && texture != null) {
			texture.mainTexture = m_banner.texture;
		}
	}

	// NGUI's tap on the window's collider.
	public void OnClick ()
	{
		if (m_banner != null && !string.IsNullOrEmpty (m_banner.url)) {
			Application.OpenURL (m_banner.url);
		}
		hide ();
	}
}

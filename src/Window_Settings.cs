using UnityEngine;

/// <summary>
/// Settings: the slot handle on or off (PlayerPrefs "SHOW_HANDLE", 1 shown, 0 hidden, missing is
/// shown), which ScreenSlots reads when it loads.
/// </summary>
public class Window_Settings : WindowBase
{
	// Shows the handle state, when set.
	public UILabel handleLabel;

	public override EGameWindow GetWindowType () { return EGameWindow.wnd_settings; }

	public override void Init (object init_params)
	{
		UpdateLabel ();
	}

	public void on_button_handle ()
	{
		bool show = PlayerPrefs.GetInt ("SHOW_HANDLE", 1) == 0;
		PlayerPrefs.SetInt ("SHOW_HANDLE", show ? 1 : 0);
		PlayerPrefs.Save ();

		// The open slots screen follows at once.
		ScreenSlots screen = ScreenManager.get_current_screen () as ScreenSlots;
		if (screen != null && screen.Hundle != null) {
			screen.Hundle.SetActive (show);
		}
		UpdateLabel ();
	}

	void UpdateLabel ()
	{
		if (handleLabel != null) {
			handleLabel.text = PlayerPrefs.GetInt ("SHOW_HANDLE", 1) == 0 ? "OFF" : "ON";
		}
	}
}

/*
 * Slot-machine screen that keeps a static instance, sets its own music and volume, and on load
 * either grants a timed bonus or opens the wheel. Awake subscribes at most one of those handlers
 * to ScreenManager.OnScreenIsLoaded, and each handler unsubscribes itself once this screen's load
 * is reported. Closing the bonus window may then open the wheel.
 */
using UnityEngine;
using System;

public class ScreenSlots : ScreenBase
{
	public GameObject Hundle;

	private static ScreenSlots instance;
	public GameObject bonusParticales;

	public UIExtraAnimation[] extraAnimations;

	public UISpinButtonLocker watchVideoLocker;

	public JackpotViewer[] jacpots;

	public Wheel wheel;
	public UILabel winLabel;

	public LobbyHudHandler lobbyHudHandler;

	public override string GetBackGroungClipName()
	{
		return "slot_theme";
	}

	public override float GetBackGroungVolume ()
	{
		return 0.6f;
	}

	public override EScreen GetScreenType()
	{
		return EScreen.slots;
	}
		
	public override void Init (object init_params)
	{
		// The handle stays shown unless the SHOW_HANDLE pref is 0; it defaults to 1.
		if (PlayerPrefs.GetInt ("SHOW_HANDLE", 1) == 0) {
			Hundle.SetActive (false);
		}
	}

	void Awake()
	{
		instance = this;

		// The bonus takes priority: the wheel is checked only when no bonus is due.
		if (World.player.get_next_bonus_time () <= DateTime.Now) {
			ScreenManager.OnScreenIsLoaded += update_bonus;
		} else if (World.player.get_next_wheel_time() <= DateTime.Now) {
			ScreenManager.OnScreenIsLoaded += openWheel;
		}
	}

	public override void Start ()
	{
		SoundManager.PlayBackgroundMusic ();
		ScreenManager.ScreenIsLoaded (GetScreenType());
		// Repeats the base Start rather than calling it, then adds the play-time update and ads: a
		// video when lobbyInterstitial is 2, otherwise a static one, and the banner every time.
		World.player.update_play_times ();

		if (AdsManager.interstitialOnOpen) {
			if (AdsManager.lobbyInterstitial == 2) {
				AdsManager.ShowVideo ();
			} else {
				AdsManager.ShowStatic ();
			}
		}
		AdsManager.ShowBanner ();
	}

	void openWheel (EScreen screen)
	{
		if (screen == GetScreenType()) {
			ScreenManager.OnScreenIsLoaded -= openWheel;
			wheel.openWheel (true, false);
		}
	}

	void update_bonus (EScreen screen)
	{
		if (screen == GetScreenType()) {
			ScreenManager.OnScreenIsLoaded -= update_bonus;
			World.player.reset_next_bonus_time ();

			// Credits twice the rewarded_prize pref, which is 80000 with its default of 40000, and
			// shows the same amount in the window.
			World.player.update_monets (PlayerPrefs.GetInt ("rewarded_prize", 40000)*2);
			WindowManager.show_window (EGameWindow.wnd_bonus_by_timer, new object[]{PlayerPrefs.GetInt ("rewarded_prize", 40000)*2,"SPECIAL\nBONUS","you have received\na special bonus"}, OnCloseWindow);
			bonusParticales.SetActive (true);
			SoundManager.PlayFX ("sfx_alchemy_game_over");
		}
	}

	void OnCloseWindow (WindowData wd)
	{
		if (World.player.get_next_wheel_time () <= DateTime.Now) {
			wheel.openWheel (true, false);
		}
	}

	void ShowFirstPayButton ()
	{
		GameObject button_prefab = Resources.Load ("prefabs/first_pay_button") as GameObject;
		GameObject button_iap = GameObject.Instantiate (button_prefab);
		button_iap.transform.parent = transform;
		button_iap.transform.localPosition = new Vector3 (-574, 254, -2);
		button_iap.transform.localScale = Vector3.one;
	}
		
	/// <summary>
	/// Walks every descendant recursively, disabling BoxColliders; without an argument it starts
	/// from the screen set in Awake, so such a screen must exist.
	/// </summary>
	public static void LockAllButtons (Transform trans=null)
	{
		if (trans == null) trans = instance.transform;

		foreach(Transform ch in trans) {
			if (ch.GetComponent<BoxCollider>())
				ch.GetComponent<BoxCollider> ().enabled = false;
			if (ch.childCount > 0)
				LockAllButtons (ch);
		}
	}

	public static void UnlockAllButtons (Transform trans=null)
	{
		if (trans == null) trans = instance.transform;

		foreach (Transform ch in trans) {
			if (ch.GetComponent<BoxCollider> ())
				ch.GetComponent<BoxCollider> ().enabled = true;
			if (ch.childCount > 0)
				UnlockAllButtons (ch);
		}
	}

	public override void OnBack ()
	{
		// Back leaves auto-spin first; only a back press with auto-spin off quits.
		if (UISpinButton.AutoMode) {
			UISlotController.instance.SetAutoSpinMode (false);
		} else {
			Application.Quit ();
		}
	}
}

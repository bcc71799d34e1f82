/*
 * Drives the slots screen and the window manager: the due bonus and the daily wheel at boot, the
 * back key, the settings handle toggle, the window queue and modal windows. Due times are forced
 * by writing a moment one minute ago into PlayerPrefs before Boot, so the start sees them as
 * passed. Shown lists the windows under the Anchor in hierarchy order, which lets a test check
 * both which windows are up and where a modal one sits next to queued ones. Each step that closes
 * or opens a window is followed by a Host.Step so the change has taken effect before it is
 * checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	static void SetPast(string key)
	{
		// Stored as DateTime.ToBinary text, which is how the player's time keys are read back.
		PlayerPrefs.SetString(key, DateTime.Now.AddMinutes(-1).ToBinary().ToString());
	}

	/// <summary>The windows up under the Anchor, in scene order.</summary>
	static List<EGameWindow> Shown()
	{
		List<EGameWindow> shown = new List<EGameWindow>();
		foreach (WindowBase w in GameObject.Find("Anchor").GetComponentsInChildren<WindowBase>()) shown.Add(w.GetWindowType());
		return shown;
	}

	static ScreenSlots Slots()
	{
		return (ScreenSlots)ScreenManager.get_current_screen();
	}

	[Fact]
	public void A_due_bonus_pays_80000_shows_its_window_and_then_the_due_wheel()
	{
		SlotsPrefab();
		Window_BonusByTimer prefab = WindowPrefab<Window_BonusByTimer>(EGameWindow.wnd_bonus_by_timer);
		prefab.amountLabel = Child<UILabel>(prefab.gameObject, "Amount");
		prefab.titleLabel = Child<UILabel>(prefab.gameObject, "Title");
		SetPast(Player.KEY_NEXT_BONUS_TIME);
		SetPast(Player.KEY_NEXT_WHEEL_TIME);
		Boot();

		// 200000 starting coins plus the 80000 bonus.
		Assert.Equal(280000f, World.player.get_monets());
		Window_BonusByTimer window = GameObject.Find("Anchor").GetComponentInChildren<Window_BonusByTimer>();
		Assert.Equal("80000", window.amountLabel.text);
		Assert.Equal("SPECIAL\nBONUS", window.titleLabel.text);
		// The next bonus is set 3 hours on; the 0.1-hour lower slack covers time passed since the
		// bonus was paid.
		Assert.InRange(World.player.get_next_bonus_time(), DateTime.Now.AddHours(2.9), DateTime.Now.AddHours(3));
		// The bonus wins over the due wheel, which waits for the window to close.
		Assert.False(Slots().wheel.gameObject.activeSelf);

		// Closing the bonus window lets the waiting wheel open.
		WindowManager.press_back();
		Host.Step(0.1f);
		Assert.Empty(Shown());
		Assert.True(Slots().wheel.gameObject.activeSelf);
	}

	[Fact]
	public void A_due_wheel_opens_and_a_spin_pays_a_sector_moves_the_wheel_time_a_day_on_and_hides()
	{
		SlotsPrefab();
		SetPast(Player.KEY_NEXT_WHEEL_TIME);
		Boot();
		Wheel wheel = Slots().wheel;
		Assert.True(wheel.gameObject.activeSelf);
		Assert.Equal(200000f, World.player.get_monets());

		// Daily spins first, then free ones (not daily) until both kinds of sector have paid.
		bool coins = false, bonus = false;
		// Up to 100 spins, stopping once a coin sector and a zero-coin (bonus) sector have both
		// paid; the first spin is the daily one, later ones are reopened as free.
		for (int i = 0; i < 100 && !(coins && bonus); i++)
		{
			if (i > 0) wheel.openWheel(false, false);
			float before = World.player.get_monets();
			DateTime nextWheel = World.player.get_next_wheel_time();
			// Cleared before each spin so the value read afterwards is the bonus of this spin's
			// sector alone.
			World.player.set_wheel_purchase_bonus(0);
			wheel.Spin();
			wheel.Spin(); // ignored while the wheel turns
			Wheel.Sector s = wheel.lastSector;
			coins |= s.coins > 0;
			bonus |= s.coins == 0;
			// Coins must grow by exactly one sector, which also proves the second Spin call paid
			// nothing.
			Assert.Equal(before + s.coins, World.player.get_monets());
			Assert.Equal(s.bonus_percent, World.player.get_wheel_purchase_bonus());
			// Only the daily spin moves the next wheel time 24 hours on; free spins must leave it
			// where it was.
			if (i == 0) Assert.InRange(World.player.get_next_wheel_time(), DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
			else Assert.Equal(nextWheel, World.player.get_next_wheel_time());

			Assert.True(wheel.gameObject.activeSelf);
			// The wheel stays visible until hideDelay has passed, then hides.
			Host.Run(wheel.hideDelay + 0.1f);
			Assert.False(wheel.gameObject.activeSelf);
		}
		Assert.True(coins && bonus);
	}

	[Fact]
	public void The_back_key_ends_auto_spin_first_closes_a_window_up_and_else_quits()
	{
		SlotsPrefab();
		WindowPrefab<Window_Settings>(EGameWindow.wnd_settings);
		Boot();
		UISlotController.instance.SetAutoSpinMode(true);
		// The first Escape only turns auto spin off and does not quit.
		Host.PressKey(KeyCode.Escape);
		Host.Step(0.1f);
		Assert.False(UISpinButton.AutoMode);
		Assert.False(Application.isQuitting);

		// The auto spin already under way finishes, so exactly one spin is counted.
		Host.Run(4f);
		Assert.Equal(1, PlayerPrefs.GetInt(Player.TOTAL_SPIN));
		Slots().lobbyHudHandler.on_button_settings();
		// With a window up, Escape closes it instead of quitting.
		Host.PressKey(KeyCode.Escape);
		Host.Step(0.1f);
		Assert.Empty(Shown());
		Assert.False(Application.isQuitting);

		// With no window and no auto spin left, Escape quits.
		Host.PressKey(KeyCode.Escape);
		Host.Step(0.1f);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void Settings_turn_the_handle_off_and_on_for_this_and_the_next_screen()
	{
		SlotsPrefab();
		Window_Settings prefab = WindowPrefab<Window_Settings>(EGameWindow.wnd_settings);
		prefab.handleLabel = Child<UILabel>(prefab.gameObject, "Handle");
		Boot();
		Slots().lobbyHudHandler.on_button_settings();
		Window_Settings settings = GameObject.Find("Anchor").GetComponentInChildren<Window_Settings>();
		Assert.Equal("ON", settings.handleLabel.text);

		// Turning the handle off hides it at once, and a reload of the slots screen keeps it
		// hidden; the reload replaces the old screen, so only one ScreenSlots remains.
		settings.on_button_handle();
		Assert.Equal("OFF", settings.handleLabel.text);
		Assert.False(Slots().Hundle.activeSelf);
		ScreenManager.load_screen(EScreen.slots);
		Host.Step(0.1f);
		Assert.False(Slots().Hundle.activeSelf);
		Assert.Single(GameObject.Find("Anchor").GetComponentsInChildren<ScreenSlots>());

		settings.on_button_handle();
		Assert.True(Slots().Hundle.activeSelf);
		ScreenManager.load_screen(EScreen.slots);
		Host.Step(0.1f);
		Assert.True(Slots().Hundle.activeSelf);
	}

	[Fact]
	public void Queued_windows_show_one_at_a_time_in_enum_order()
	{
		WindowPrefab<WindowBase>(EGameWindow.wnd_help);
		WindowPrefab<WindowBase>(EGameWindow.wnd_add_found);
		WindowPrefab<WindowBase>(EGameWindow.wnd_promo);
		Boot();
		List<EGameWindow> closed = new List<EGameWindow>();
		bool listDone = false;
		// Promo is queued before help, yet help is shown first because the queue goes by enum
		// order, not by the order of adding.
		WindowManager.add_window_to_show_list(EGameWindow.wnd_promo, null, wd => closed.Add(wd.window_name));
		WindowManager.add_window_to_show_list(EGameWindow.wnd_help, null, wd => closed.Add(wd.window_name));
		Assert.Empty(Shown());
		WindowManager.show_windows_list(() => listDone = true);
		Assert.Equal(new[] { EGameWindow.wnd_help }, Shown());

		// A window queued while one is up waits its turn, by priority.
		WindowManager.add_window_to_show_list(EGameWindow.wnd_add_found);
		WindowManager.press_back();
		Host.Step(0.1f);
		Assert.Equal(new[] { EGameWindow.wnd_help }, closed);
		Assert.Equal(new[] { EGameWindow.wnd_add_found }, Shown());
		WindowManager.press_back();
		Host.Step(0.1f);
		Assert.Equal(new[] { EGameWindow.wnd_promo }, Shown());
		// The list callback fires only after the last queued window closes.
		Assert.False(listDone);
		WindowManager.press_back();
		Host.Step(0.1f);
		Assert.Empty(Shown());
		Assert.True(listDone);
		Assert.Equal(new[] { EGameWindow.wnd_help, EGameWindow.wnd_promo }, closed);
		// A window with no prefab of its name gets none, not another window's.
		Assert.Null(ResourcesManager.instance.LoadPrefab(EGameWindow.wnd_settings.ToString()));
	}

	[Fact]
	public void A_modal_window_shows_beside_the_queue_and_leaves_it_when_closed()
	{
		WindowPrefab<WindowBase>(EGameWindow.wnd_help);
		WindowPrefab<WindowBase>(EGameWindow.wnd_promo);
		WindowPrefab<WindowBase>(EGameWindow.wnd_settings);
		Boot();
		WindowManager.show_window(EGameWindow.wnd_help);
		WindowManager.show_window(EGameWindow.wnd_promo);
		bool modalClosed = false;
		// The modal window comes up next to help while promo waits in the queue.
		WindowManager.show_modal_window(EGameWindow.wnd_settings, null, wd => modalClosed = true);
		Assert.Equal(new[] { EGameWindow.wnd_help, EGameWindow.wnd_settings }, Shown());

		// Back reaches the queued window, not the modal one.
		WindowManager.press_back();
		Host.Step(0.1f);
		Assert.Equal(new[] { EGameWindow.wnd_settings, EGameWindow.wnd_promo }, Shown());

		WindowManager.modal_window.hide();
		Host.Step(0.1f);
		Assert.True(modalClosed);
		Assert.Equal(new[] { EGameWindow.wnd_promo }, Shown());
		// Closing the modal window runs its callback and leaves promo as the one window still
		// counted in the list.
		Assert.Equal(1, WindowManager.WindowsCountInList);
	}
}

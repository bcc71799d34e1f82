/// <summary>
/// Windows that WindowManager shows; the name is the window prefab's name, and the order is the
/// queue's priority (a lower value is shown first).
/// </summary>
public enum EGameWindow
{
	wnd_mega_win,
	wnd_big_win,
	wnd_bonus_by_timer,
	wnd_add_found,
	wnd_settings,
	wnd_help,
	wnd_promo,
	wnd_banner
}

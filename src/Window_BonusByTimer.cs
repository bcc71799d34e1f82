using UnityEngine;

/// <summary>
/// The timed bonus window. Init takes object[]{amount, title, text}; the close button calls hide.
/// </summary>
public class Window_BonusByTimer : WindowBase
{
	public UILabel amountLabel;
	public UILabel titleLabel;
	public UILabel textLabel;

	public override EGameWindow GetWindowType () { return EGameWindow.wnd_bonus_by_timer; }

	public override void Init (object init_params)
	{
		object[] prms = init_params as object[];
		if (prms == null)
			return;

		SetText (amountLabel, prms, 0);
		SetText (titleLabel, prms, 1);
		SetText (textLabel, prms, 2);
	}

	static void SetText (UILabel label, object[] prms, int index)
	{
		if (label != null && index < prms.Length && prms[index] != null) {
			label.text = prms[index].ToString ();
		}
	}
}

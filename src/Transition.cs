/// <summary>
/// The loading overlay: World's spinner.
/// </summary>
public class Transition
{
	public static void Set (bool on)
	{
		// Nothing to show before the World and its spinner exist.
		if (World.instance == null || World.instance.spinner == null)
			return;

		if (on) {
			World.ShowSpinner ();
		} else {
			World.HideSpinner ();
		}
	}
}

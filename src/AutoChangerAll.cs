/*
 * Loads six prefabs from Resources under Bundles/prefabs, takes the AutoChanger component of each
 * and then calls Build on all of them in array order.
 */
using UnityEngine;

public class AutoChangerAll : AutoChanger {

	private const string prefabsPath = "Bundles/prefabs/";

	AutoChanger[] autoChangers = new AutoChanger[6];

	#region Public methods

	public override void Build() {
		// If a path loads nothing, the cast yields null and GetComponent throws
		// NullReferenceException. All six loads happen before any Build runs, so a failed load
		// means none are built.
		autoChangers[0] = (Resources.Load (prefabsPath+"screens/slots") as GameObject).GetComponent<AutoChanger>();
		autoChangers[1] = (Resources.Load (prefabsPath+"windows/wnd_add_found") as GameObject).GetComponent<AutoChanger>();
		autoChangers[2] = (Resources.Load (prefabsPath+"windows/wnd_help") as GameObject).GetComponent<AutoChanger>();
		autoChangers[3] = (Resources.Load (prefabsPath+"windows/wnd_promo") as GameObject).GetComponent<AutoChanger>();
		autoChangers[4] = (Resources.Load (prefabsPath+"windows/wnd_rate_us") as GameObject).GetComponent<AutoChanger>();
		autoChangers[5] = (Resources.Load (prefabsPath+"windows/wnd_settings") as GameObject).GetComponent<AutoChanger>();

		foreach(var ac in autoChangers)
			ac.Build();
	}

	#endregion
}

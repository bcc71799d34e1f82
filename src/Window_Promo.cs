using System;
using System.IO;
using System.Linq;
using UnityEngine;
using OnePF;

/// <summary>
/// Lists the cached promos: one PromoItem row per promo file, made from the blank line.
/// </summary>
public class Window_Promo : WindowBase
{
	public Transform blankLine;
	public UIGrid grid;

	public override EGameWindow GetWindowType () { return EGameWindow.wnd_promo; }

	public override void Init (object init_params)
	{
		// The rows need to know which apps are already installed.
		PromoItem.onDeviceList = new AndroidConfig ().ListAppsOnDeviceFromList ();

		// The template is moved out of the grid so it is neither shown nor laid out.
		blankLine.parent = transform;
		blankLine.gameObject.SetActive (false);

		if (string.IsNullOrEmpty (PromoController.FullPath) || !Directory.Exists (PromoController.FullPath))
			return;

		string[] files = Directory.GetFiles (PromoController.FullPath)
			.Select (x => Path.GetFileName (x))
			.Where (x => x.EndsWith (PromoController.Extension))
			.OrderBy (x => x, StringComparer.Ordinal)
			.ToArray ();

		foreach (string file in files) {
			// A file whose promo info was not kept can't make a row.
			if (!PlayerPrefs.HasKey (file))
				continue;

			GameObject line = (GameObject)Instantiate (blankLine.gameObject);
			line.SetActive (true);
			line.transform.parent = grid.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			// The grid lays rows out by name, which keeps the files' order.
			line.name = file;
			line.GetComponentInChildren<PromoItem> ().Init (file);
		}

		grid.repositionNow = true;
	}
}

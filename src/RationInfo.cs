/*
 * Holds a JSON payout table; GetRation returns the entry for a win depth, or 0 past its end.
 */
using UnityEngine;

public class RationInfo
{
	public int id;
	public int[] ration = new int[0];

	public RationInfo(OnePF.JSON json) {
		id = json.ToInt("id");
		ration = json.ToArray<int>("ration");
	}

	public float GetRation (int deep)
	{
		float mult = 0;
		if (deep < ration.Length) {
			mult = ration [deep];
		}

		return mult;
	}
}

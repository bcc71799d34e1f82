using System.Collections;
using UnityEngine;

/// <summary>
/// The daily fortune wheel. A spin picks one sector at random: coins, or a bonus percent on every
/// shop purchase until a later spin sets another.
/// </summary>
public class Wheel : MonoBehaviour
{
	/// <summary>
	/// One sector: coins when coins is above 0, else a purchase bonus of bonus_percent.
	/// </summary>
	public class Sector
	{
		public readonly int coins;
		public readonly int bonus_percent;

		public Sector (int coins, int bonus_percent)
		{
			this.coins = coins;
			this.bonus_percent = bonus_percent;
		}
	}

	public static readonly Sector[] sectors = {
		new Sector (5000, 0),
		new Sector (0, 10),
		new Sector (10000, 0),
		new Sector (20000, 0),
		new Sector (0, 20),
		new Sector (30000, 0),
		new Sector (50000, 0),
		new Sector (0, 50)
	};

	// Seconds the wheel stays up after a spin.
	public float hideDelay = 1f;

	private bool m_daily;
	private bool m_spinning;

	// The sector of the last spin, null before the first.
	public Sector lastSector;

	public void openWheel (bool daily, bool spinNow)
	{
		m_daily = daily;
		gameObject.SetActive (true);

		if (spinNow) {
			Spin ();
		}
	}

	public void Spin ()
	{
		if (m_spinning || !gameObject.activeInHierarchy)
			return;
		m_spinning = true;

		Sector sector = sectors[Random.Range (0, sectors.Length)];
		lastSector = sector;

		if (sector.coins > 0) {
			World.player.update_monets (sector.coins);
		} else {
			World.player.set_wheel_purchase_bonus (sector.bonus_percent);
		}

		// The daily spin is used up until the next wheel time.
		if (m_daily) {
			m_daily = false;
			World.player.reset_next_wheel_time ();
		}

		StartCoroutine (HideLater ());
	}

	IEnumerator HideLater ()
	{
		yield return new WaitForSeconds (hideDelay);
		m_spinning = false;
		gameObject.SetActive (false);
	}
}

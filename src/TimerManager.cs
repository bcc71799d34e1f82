using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps when each game timer ends, as read from the player's next bonus and wheel times.
/// </summary>
public class TimerManager
{
	private static Dictionary<ETimer, DateTime> m_end_times = new Dictionary<ETimer, DateTime> ();

	/// <summary>
	/// Reads every timer; owner is the object that runs the game (World).
	/// </summary>
	public static void StartTimers (GameObject owner)
	{
		foreach (ETimer timer in Enum.GetValues (typeof (ETimer))) {
			TimerStart (timer);
		}
	}

	/// <summary>
	/// Reads the timer's end again; PlayerMobile calls it when it resets a timer's end.
	/// </summary>
	public static void TimerStart (ETimer timer)
	{
		if (World.player == null)
			return;

		m_end_times[timer] = timer == ETimer.bonus ? World.player.get_next_bonus_time () : World.player.get_next_wheel_time ();
	}

	/// <summary>
	/// When the timer ends; DateTime.MinValue before it is read.
	/// </summary>
	public static DateTime GetEndTime (ETimer timer)
	{
		DateTime end;
		return m_end_times.TryGetValue (timer, out end) ? end : DateTime.MinValue;
	}

	/// <summary>
	/// Time left until the timer ends; zero once it has ended or before it is read.
	/// </summary>
	public static TimeSpan GetTimeLeft (ETimer timer)
	{
		TimeSpan left = GetEndTime (timer) - DateTime.Now;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}
}

/*
 * Static formulas that turn a level into bet limits, payline counts and experience targets. Most
 * are arithmetic on level alone: max_bet is 100 × level and min_bet is 5 × level, and the
 * experience and bonus formulas multiply max_bet by max_lines. next_bet walks the m_bet_steps
 * table in min_bet units. museum_bonus is the only one that reads the current player.
 */
using UnityEngine;

public class GameData
{
	public static int max_lines(int level)
	{
		// Levels 5 and up get 5 lines; lower levels index m_max_lines, so level 0 gives 0 and a
		// negative level throws.
		int value = 5;
		if(level < 5)
			value = m_max_lines[level];
		return value;
	}

	public static float max_bet(int level)
	{
		return 5f * level * 20f;
	}

    public static float levelup_bonus(int level)
	{
		return max_lines(level) * max_bet(level);
	}

	public static float min_bet(int level)
	{
		return level * 5f;
	}

    public static float revard_for_levelup(int level)

	{
		return 250f * level;
	}

	public static float experience_for_levelup(int level)
	{
		// Level 2: 10 × 2 × 200 × 5 = 20000.
		return 10f * level * max_bet(level) * max_lines(level);
	}

	public static float experience_on_level(int level)
	{
		float exp = 0;
		// Sums the requirement of every level below this one: level 3 gives 5000 + 20000 = 25000,
		// and level 1 or lower gives 0.
		for(int i = 1; i < level; i++)
		{
			exp += 10f * i * max_bet(i) * max_lines(i);
		}
		return exp;
	}

	public static int num_of_bets_for_levelup(int level)
	{
		// Cancels down to 10 × level, e.g. 40 at level 4.
		return Mathf.RoundToInt(experience_for_levelup(level) / (max_bet(level) * max_lines(level)));
	}

	private static int[] m_bet_steps = { 0, 1, 2, 4, 8, 16, 20 };
	private static int[] m_max_lines = { 0, 5, 5, 5, 5 };
	public static float bet_by_num_and_levelup(int num, int level)
	{
		// Caps num at the last step index: num 3 gives 3 × 4 = 12, and num 9 gives 6 × 20 = 120.
		if(num > 6)
			num = 6;
		
		return num * m_bet_steps[num] * 1f;
	}

	public static float next_bet(float bet, int level)
	{
		// Level 2 (min 10, max 200): bet 40 is step value 4 at index 3, so the next bet is 10 × 8
		// = 80. The last step or max_bet wraps to index 0 and returns min_bet, and a bet matching
		// no step jumps to max_bet.
		int num1 = Mathf.RoundToInt(bet / min_bet(level));
		int num2 = System.Array.IndexOf(m_bet_steps, num1);
		if((num2 == 6) || (bet >= max_bet(level)))
		{
			num2 = 0;
		}
		if(num2 == -1)
			return max_bet(level);
		return min_bet(level) * m_bet_steps[num2 + 1] * 1f;
	}

	public static int museum_bonus()
	{
		int value = 500;

		int level = World.player.get_level();
		// Later checks overwrite earlier ones, so level 12 yields 2000.
		if(level >= 5)
			value = 1000;
		if(level >= 10)
			value = 2000;
		if(level >= 15)
			value = 3000;
		if(level >= 20)
			value = 5000;

		return value;
	}

    public const int BONUS_HOURS = 3;
    public const int WHEEL_HOURS = 24;
    public const int FIRST_PAY_TIMER_MINUTES = 2160;
    
    /// <summary>
    /// Ascending thresholds; the last three entries repeat one value.
    /// </summary>
    public static int[] ach_levels = {
        6000,
        10000,
        16000,
        25000,
        47000,
        64000,
        88000,
        100000,
        150000,
        200000,
        250000,
        300000,
        500000,
        700000,
        900000,
        1000000,
        1250000,
        1500000,
        1750000,
        2000000,
        2250000,
        2500000,
        2750000,
        3000000,
        3250000,
        3500000,
        3750000,
        4000000,
        4250000,
        4500000,
        4750000,
        5000000,
        5250000,
        5500000,
        5750000,
        6000000,
        6250000,
        6500000,
        6750000,
        7000000,
        7250000,
        7500000,
        7750000,
        8000000,
        8250000,
        8500000,
        8750000,
        9000000,
        9250000,
        9500000,
        9750000,
        10000000,
        11250000,
        11500000,
        11750000,
        12000000,
        12250000,
        12500000,
        12750000,
        13000000,
        2000000000,
        2000000000,
        2000000000
    };
}

/*
 * Keeps every player value from the base class in PlayerPrefs instead of fields, so the state
 * survives restarts. init must run first: it writes defaults for missing keys, including the three
 * date keys whose getters parse the stored string with no fallback. Getters read the store
 * directly. Most setters write and call PlayerPrefs.Save at once, and many then raise the matching
 * static event from Player. Dates are kept as the string form of DateTime.ToBinary and read back
 * through Convert.ToInt64 and DateTime.FromBinary.
 */
using System;
using UnityEngine;

public class PlayerMobile : Player
{
	public PlayerMobile()
	{
	}

	public override void init(EventHandler callback)
	{
        // Each block writes a default only when its key is absent, so existing saves are kept;
        // starting values are 0 experience, 200000 coins, level 1 and 10 crystals.
        if (!PlayerPrefs.HasKey(KEY_EXPERIENCE))
        {
            PlayerPrefs.SetFloat(KEY_EXPERIENCE, 0.0f);
        }

        if (!PlayerPrefs.HasKey(KEY_MONETS))
        {
            PlayerPrefs.SetFloat(KEY_MONETS, 200000.0f);
        }

        // A stored level of 0 is treated like a missing key: the level is reset to 1 and listeners
        // are told.
        if (!PlayerPrefs.HasKey(KEY_LEVEL) || get_level() == 0)
        {
            PlayerPrefs.SetInt(KEY_LEVEL, 1);
            UpdateLevelEvent(1);
        }

        if (!PlayerPrefs.HasKey(KEY_NUM_BETS) )
        {
            PlayerPrefs.SetInt(KEY_NUM_BETS, 0);
        }

        // The reset methods store the current time plus a period, so a new player waits 3 hours
        // for the bonus and 24 for the wheel, and the first-entry time becomes now.
        if (!PlayerPrefs.HasKey(KEY_NEXT_BONUS_TIME))
        {
            reset_next_bonus_time();
        }

        if( !PlayerPrefs.HasKey(KEY_NEXT_WHEEL_TIME))
        {
            reset_next_wheel_time();
        }

        if (!PlayerPrefs.HasKey(KEY_FIRST_ENTER_TIME))
        {
            reset_first_time_enter();
        }

        if( !PlayerPrefs.HasKey(KEY_EXTRA_WILD_COUNT))
        {
            PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, 0);
        }

        if (!PlayerPrefs.HasKey(KEY_EXTRA_SCATTER_COUNT))
        {
            PlayerPrefs.SetInt(KEY_EXTRA_SCATTER_COUNT, 0);
        }

        if (!PlayerPrefs.HasKey(KEY_EXTRA_BONUS_COUNT))
        {
            PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, 0);
        }

        if (!PlayerPrefs.HasKey(KEY_FREE_SPINS_COUNT))
        {
            PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, 0);
        }

        if( !PlayerPrefs.HasKey(KEY_LAST_BET ))
        {
            // The default bet is GameData's minimum bet for level 1.
            PlayerPrefs.SetFloat(KEY_LAST_BET, GameData.min_bet( 1 ) );
        }

        if( !PlayerPrefs.HasKey(KEY_PLAY_TIMES ))
        {
            PlayerPrefs.SetInt(KEY_PLAY_TIMES, 0);
        }

        if( !PlayerPrefs.HasKey(KEY_CRYSTALS))
        {
            PlayerPrefs.SetInt(KEY_CRYSTALS, 10);
        }

        if( !PlayerPrefs.HasKey(KEY_TINY_JACKPOT_ADD))
        {
            PlayerPrefs.SetFloat(KEY_TINY_JACKPOT_ADD, 0.0f );
        }

        if( !PlayerPrefs.HasKey(KEY_HUGE_JACKPOT_ADD))
        {
            PlayerPrefs.SetFloat(KEY_HUGE_JACKPOT_ADD, 0.0f );
        }

        // One Save covers the plain defaults written above; the reset calls also save on their
        // own.
        PlayerPrefs.Save();

        // Unlike the base init, the callback is optional here.
        if (callback != null)
        {
            callback(null, null);
        }
	}

    public override int get_boost_counter()
    {
        // Defaults to 0 when never set; set_boost_counter replaces the value rather than adding to
        // it.
        return PlayerPrefs.GetInt(KEY_BOOST_COUNTER, 0);
    }

    public override void set_boost_counter(int value)
    {
        PlayerPrefs.SetInt(KEY_BOOST_COUNTER, value);
        PlayerPrefs.Save();

        BoostChanged();
    }

    public override int get_crystals_count()
    {
        return PlayerPrefs.GetInt(KEY_CRYSTALS, 0);
    }

    /// <summary>
    /// Reads the old count, stores the old count plus value and reports both, e.g. 10 and 5 give
    /// CrystalsCountChanged(10, 15), followed by the general state event.
    /// </summary>
    public override void update_crystals_count(int value)
    {
        Int32 oldValue = get_crystals_count();
        Int32 newValue = oldValue + value;

        PlayerPrefs.SetInt(KEY_CRYSTALS, newValue );
        PlayerPrefs.Save();

        CrystalsCountChanged(oldValue, newValue);

        PlayerStateChanged();
    }

    public override void set_last_bet_lines(int lines)
    {
        // The old count is read before the write so that the event fires only on a real change;
        // setting the same line count saves without notifying anyone.
        Int32 oldLinesCount = get_last_bet_lines();

        PlayerPrefs.SetInt(KEY_LAST_BET_LINES, lines);
        PlayerPrefs.Save();

        if (oldLinesCount != lines)
        {
            UpdateLinesCountEvent(lines);
        }
    }

    /// <summary>
    /// With nothing stored, the default is GameData's maximum line count for the current level, so
    /// it follows the level until lines are set once.
    /// </summary>
    public override int get_last_bet_lines()
    {
        return PlayerPrefs.GetInt(KEY_LAST_BET_LINES, GameData.max_lines(get_level()));
    }

    /// <summary>
    /// Needs the key written by init or reset_next_bonus_time; a ToBinary value also keeps the
    /// DateTime kind, which FromBinary restores.
    /// </summary>
    public override DateTime get_next_bonus_time()
    {
		return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_NEXT_BONUS_TIME)));
	}

    public override DateTime get_first_time_enter()
    {
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_FIRST_ENTER_TIME)));
    }

    public override DateTime get_next_wheel_time()
    {
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_NEXT_WHEEL_TIME)));
    }

    /// <summary>
    /// Stores the time 3 hours ahead and saves it before starting the bonus timer in TimerManager.
    /// </summary>
    public override void reset_next_bonus_time()
    {
		PlayerPrefs.SetString (KEY_NEXT_BONUS_TIME, DateTime.Now.AddHours ( 3 ) .ToBinary () .ToString ());
		PlayerPrefs.Save ();
        TimerManager.TimerStart(ETimer.bonus);
    }

    public override void reset_first_time_enter()
    {
        PlayerPrefs.SetString(KEY_FIRST_ENTER_TIME, DateTime.Now.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    public override void reset_next_wheel_time()
    {
        PlayerPrefs.SetString(KEY_NEXT_WHEEL_TIME, DateTime.Now.AddHours(24).ToBinary().ToString());
        PlayerPrefs.Save();
        TimerManager.TimerStart(ETimer.wheel_of_fortune);
    }

    /// <summary>
    /// The inner braces only form a nested block. The buy counter rises and both events fire
    /// whether or not pack_name is in the price table, because the result of BuyProccess is not
    /// looked at.
    /// </summary>
    public override void buy( string pack_name )
    {
        {
            GameConfData.Instance.m_priceManager.BuyProccess( pack_name );
            int _buy_times = PlayerPrefs.GetInt(KEY_BUY_TIMES, 0);
            PlayerPrefs.SetInt(KEY_BUY_TIMES, _buy_times + 1);
            PlayerPrefs.Save();

            PurchaseEvent( pack_name );
            PlayerStateChanged();
        }
    }

    /// <summary>
    /// GetFloat without a default returns 0 for a missing key. Listeners get PlayerStateChanged
    /// before MoneyChanged, e.g. update_monets(-500) on 2000 stores 1500 and sends (2000, 1500).
    /// </summary>
    public override float update_monets(float value)
    {
        float oldValue = PlayerPrefs.GetFloat(KEY_MONETS);
        float newValue = oldValue + value;

        PlayerPrefs.SetFloat(KEY_MONETS, newValue);
        PlayerPrefs.Save();

        PlayerStateChanged();
        MoneyChanged(oldValue, newValue);

        return newValue;
    }

    public override float get_monets()
    {
        return PlayerPrefs.GetFloat(KEY_MONETS);
    }

    /// <summary>
    /// Rounds the stored coins up and saves them; no event is raised.
    /// </summary>
    public override void ceil_monets()
    {
        float monets = PlayerPrefs.GetFloat(KEY_MONETS);
        monets = Mathf.Ceil(monets);
        PlayerPrefs.SetFloat(KEY_MONETS, monets);
        PlayerPrefs.Save();
    }
    public override float update_experience(float value)
    {
        float oldValue = PlayerPrefs.GetFloat(KEY_EXPERIENCE);
        float newValue = oldValue + value;

        PlayerPrefs.SetFloat(KEY_EXPERIENCE, newValue);
        PlayerPrefs.Save();

        ExperienceChanged(oldValue, newValue);

        return newValue;
    }

    public override float get_experience()
    {
        return PlayerPrefs.GetFloat(KEY_EXPERIENCE);
    }

    public override float get_total_expirience()
    {
        return get_experience() + GameData.experience_on_level(get_level());
    }

    /// <summary>
    /// Reads the stored level, writes level + 1 and leaves experience as it is.
    /// </summary>
    public override int update_level()
    {
        Int32 level = PlayerPrefs.GetInt(KEY_LEVEL) + 1;
        
        PlayerPrefs.SetInt(KEY_LEVEL, level);
        PlayerPrefs.Save();

        UpdateLevelEvent(level);

        return level;
    }

    public override int get_level()
    {
        Int32 level = PlayerPrefs.GetInt(KEY_LEVEL);
		return level;
    }

    public override int get_extra_wild_count()
    {
        return PlayerPrefs.GetInt(KEY_EXTRA_WILD_COUNT);
    }

    public override int get_extra_bonus_count()
    {
        return PlayerPrefs.GetInt(KEY_EXTRA_BONUS_COUNT);
    }

    public override int get_extra_scatter_count()
    {
        return PlayerPrefs.GetInt(KEY_EXTRA_SCATTER_COUNT);
    }

    public override int get_free_spins_count()
    {
        return PlayerPrefs.GetInt(KEY_FREE_SPINS_COUNT, 0 );
    }


    internal override int update_extra_wild_count(int count)
    {
        int new_count = get_extra_wild_count();
        new_count += count;

        PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, new_count);
        PlayerPrefs.Save();

        ExtraMarksCountChangedEvent(EExtraMarkType.wild, new_count);

        return new_count;
    }

    internal override int update_extra_bonus_count(int count)
    {
        int new_count = get_extra_bonus_count();
        new_count += count;

        PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, new_count);
        PlayerPrefs.Save();

        ExtraMarksCountChangedEvent(EExtraMarkType.bonus, new_count);

        return new_count;
    }

    public override int get_free_spins_multiple()
    {
        return PlayerPrefs.GetInt(KEY_FREE_SPINS_MULTIPLE, 1);
    }
    
    /// <summary>
    /// Redraws only when no free spins are stored, so a series in progress keeps its multiplier,
    /// and when min equals max that value is used. Otherwise the thresholds start at 50, and each
    /// step closes half the gap to 100 with integer division: for min 2 and max 5 the cut-offs are
    /// 50, 75 and 87, so 2 gets 50%, 3 gets 25%, 4 gets 12% and 5 the remaining 13%.
    /// </summary>
    internal override void set_free_spins_multiple(Int32 min, Int32 max)
    {
        if (get_free_spins_count() == 0)
        {
            if (min == max)
            {
                PlayerPrefs.SetInt(KEY_FREE_SPINS_MULTIPLE, min);
            }
            else
            {
                int random = UnityEngine.Random.Range(0, 100);
                bool isGet = false;
                int next_count = 50;
                for (int i = min; i < max && !isGet; ++i)
                {
                    if (random < next_count)
                    {
                        PlayerPrefs.SetInt(KEY_FREE_SPINS_MULTIPLE, i);
                        isGet = true;
                    }

                    // This runs even after a match; isGet ends the loop at the next condition
                    // check.
                    next_count = next_count + (100 - next_count) / 2;
                }

                // If no threshold matched, including when min is above max and the loop never
                // runs, max is stored.
                if (!isGet)
                {
                    PlayerPrefs.SetInt(KEY_FREE_SPINS_MULTIPLE, max);
                }
            }
        }
    }

    internal override void set_free_spins_count(Int32 min, Int32 max, Int32 minMul, Int32 maxMul )
    {
        // The count is drawn first but stored only after set_free_spins_multiple runs, so that
        // method's zero check sees the previous count; max + 1 makes max reachable because
        // Random.Range excludes its upper int bound.
        Int32 freeSpinCount = UnityEngine.Random.Range(min, max + 1);

        set_free_spins_multiple(minMul, maxMul);


        PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, freeSpinCount);
        PlayerPrefs.Save();

        Player.UpdateFreeSpinCountEvent(freeSpinCount);
    }

    public override float get_last_bet()
    {
        return PlayerPrefs.GetFloat(KEY_LAST_BET);
    }

    /// <summary>
    /// Raises BetChanged even when the bet is unchanged, unlike the line setter.
    /// </summary>
    public override void set_last_bet(float bet)
    {
        float oldBet = get_last_bet();

        PlayerPrefs.SetFloat(KEY_LAST_BET, bet);
        PlayerPrefs.Save();

        BetChanged(oldBet, bet);
    }

    public override float get_tiny_jackpot_add()
    {
        return PlayerPrefs.GetFloat(KEY_TINY_JACKPOT_ADD);
    }

    public override void set_tiny_jackpot_add(float tiny_jackpot_add)
    {
        PlayerPrefs.SetFloat(KEY_TINY_JACKPOT_ADD, tiny_jackpot_add);
        PlayerPrefs.Save();
    }

    public override float get_huge_jackpot_add()
    {
        return PlayerPrefs.GetFloat(KEY_HUGE_JACKPOT_ADD);
    }

    public override void set_huge_jackpot_add(float huge_jackpot_add)
    {
        PlayerPrefs.SetFloat(KEY_HUGE_JACKPOT_ADD, huge_jackpot_add);
        PlayerPrefs.Save();
    }

    public override int num_bets()
    {
        return PlayerPrefs.GetInt(KEY_NUM_BETS);
    }

    public override int update_num_bets(int value)
    {
        int num_bets = PlayerPrefs.GetInt(KEY_NUM_BETS) + value;

        PlayerPrefs.SetInt(KEY_NUM_BETS, num_bets);
        PlayerPrefs.Save();

        return num_bets;
    }

    public override int play_times()
    {
        return PlayerPrefs.GetInt(KEY_PLAY_TIMES);
    }

    public override int buy_times()
    {
        return PlayerPrefs.GetInt(KEY_BUY_TIMES, 0);
    }

    public override int update_play_times()
    {
        // Adds exactly one to the stored value and saves it.
        int play_times = this.play_times() + 1;

        PlayerPrefs.SetInt(KEY_PLAY_TIMES, play_times);
        PlayerPrefs.Save();

        return play_times;
    }

    internal override float get_bonus_coins()
    {
        return GameData.museum_bonus();
    }

    internal override int get_wheel_purchase_bonus()
    {
        return PlayerPrefs.GetInt(KEY_WHEEL_PURCHASE_BONUS, 0);
    }

    internal override void set_wheel_purchase_bonus(Int32 value)
    {
        PlayerPrefs.SetInt(KEY_WHEEL_PURCHASE_BONUS, value);
        PlayerPrefs.Save();
    }

    internal override DateTime get_first_pay_timer()
    {
        // The first call creates an expiry 2160 minutes (36 hours) after that moment and saves it;
        // later calls return the same stored time.
        if (!PlayerPrefs.HasKey(KEY_FIRST_PAY_TIMER_EXPIRE))
        {
            PlayerPrefs.SetString(KEY_FIRST_PAY_TIMER_EXPIRE, DateTime.Now.AddMinutes(2160).ToBinary().ToString());
            PlayerPrefs.Save();
        }

        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY_FIRST_PAY_TIMER_EXPIRE)));
    }

    internal override void reset_first_pay_timer()
    {
        // Only changes a timer that already exists, moving its expiry 36 hours into the past so it
        // compares as expired. If get_first_pay_timer was never called, nothing is written, and
        // that method later starts a fresh 36-hour window.
        if (PlayerPrefs.HasKey(KEY_FIRST_PAY_TIMER_EXPIRE))
        {
            PlayerPrefs.SetString(KEY_FIRST_PAY_TIMER_EXPIRE, DateTime.Now.AddMinutes(-2160).ToBinary().ToString());
            PlayerPrefs.Save();
        }
    }

    internal override float get_total_bets()
    {
        // With nothing stored, the totals start at 1, so a first update_total_bets(100) stores
        // 101.
        return PlayerPrefs.GetFloat(KEY_TOTAL_BETS, 1f);
    }

    internal override void update_total_bets(float value)
    {
        // Writes without calling Save; the next PlayerPrefs.Save call anywhere flushes it along
        // with the other keys.
        PlayerPrefs.SetFloat(KEY_TOTAL_BETS, get_total_bets() + value);
    }

    internal override float get_total_wins()
    {
        return PlayerPrefs.GetFloat(KEY_TOTAL_WINS, 1f);
    }

    internal override void update_total_wins(float value)
    {
        PlayerPrefs.SetFloat(KEY_TOTAL_WINS, get_total_wins() + value);
    }
}

/*
 * Holds the player's progress and economy state (coins, crystals, experience, level, last bet and
 * lines, free spins, extra mark counts, jackpot additions and several timers) behind virtual
 * getters and updaters that keep it in plain fields. Callers go through these methods, so a
 * subclass can swap the storage; PlayerMobile overrides them to keep the same values in
 * PlayerPrefs. Change notifications go through static events and static raise helpers, so every
 * subscriber hears about changes from any instance. In this base class only update_level and the
 * wild and bonus mark updaters raise events.
 */
using System;
using UnityEngine;

public abstract class Player
{

    public Player m_player;
    /// <summary>
    /// These are static readonly rather than const, so their values are read at run time instead of
    /// being copied into code that uses them.
    /// </summary>
    public static readonly string AD_EVERY_SPIN = "SpinAmount";
    public static readonly string TOTAL_SPIN = "TotalSpin";
    public static readonly string RATE_US_TARGET = "RateUsTarget";
    public static readonly string AD_SPIN_TYPE = "AdType";
    public static readonly string AD_SPIN_FREQ_OTHER = "OtherFreq";
    public static readonly string AD_SPIN_FREQ_APPLOV = "ApplovinFreq";
    public static readonly string AD_SPIN_FREQ_ADMOB = "AdMobFreq";

    public const int LEVEL_5 = 5;
    public const int LEVEL_10 = 10;
    public const int LEVEL_15 = 15;
    public const int LEVEL_20 = 20;


    /// <summary>
    /// PlayerPrefs key names under which PlayerMobile stores each value; renaming one makes data
    /// saved under the old name unreachable, and reads then fall back to their defaults.
    /// </summary>
    public const string KEY_EXPERIENCE = "EXPERIENCE";
    public const string KEY_CRYSTALS = "CRYSTALS";
    public const string KEY_MONETS = "MONETS";
    public const string KEY_LEVEL = "LEVEL";
    public const string KEY_NUM_BETS = "NUM_BETS";
    public const string KEY_TINY_JACKPOT_ADD = "TINY_JACKPOT_ADD";
    public const string KEY_HUGE_JACKPOT_ADD = "HUGE_JACKPOT_ADD";
    public const string KEY_NEXT_BONUS_TIME = "NEXT_BONUS_TIME";
    public const string KEY_NEXT_WHEEL_TIME = "NEXT_WHEEL_TIME";
    public const string KEY_FIRST_ENTER_TIME = "FIRST_ENTER_TIME";
    public const string KEY_TOTAL_BETS = "TOTAL_BETS";
    public const string KEY_TOTAL_WINS = "TOTAL_WINS";
    public const string KEY_EXTRA_WILD_COUNT = "EXTRA_WILD_COUNT";
    public const string KEY_EXTRA_SCATTER_COUNT = "EXTRA_SCATTER_COUNT";
    public const string KEY_EXTRA_BONUS_COUNT = "EXTRA_BONUS_COUNT";
    public const string KEY_FREE_SPINS_COUNT = "FREE_SPINS_COUNT";
    public const string KEY_FREE_SPINS_MULTIPLE = "FREE_SPINS_MULTIPLE";
    public const string KEY_LAST_BET = "LAST_BET";
    public const string KEY_PLAY_TIMES = "PLAY_TIMES";
    public const string KEY_BUY_TIMES = "BUY_TIMES";
    public const string KEY_LAST_BET_LINES = "LAST_BET_LINES";
    public const string KEY_FIRST_PAY_TIMER_EXPIRE = "FIRST_PAY_TIMER_EXPIRE";
    public const string KEY_BOOST_COUNTER = "BOOST_COUNTER";
    public const string KEY_WHEEL_PURCHASE_BONUS = "WHEEL_PURCHASE_BONUS";

    /// <summary>
    /// Delegate shapes for the events below: the two-value forms carry the value before and after a
    /// change, while the single-int form carries only the new value.
    /// </summary>
    public delegate void Event();
    public delegate void EventInt(Int32 level);
    public delegate void EventIntInt(Int32 oldValue, Int32 newValue);
    public delegate void EventFloatFloat(float oldValue, float newValue);
    public delegate void EventPurchase(string sku);
    public delegate void EventExtraMark(EExtraMarkType markType, Int32 count);

    /// <summary>
    /// The events are static, so one subscription covers every Player instance, and a subscriber
    /// stays referenced by the static delegate until it unsubscribes.
    /// </summary>
    public static event EventInt onLevelUpdated;
    public static event EventInt onFreeSpinCountChanged;
    public static event EventFloatFloat onPlayerExperienceChanged;
    public static event EventExtraMark onExtraMarksCountChanged;
    public static event Event onPlayerStateChanged;
    public static event EventFloatFloat onPlayerMoneyChanged;
    public static event EventFloatFloat onPlayerBetChanged;
    public static event EventIntInt onCrystalsCountChanged;
    public static event EventInt onLinesCountUpdated;
    public static event Event onBoostChanged;
    public static event EventPurchase onPurchase;

    /// <summary>
    /// Backing state for the base implementation only; PlayerMobile overrides every accessor that
    /// touches these fields and reads PlayerPrefs instead.
    /// </summary>
    protected DateTime m_next_bonus_time;
    protected DateTime m_next_wheel_time;
    protected DateTime m_first_time_enter;
    protected float m_monets;
    protected int m_crystals;
    protected float m_experience;
    protected int m_wild_count;
    protected int m_bonus_count;
    protected int m_boost_counter;
    protected int m_scatter_count;
    protected int m_free_spins_count;
    protected float m_last_bet;
    protected float m_tiny_jackpot_add;
    protected float m_huge_jackpot_add;
    protected int m_num_bets;
    protected int m_play_times;
    protected int m_buy_times;
    protected int m_wheel_purchase_bonus;
    protected DateTime m_first_purchase_timer;
    /// <summary>
    /// The totals start at zero here, whereas PlayerMobile's getters default to 1 when nothing is
    /// stored.
    /// </summary>
    protected float m_total_bets = 0f;
    protected float m_total_wins = 0f;

    /// <summary>
    /// Lines, level and free-spin multiplier start at 1 rather than the int default of 0.
    /// </summary>
    protected int m_last_bet_lines = 1;
    protected int m_level = 1;
    protected int m_free_spins_multiple = 1;



    //EVENTS
    //
    public static void UpdateLevelEvent(int lvl)
    {
        // Each raise helper checks for null first because invoking an event that has no
        // subscribers would throw a NullReferenceException.
        if (onLevelUpdated != null)
        {
            onLevelUpdated(lvl);
        }
    }

    /// <summary>
    /// PlayerMobile.set_last_bet_lines raises this only when the stored line count actually
    /// changes.
    /// </summary>
    public static void UpdateLinesCountEvent(Int32 count)
    {
        if (onLinesCountUpdated != null)
        {
            onLinesCountUpdated(count);
        }
    }

    /// <summary>
    /// PlayerMobile.set_free_spins_count raises this with the newly drawn count.
    /// </summary>
    public static void UpdateFreeSpinCountEvent(Int32 count)
    {
        if (onFreeSpinCountChanged != null)
        {
            onFreeSpinCountChanged(count);
        }
    }

    /// <summary>
    /// The wild and bonus updaters raise this with the running total, not with the amount added.
    /// </summary>
    public static void ExtraMarksCountChangedEvent(EExtraMarkType markType, Int32 count)
    {
        if (onExtraMarksCountChanged != null)
        {
            onExtraMarksCountChanged(markType, count);
        }
    }

    /// <summary>
    /// Carries no payload, so listeners must read any values they need back from the player.
    /// </summary>
    public static void PlayerStateChanged()
    {
        if (onPlayerStateChanged != null)
        {
            onPlayerStateChanged();
        }
    }

    /// <summary>
    /// PlayerMobile.update_crystals_count raises this with the count it read and the sum it stored,
    /// and then raises PlayerStateChanged.
    /// </summary>
    public static void CrystalsCountChanged(Int32 oldValue, Int32 newValue)
    {
        if (onCrystalsCountChanged != null)
        {
            onCrystalsCountChanged(oldValue, newValue);
        }
    }

    public static void BoostChanged()
    {
        if (onBoostChanged != null)
        {
            onBoostChanged();
        }
    }

    public static void PurchaseEvent(string sku)
    {
        if (onPurchase != null)
        {
            onPurchase(sku);
        }
    }

    public static void ExperienceChanged(float oldValue, float newValue)
    {
        if (onPlayerExperienceChanged != null)
        {
            onPlayerExperienceChanged(oldValue, newValue);
        }
    }

    /// <summary>
    /// Passes both values so listeners can work with the difference, e.g. update_monets(500) on a
    /// balance of 1000 sends 1000 and 1500.
    /// </summary>
    public static void MoneyChanged(float oldValue, float newValue)
    {
        if (onPlayerMoneyChanged != null)
        {
            onPlayerMoneyChanged(oldValue, newValue);
        }
    }

    public static void BetChanged(float oldValue, float newValue)
    {
        if (onPlayerBetChanged != null)
        {
            onPlayerBetChanged(oldValue, newValue);
        }
    }

    /// <summary>
    /// The base setter raises no event; PlayerMobile's version notifies listeners when the value
    /// changes.
    /// </summary>
    public virtual void set_last_bet_lines(int lines)
    {
        m_last_bet_lines = lines;
    }

    public virtual int get_last_bet_lines()
    {
        return m_last_bet_lines;
    }

    /// <summary>
    /// Has nothing to load and reports completion at once with both arguments null; callback must
    /// not be null here because it is invoked without a check.
    /// </summary>
    public virtual void init(EventHandler callback)
    {
        callback(null, null);
    }

    /// <summary>
    /// Writes starting values straight to PlayerPrefs (200000 coins, level 1, the level-1 minimum
    /// bet) rather than to the fields. reset_next_bonus_time is virtual, so on PlayerMobile it also
    /// stores the new bonus time and starts its timer.
    /// </summary>
    void reset()
    {
        PlayerPrefs.SetFloat(KEY_EXPERIENCE, 0.0f);
        PlayerPrefs.SetFloat(KEY_MONETS, 200000.0f);
        PlayerPrefs.SetInt(KEY_NUM_BETS, 0);
        PlayerPrefs.SetInt(KEY_LEVEL, 1);
        PlayerPrefs.SetInt(KEY_EXTRA_WILD_COUNT, 0);
        PlayerPrefs.SetInt(KEY_EXTRA_BONUS_COUNT, 0);
        PlayerPrefs.SetInt(KEY_EXTRA_SCATTER_COUNT, 0);
        PlayerPrefs.SetInt(KEY_FREE_SPINS_COUNT, 0);
        reset_next_bonus_time();
        PlayerPrefs.SetFloat(KEY_LAST_BET, GameData.min_bet(1));
        PlayerPrefs.SetInt(KEY_PLAY_TIMES, 0);
        // A single Save at the end flushes all the keys written above.
        PlayerPrefs.Save();
    }

    public virtual int get_boost_counter()
    {
        return m_boost_counter;
    }

    public virtual void set_boost_counter(int value)
    {
        m_boost_counter = value;
    }

    public virtual int get_crystals_count()
    {
        return m_crystals;
    }

    /// <summary>
    /// Adds value to the count; a negative value lowers it.
    /// </summary>
    public virtual void update_crystals_count(int value)
    {
        m_crystals += value;
    }

    public virtual DateTime get_next_bonus_time()
    {
        return m_next_bonus_time;
    }

    public virtual DateTime get_next_wheel_time()
    {
        return m_next_wheel_time;
    }

    /// <summary>
    /// Sets the next wheel time 24 hours after the local time now.
    /// </summary>
    public virtual void reset_next_wheel_time()
    {
        m_next_wheel_time = DateTime.Now.AddHours(24);
    }

    public virtual DateTime get_first_time_enter()
    {
        return m_first_time_enter;
    }

    public virtual void reset_first_time_enter()
    {
        m_first_time_enter = DateTime.Now;
    }


    /// <summary>
    /// Sets the next bonus time 3 hours after the local time now.
    /// </summary>
    public virtual void reset_next_bonus_time()
    {
        m_next_bonus_time = DateTime.Now.AddHours(3);
    }

    /// <summary>
    /// Returns the new balance, so callers can change and read it in one call.
    /// </summary>
    public virtual float update_monets(float value)
    {
        m_monets += value;
        return m_monets;
    }

    public virtual void buy(string pack_name)
    {

    }

    public virtual float get_monets()
    {
        return m_monets;
    }

    /// <summary>
    /// Rounds the balance up to a whole number, e.g. 1234.2 becomes 1235, and -3.5 becomes -3.
    /// </summary>
    public virtual void ceil_monets()
    {
        m_monets = Mathf.Ceil(m_monets);
    }

    /// <summary>
    /// Adds to experience and returns the new total; the level is not checked or changed here.
    /// </summary>
    public virtual float update_experience(float value)
    {
        m_experience += value;
        return m_experience;
    }

    public virtual float get_experience()
    {
        return m_experience;
    }

    /// <summary>
    /// Adds the amount GameData.experience_on_level returns for the current level to the stored
    /// experience.
    /// </summary>
    public virtual float get_total_expirience()
    {
        return m_experience + GameData.experience_on_level(get_level());
    }

    /// <summary>
    /// Raises the level by exactly one per call, notifies listeners with the new level, and leaves
    /// experience unchanged.
    /// </summary>
    public virtual int update_level()
    {
        m_level++;
        UpdateLevelEvent(m_level);
        return m_level;
    }

    public virtual int get_level()
    {
        return m_level;
    }

    public virtual int get_extra_wild_count()
    {
        return m_wild_count;
    }

    /// <summary>
    /// Adds count, then raises the mark event with the new total and returns it, e.g. 3 stored plus
    /// 2 gives 5 in both places.
    /// </summary>
    internal virtual int update_extra_wild_count(int count)
    {
        m_wild_count += count;

        if (onExtraMarksCountChanged != null)
        {
            onExtraMarksCountChanged(EExtraMarkType.wild, m_wild_count);
        }

        return m_wild_count;
    }

    public virtual int get_extra_bonus_count()
    {
        return m_bonus_count;
    }

    internal virtual int update_extra_bonus_count(int count)
    {
        m_bonus_count += count;

        if (onExtraMarksCountChanged != null)
        {
            onExtraMarksCountChanged(EExtraMarkType.bonus, m_bonus_count);
        }

        return m_bonus_count;
    }

    public virtual int get_extra_scatter_count()
    {
        return m_scatter_count;
    }

    public virtual int get_free_spins_count()
    {
        return m_free_spins_count;
    }

    public virtual int get_free_spins_multiple()
    {
        return m_free_spins_multiple;
    }

    /// <summary>
    /// Draws a multiplier only when no free spins remain, so a series in progress keeps its
    /// multiplier. The roll of 0 to 99 maps to fixed odds: below 80 gives 2 (80%), 80 to 89 gives 3
    /// (10%), 90 to 94 gives 4 (5%), and 95 to 99 gives 5 (5%). min and max are not read.
    /// </summary>
    internal virtual void set_free_spins_multiple(Int32 min, Int32 max)
    {
        if (m_free_spins_count == 0)
        {
            int random = UnityEngine.Random.Range(0, 100);

            if (random < 80)
            {
                m_free_spins_multiple = 2;
            }
            else if( random < 90 )
            {
                m_free_spins_multiple = 3;
            }
            else if (random < 95)
            {
                m_free_spins_multiple = 4;
            }
            else
            {
                m_free_spins_multiple = 5;
            }
        }
    }

    /// <summary>
    /// The multiplier is decided before the count is replaced, so the zero check in
    /// set_free_spins_multiple sees the previous count. Random.Range with ints excludes its upper
    /// bound, hence max + 1, so min 5 and max 10 can yield 10.
    /// </summary>
    internal virtual void set_free_spins_count(Int32 min, Int32 max, Int32 minMul, Int32 maxMul)
    {
        set_free_spins_multiple(minMul, maxMul);

        m_free_spins_count = UnityEngine.Random.Range(min, max + 1);
    }

    public virtual float get_last_bet()
    {
        return m_last_bet;
    }

    public virtual void set_last_bet(float bet)
    {
        m_last_bet = bet;
    }

    public virtual float get_tiny_jackpot_add()
    {
        return m_tiny_jackpot_add;
    }

    public virtual void set_tiny_jackpot_add(float tiny_jackpot_add)
    {
        m_tiny_jackpot_add = tiny_jackpot_add;
    }

    public virtual float get_huge_jackpot_add()
    {
        return m_huge_jackpot_add;
    }

    public virtual void set_huge_jackpot_add(float huge_jackpot_add)
    {
        m_huge_jackpot_add = huge_jackpot_add;
    }

    public virtual int num_bets()
    {
        return m_num_bets;
    }

    public virtual int update_num_bets(int value)
    {
        m_num_bets += value;
        return m_num_bets;
    }

    public virtual int play_times()
    {
        return m_play_times;
    }

    public virtual int buy_times()
    {
        return m_buy_times;
    }

    /// <summary>
    /// Returns the result of the compound assignment, which is the count after the increment.
    /// </summary>
    public virtual int update_play_times()
    {
        return m_play_times += 1;
    }

    /// <summary>
    /// Delegates to GameData.museum_bonus and reads no player state.
    /// </summary>
    internal virtual float get_bonus_coins()
    {
        return GameData.museum_bonus();
    }

    internal virtual int get_wheel_purchase_bonus()
    {
        return m_wheel_purchase_bonus;
    }

    internal virtual void set_wheel_purchase_bonus(Int32 value)
    {
        m_wheel_purchase_bonus = value;
    }

    internal virtual DateTime get_first_pay_timer()
    {
        return m_first_purchase_timer;
    }

    /// <summary>
    /// Sets the timer 2160 minutes (36 hours) in the past, so it compares as already expired
    /// against the current time.
    /// </summary>
    internal virtual void reset_first_pay_timer()
    {
        m_first_purchase_timer = DateTime.Now.AddMinutes(-2160);
    }

    internal virtual float get_total_bets()
    {
        return m_total_bets;
    }

    internal virtual void update_total_bets(float value)
    {
        m_total_bets += value;
    }

    internal virtual float get_total_wins()
    {
        return m_total_wins;
    }

    internal virtual void update_total_wins(float value)
    {
        m_total_wins += value;
    }
}

/*
 * Lobby HUD that keeps the level, experience, money and jackpot displays in step with the player.
 * Start subscribes to static Player and UISlotController events and OnDestroy removes the same
 * handlers. Value changes animate through TweenValue components. A jackpot label shows total bet
 * (last bet × lines) times a multiplier plus an amount the player has added. A spin starts
 * 20-second jackpot tweens, and bet or line changes retarget any tween still running.
 */
using UnityEngine;

public class LobbyHudHandler : MonoBehaviour
{
	public UILabel labelLevel;
	public UILabel labelExpirience;
	public UILabel labelMoneyCount;
	public ParticleSystem MoneyRiseParticles;
	public ParticleSystem ExperienceBarParticles;

	//Jackpots
	public UILabel tinyJackpotAmountLabel;
	public UILabel hugeJackpotAmountLabel;
	public UILabel flashJackpotAmountLabel;
	
	public int multiTiny;
	public int multiHuge;
	public UISlider expProgress;

	public TweenValue light1Tween;
	public TweenValue light2Tween;

	void Start () 
	{
		Player.onPlayerExperienceChanged += OnPlayerExperienceChanged;
		Player.onPlayerMoneyChanged += OnPlayerMoneyChanged;
		Player.onCrystalsCountChanged += OnGemsChanged;
		Player.onExtraMarksCountChanged += OnExtraChanged;
		Player.onLevelUpdated += OnLevelChanged;
		
		UISlotController.OnSpinEvent += OnStartSpin;
		UISlotController.OnInitTinyJackpotEvent += OnInitTinyJackpot;
		UISlotController.OnInitHugeJackpotEvent += OnInitHugeJackpot;
		
		Player.onPlayerBetChanged += OnBetChanged;
		Player.onLinesCountUpdated += OnLinesCountUpdated;

		InitValues();
	}

	/// <summary>
	/// Set to 20 on each spin and counted down in Update; OnTotalBetChanged uses the time left so
	/// retargeted tweens end with the spin's tweens.
	/// </summary>
	private float timeToEndTweenJackpot = 0;

	void Update() 
	{
		if(timeToEndTweenJackpot > 0)
		{
			timeToEndTweenJackpot -= Time.deltaTime;
		}
	}

	private void OnStartSpin()
	{
		// Each spin adds 1.75% of the total bet to the stored add, so it accumulates: bet 10 on 5
		// lines adds 0.875.
		float tinyJackpotDonateValue = World.player.get_last_bet() * World.player.get_last_bet_lines() * 0.0175f + World.player.get_tiny_jackpot_add();
		float hugeJackpotDonateValue = World.player.get_last_bet() * World.player.get_last_bet_lines() * 0.0175f + World.player.get_huge_jackpot_add();

		World.player.set_tiny_jackpot_add(tinyJackpotDonateValue);
		World.player.set_huge_jackpot_add(hugeJackpotDonateValue);

		timeToEndTweenJackpot = 20;

		if(tinyJackpotAmountLabel.gameObject.activeSelf)
		{
			// Starts from the number currently shown, which parses because labels are written with
			// "{0:0}".
			TweenValue tv = TweenValue.BeginUILabel(tinyJackpotAmountLabel.gameObject, tinyJackpotAmountLabel.transform, timeToEndTweenJackpot, float.Parse(tinyJackpotAmountLabel.text), 
			                                        World.player.get_last_bet() * World.player.get_last_bet_lines() * multiTiny + tinyJackpotDonateValue, 
			                                        "{0:0}");		
			// Destroying the finished tween matters because OnTotalBetChanged treats an attached
			// TweenValue as a tween still running.
			tv.SetOnFinished(delegate() { OnEndTweenJackpot(tv); });
		}
		
		if(hugeJackpotAmountLabel.gameObject.activeSelf)
		{
			TweenValue tv = TweenValue.BeginUILabel(hugeJackpotAmountLabel.gameObject, hugeJackpotAmountLabel.transform, timeToEndTweenJackpot,  float.Parse(hugeJackpotAmountLabel.text), 
			                                        World.player.get_last_bet() * World.player.get_last_bet_lines() * multiHuge + hugeJackpotDonateValue, 
			                                        "{0:0}");
			tv.SetOnFinished(delegate() { OnEndTweenJackpot(tv); });
		}

		if(flashJackpotAmountLabel.gameObject.activeSelf)
		{
			// The flash label mirrors the huge jackpot, using multiHuge and the huge add.
			TweenValue tv = TweenValue.BeginUILabel(flashJackpotAmountLabel.gameObject, flashJackpotAmountLabel.transform, timeToEndTweenJackpot,  float.Parse(flashJackpotAmountLabel.text), 
			                                        World.player.get_last_bet() * World.player.get_last_bet_lines() * multiHuge + hugeJackpotDonateValue, 
			                                        "{0:0}");
			tv.SetOnFinished(delegate() { OnEndTweenJackpot(tv); });
		}
	}
	
	private void OnInitTinyJackpot()
	{
		if(tinyJackpotAmountLabel.gameObject.activeSelf)
		{
			// Stops any running tween and shows the base value without the player's add.
			Destroy(tinyJackpotAmountLabel.GetComponent<TweenValue>());
			tinyJackpotAmountLabel.text = string.Format("{0:0}", World.player.get_last_bet() * World.player.get_last_bet_lines() * multiTiny);
		}
	}
	
	private void OnInitHugeJackpot()
	{
		if(hugeJackpotAmountLabel.gameObject.activeSelf)
		{
			Destroy(hugeJackpotAmountLabel.GetComponent<TweenValue>());
			hugeJackpotAmountLabel.text = string.Format("{0:0}", World.player.get_last_bet() * World.player.get_last_bet_lines() * multiHuge);
		}

		if(flashJackpotAmountLabel.gameObject.activeSelf)
		{
			Destroy(flashJackpotAmountLabel.GetComponent<TweenValue>());
			flashJackpotAmountLabel.text = string.Format("{0:0}", World.player.get_last_bet() * World.player.get_last_bet_lines() * multiHuge);
		}
	}
	
	private void OnEndTweenJackpot(TweenValue tv)
	{
		Destroy(tv);
	}

	private void OnBetChanged(float oldValue, float newValue)
	{
		// The event carries per-line bets, so both are scaled by the current line count into total
		// bets.
		OnTotalBetChanged(oldValue * World.player.get_last_bet_lines(), newValue * World.player.get_last_bet_lines());
	}

	private void OnLinesCountUpdated(int count)
	{
		// Treats each update as a one-line step; count 1 means the count wrapped from max_lines.
		// At level 3 with bet 10, count 1 compares 50 with 10, and count 3 compares 20 with 30.
		if (count==1) 
		{
			OnTotalBetChanged(GameData.max_lines(World.player.get_level()) * World.player.get_last_bet(), count * World.player.get_last_bet());
		} 
		else
		{
			OnTotalBetChanged((count-1) * World.player.get_last_bet(), count * World.player.get_last_bet());
		}
	}

	private void OnTotalBetChanged(float oldTotalBet, float newTotalBet)
	{
		if(oldTotalBet == newTotalBet)
			return;

		if(tinyJackpotAmountLabel.gameObject.activeSelf)
		{
			// With no tween attached the label is set at once; otherwise a new tween replaces the
			// target for the time left.
			if(tinyJackpotAmountLabel.GetComponent<TweenValue>() == null)
			{
				tinyJackpotAmountLabel.text = string.Format("{0:0}", newTotalBet * multiTiny + World.player.get_tiny_jackpot_add());
			}
			else
			{
				TweenValue tv = TweenValue.BeginUILabel(tinyJackpotAmountLabel.gameObject, tinyJackpotAmountLabel.transform, timeToEndTweenJackpot, 
				                                        float.Parse(tinyJackpotAmountLabel.text) + newTotalBet * multiTiny - oldTotalBet * multiTiny, 
				                                        newTotalBet * multiTiny + World.player.get_tiny_jackpot_add(), 
				                                        "{0:0}");
			}
		}
		
		if(hugeJackpotAmountLabel.gameObject.activeSelf)
		{
			if(hugeJackpotAmountLabel.GetComponent<TweenValue>() == null)
			{
				hugeJackpotAmountLabel.text = string.Format("{0:0}", newTotalBet * multiHuge + World.player.get_huge_jackpot_add());
			}
			else
			{
				TweenValue tv = TweenValue.BeginUILabel(hugeJackpotAmountLabel.gameObject, hugeJackpotAmountLabel.transform, timeToEndTweenJackpot, 
				                                        float.Parse(hugeJackpotAmountLabel.text) + newTotalBet * multiHuge - oldTotalBet * multiHuge, 
				                                        newTotalBet * multiHuge + World.player.get_huge_jackpot_add(), 
				                                        "{0:0}");
			}		
		}
		
		if(flashJackpotAmountLabel.gameObject.activeSelf)
		{
			if(flashJackpotAmountLabel.GetComponent<TweenValue>() == null)
			{
				flashJackpotAmountLabel.text = string.Format("{0:0}", newTotalBet * multiHuge + World.player.get_huge_jackpot_add());
			}
			else
			{
				TweenValue tv = TweenValue.BeginUILabel(flashJackpotAmountLabel.gameObject, flashJackpotAmountLabel.transform, timeToEndTweenJackpot, 
				                                        float.Parse(flashJackpotAmountLabel.text) + newTotalBet * multiHuge - oldTotalBet * multiHuge, 
				                                        newTotalBet * multiHuge + World.player.get_huge_jackpot_add(), 
				                                        "{0:0}");
			}
		}
	}

	/// <summary>
	/// The jackpot labels are dereferenced without null checks, unlike the other labels, so they
	/// must be assigned.
	/// </summary>
	void InitValues()
	{
		Player player = World.player;

		if(labelLevel != null)
		{
			labelLevel.text = player.get_level().ToString();
		}
		
		if(expProgress != null)
		{
			// Progress is experience over the current level's requirement, a 0..1 slider value.
			expProgress.value = player.get_experience() / GameData.experience_for_levelup(player.get_level());
		}

		if(labelMoneyCount != null)
		{
			labelMoneyCount.text = string.Format("{0:0.##}", player.get_monets());
		}

		//Jackpot
		float jackpot = World.player.get_last_bet() * World.player.get_last_bet_lines();
		if(tinyJackpotAmountLabel.gameObject.activeSelf)
		{
			tinyJackpotAmountLabel.text = string.Format("{0:0}", jackpot * multiTiny + World.player.get_tiny_jackpot_add());
		}
		
		if(hugeJackpotAmountLabel.gameObject.activeSelf)
		{
			hugeJackpotAmountLabel.text = string.Format("{0:0}", jackpot * multiHuge + World.player.get_huge_jackpot_add());
		}
		
		if(flashJackpotAmountLabel.gameObject.activeSelf)
		{
			flashJackpotAmountLabel.text = string.Format("{0:0}", jackpot * multiHuge + World.player.get_huge_jackpot_add());
		}
	}

	public void OnExperienceChanged(float value)
	{
		// Maps progress 0..1 to x in −0.37..0.37. The box height 2·√t is then 0.07·√(1−(x/0.37)²),
		// a half ellipse: 0.07 at progress 0.5 and 0 at either end.
		float x = (value - 0.5f) * 0.74f;
		float t = Mathf.Pow(1f * 0.035f, 2) * (1 - Mathf.Pow(x, 2) / (Mathf.Pow(0.37f, 2)));

		var shape = ExperienceBarParticles.shape;
		shape.box = new Vector3(shape.box.x, Mathf.Sqrt(t) * 2f, shape.box.z);

		// Progress 0.456 shows as 46%.
		labelExpirience.text = Mathf.RoundToInt(value * 100f) + "%";
	}

	private void OnPlayerExperienceChanged(float oldValue, float newValue)
	{
		if(expProgress != null)
		{
			// Particles turn white only while experience grows; OnEndTweenExperience clears them
			// after the 0.8-second tween.
			if(newValue > oldValue)
			{
				ExperienceBarParticles.startColor = Color.white;
			}
			
			// Both old and new values are divided by the current level's requirement.
			float exp = GameData.experience_for_levelup(World.player.get_level());
			float oldProgress = oldValue / exp;
			float newProgress = newValue / exp;
			TweenValue tv = TweenValue.BeginUISlider(expProgress.gameObject, expProgress.transform, 0.8f, oldProgress, newProgress);		
			tv.SetOnFinished(delegate() {OnEndTweenExperience();});
		}
	}
	
	private void OnEndTweenExperience()
	{
		ExperienceBarParticles.startColor = Color.clear;
	}

	private void OnPlayerMoneyChanged(float oldValue, float newValue)
	{
		if(labelMoneyCount != null && oldValue != newValue)
		{
			if(newValue > oldValue)
			{
				MoneyRiseParticles.startColor = Color.white;
				light1Tween.enabled = true;
				light2Tween.enabled = true;
			}
			
			TweenValue tv = TweenValue.BeginUILabel(labelMoneyCount.gameObject, labelMoneyCount.transform, 1, oldValue, newValue, "{0:0}");		
			// The finish callback is named by string, so renaming OnEndTweenMoney breaks it.
			tv.eventReceiver = gameObject;
			tv.callWhenFinished = "OnEndTweenMoney";
		}
	}
	
	private void OnEndTweenMoney()
	{
		MoneyRiseParticles.startColor = Color.clear;
		light1Tween.enabled = false;
		light2Tween.enabled = false;

		if(labelMoneyCount != null)
		{
			// The tween shows whole numbers, so the final text is reset to the exact amount with
			// up to two decimals.
			labelMoneyCount.text = string.Format("{0:0.##}", World.player.get_monets());
		}
	}

	private void OnGemsChanged(int oldValue, int newValue)
	{
	}
	
	private void OnExtraChanged(EExtraMarkType markType, int count)
	{
	}
	
	private void OnLevelChanged(int level)
	{
		if(labelLevel != null)
		{
			// Reads the level from the player rather than from the parameter.
			labelLevel.text = World.player.get_level().ToString();
		}
	}
	
	public void on_button_watch()
	{
		AdsManager.ShowRewardedVideo();
	}

	public void on_button_shop()
	{
		WindowManager.show_window(EGameWindow.wnd_add_found, null, null);
	}

	public void on_button_settings()
	{
		WindowManager.show_window(EGameWindow.wnd_settings, null, null);
	}

	public void on_button_help()
	{
		WindowManager.show_window(EGameWindow.wnd_help, null, null);
	}
	
	public void on_button_more_games()
	{
		WindowManager.show_window(EGameWindow.wnd_promo, null, null);
	}
	
	void OnDestroy()
	{
		// Removes each handler that Start added, so the static events drop their references to
		// this component.
		Player.onPlayerExperienceChanged -= OnPlayerExperienceChanged;
		Player.onPlayerMoneyChanged -= OnPlayerMoneyChanged;
		Player.onCrystalsCountChanged -= OnGemsChanged;
		Player.onExtraMarksCountChanged -= OnExtraChanged;
		Player.onLevelUpdated -= OnLevelChanged;
		
		UISlotController.OnSpinEvent -= OnStartSpin;
		UISlotController.OnInitTinyJackpotEvent -= OnInitTinyJackpot;
		UISlotController.OnInitHugeJackpotEvent -= OnInitHugeJackpot;

		Player.onPlayerBetChanged -= OnBetChanged;
		Player.onLinesCountUpdated -= OnLinesCountUpdated;
	}
}

/*
 * Drives one row of the gems price list. Init fills the coin, bonus, total and cost labels from a
 * Price and keeps the pack name for buying. Init_WP8 does the same but shows the store's formatted
 * price when OpenIABSlots has one for this pack. Either may add a "best value" or "most popular"
 * badge. AnimateBonus tweens the bonus percent from the base value to the boosted value. The tween
 * calls UpdateCoinsAndBonusPercentLabel with each step's integer so the total and percent labels
 * redraw together.
 */
using UnityEngine;

public class BuyGemsWindowLine : MonoBehaviour 
{
	#region Variables
	
	public UILabel labelCoins;
	public UILabel labelPercent;
	public UILabel labelTotal;
	public UILabel labelCost;
	
	public UISprite spriteCoin;
	public UISprite spriteBg;
	
	public UIButton buttonBuy;
	
	/// <summary>
	/// Product id handed to OpenIABSlots.purchaseProduct; it stays null until Init or Init_WP8
	/// runs.
	/// </summary>
	string pack_name;
	/// <summary>
	/// Kept so AnimateBonus and UpdateCoinsAndBonusPercentLabel can recompute totals after Init.
	/// </summary>
	Price price;
	int coins;
	
	#endregion
	
	#region Public Functions
	
	public void Init(Price price, string pack_name)
	{
		this.price = price;
		this.pack_name = pack_name;
		labelCoins.text = to_triade_string(price.count);
		labelPercent.text = price.GetPercentText(false);
		labelTotal.text = "=        " + to_triade_string(price.GetTotal(false));
		labelCost.text = GameConfData.Instance.m_priceManager.sufix + price.cost;
		
		// Both flags can be set. Then SetBestValue runs first and SetMostPopular second, so the
		// background ends on the purple sprite. Both badge sets are added at the same positions.
		if (price.isBestValue)
		{
			SetBestValue();
		}
		
		if (price.isMostPopular)
		{
			SetMostPopular();
		}
	}
	
	public void Init_WP8(Price price, string pack_name)
	{
		this.price = price;
		this.pack_name = pack_name;
		labelCoins.text = to_triade_string(price.count);
		labelPercent.text = price.GetPercentText(false);
		labelTotal.text = "=        " + to_triade_string(price.GetTotal(false));
		labelCost.text = GameConfData.Instance.m_priceManager.sufix + price.cost;
		
		// When the store has a formatted price for this pack, it replaces the sufix-plus-cost text
		// set just above.
		if (OpenIABSlots.formatted_prices.ContainsKey(pack_name))
		{
			labelCost.text = OpenIABSlots.formatted_prices[pack_name];
		}
		
		if (price.isBestValue)
		{
			SetBestValue();
		}
		
		if (price.isMostPopular)
		{
			SetMostPopular();
		}
	}
	
	public void AnimateBonus()
	{
		coins = price.count;
		int prev_percent = price.GetPercent(false);
		int tween_val = price.GetPercent(true);

		// Runs for 1 second from GetPercent(false) to GetPercent(true). The tween sends each
		// intermediate int to the method named in functionName on this object.
		TweenValueInt tween = TweenValueInt.Begin(gameObject, 1.0f, prev_percent, tween_val);
		tween.eventReceiver = gameObject;
		tween.target = transform;
		tween.functionName = "UpdateCoinsAndBonusPercentLabel";
	}

	void UpdateCoinsAndBonusPercentLabel(int value)
	{
		// The bonus is applied as a percentage of the base count and truncated. For example, count
		// 1000 and value 15 give 1000 + (int)(1000 / 100f * 15) = 1150.
		labelTotal.text = "=       " + to_triade_string(price.count + (int)(price.count / 100f * value));
		labelPercent.text = "+" + value.ToString() + "%";
	}
	
	public void SetMostPopular()
	{
		spriteBg.spriteName = "win_tab_pur";
		spriteBg.transform.localScale = new Vector3(1000.0f, 60.0f, 1.0f);
		spriteBg.transform.localPosition = new Vector3(-34.0f, 0.0f, 0.0f);
		
		// Badge widgets are created under this row. Depths 3 and 4 then draw the text labels over
		// the star sprite.
		UISprite spriteFlag = NGUITools.AddWidget<UISprite>(gameObject, int.MaxValue);
		spriteFlag.transform.localPosition = new Vector3(-548.0f, 10.0f, 0.0f);
		spriteFlag.depth = 3;
		spriteFlag.atlas = spriteCoin.atlas;
		spriteFlag.spriteName = "star_v";
		spriteFlag.MakePixelPerfect();
		
		UILabel labelFlag = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag.transform.localPosition = new Vector3(-465.0f, 12.0f, 0.0f);
		labelFlag.depth = 4;
		labelFlag.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag.fontSize = 32;
		labelFlag.text = "MOST";
		labelFlag.effectStyle = UILabel.Effect.Outline;
		
		UILabel labelFlag2 = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag2.transform.localPosition = new Vector3(-465.0f, -12.0f, 0.0f);
		labelFlag2.depth = 4;
		labelFlag2.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag2.fontSize = 32;
		labelFlag2.text = "POPULAR";
		labelFlag2.effectStyle = UILabel.Effect.Outline;
	}
	
	public void SetBestValue()
	{
		spriteBg.spriteName = "win_tab_red";
		spriteBg.transform.localScale = new Vector3(1000.0f, 60.0f, 1.0f);
		spriteBg.transform.localPosition = new Vector3(-34.0f, 0.0f, 0.0f);
		
		UISprite spriteFlag = NGUITools.AddWidget<UISprite>(gameObject, int.MaxValue);
		spriteFlag.transform.localPosition = new Vector3(-548.0f, 10.0f, 0.0f);
		spriteFlag.depth = 3;
		spriteFlag.atlas = spriteCoin.atlas;
		spriteFlag.spriteName = "star_v";
		spriteFlag.MakePixelPerfect();
		
		UILabel labelFlag = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag.transform.localPosition = new Vector3(-465.0f, 12.0f, 0.0f);
		labelFlag.depth = 4;
		labelFlag.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag.fontSize = 32;
		labelFlag.text = "BEST";
		labelFlag.effectStyle = UILabel.Effect.Outline;
		
		UILabel labelFlag2 = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag2.transform.localPosition = new Vector3(-465.0f, -12.0f, 0.0f);
		labelFlag2.depth = 4;
		labelFlag2.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag2.fontSize = 32;
		labelFlag2.text = "VALUE";
		labelFlag2.effectStyle = UILabel.Effect.Outline;
	}

	/// <summary>
	/// Groups digits and right-aligns to 12 characters. For example, 1234567 becomes "   1,234,567"
	/// (the separator follows the current culture). Longer values are not cut.
	/// </summary>
	private string to_triade_string(int coins)
	{
		return string.Format("{0,12:N0}", coins);
	}
	
	#endregion

	/// <summary>
	/// Private, so it can only be reached by name-based messaging, for example from a button's
	/// notify setup.
	/// </summary>
	private void on_button_buy()
	{
		OpenIABSlots.purchaseProduct(pack_name);
	}
}

/*
 * Drives one row of the coin price list, with the same data flow as the gems row. Init or Init_WP8
 * fills the labels from a Price and keeps the pack name. AnimateBonus tweens the bonus percent,
 * and UpdateCoinsAndBonusPercentLabel redraws the labels on each step. Its badges tint the row
 * instead of swapping sprites: they recolor the background and the buy button, then add a sliced
 * "title bar" sprite with two outlined labels. on_button_buy starts the purchase of the stored
 * pack.
 */
using UnityEngine;

public class BuyWindowLine : MonoBehaviour 
{
	#region Variables
	
	public UILabel labelCoins;
	public UILabel labelPercent;
	public UILabel labelTotal;
	public UILabel labelCost;
	
	public UISprite spriteCoin;
	public UISprite spriteBg;
	
	/// <summary>
	/// Tint applied to the background and badge sprite of highlighted rows.
	/// </summary>
	public Color otherColor;
	/// <summary>
	/// Buy button colour for highlighted rows; SetMostPopular uses it for hover and pressed,
	/// SetBestValue for pressed only.
	/// </summary>
	public Color otherColorPress;
	
	public UIButton buttonBuy;
	
	/// <summary>
	/// Product id passed to OpenIABSlots.purchaseProduct; it is null until an init method runs.
	/// </summary>
	string pack_name;
	Price price;
	int coins;
	
	#endregion
	
	#region Public Functions
	
	/// <summary>
	/// lastLine is true for the final entry; it receives the flag that BuyWindowManager computes.
	/// </summary>
	public void Init(Price price, string pack_name, bool lastLine)
	{
		this.price = price;
		this.pack_name = pack_name;
		labelCoins.text = to_triade_string(price.count);
		labelPercent.text = price.GetPercentText(false);
		labelTotal.text = "=    " + to_triade_string(price.GetTotal(false));
		labelCost.text = GameConfData.Instance.m_priceManager.sufix + price.cost;
		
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

		// A one-second tween from the base percent to the boosted percent. Each step calls
		// UpdateCoinsAndBonusPercentLabel on this object.
		TweenValueInt tween = TweenValueInt.Begin(gameObject, 1.0f, prev_percent, tween_val);
		tween.eventReceiver = gameObject;
		tween.target = transform;
		tween.functionName = "UpdateCoinsAndBonusPercentLabel";
	}

	void UpdateCoinsAndBonusPercentLabel(int value)
	{
		// Recomputes the total from the base count. For example, count 500 at 20 percent gives 500
		// + (int)(500 / 100f * 20) = 600.
		labelTotal.text = "=     " + to_triade_string(price.count + (int)(price.count / 100f * value));
		labelPercent.text = "+" + value.ToString() + "%";
	}

	public void Init_WP8(Price price, string pack_name)
	{
		this.price = price;
		this.pack_name = pack_name;
		labelCoins.text = to_triade_string(price.count);
		labelPercent.text = price.GetPercentText(false);
		labelTotal.text = "=  " + to_triade_string(price.GetTotal(false));
		labelCost.text = GameConfData.Instance.m_priceManager.sufix + price.cost;
		
		// The store-formatted price, when present, replaces the locally built cost text.
		if (OpenIABSlots.formatted_prices.ContainsKey(pack_name))
		{
			labelCost.text = OpenIABSlots.formatted_prices[pack_name];
		}
		
		// If both flags are set, both badges are added at the same spot and the most-popular one
		// is created last.
		if (price.isBestValue)
		{
			SetBestValue();
		}
		
		if (price.isMostPopular)
		{
			SetMostPopular();
		}
	}
	
	public void SetMostPopular()
	{
		buttonBuy.hover = otherColorPress;
		buttonBuy.pressed = otherColorPress;

		spriteBg.color = otherColor;

		// The badge sprite is sliced, so SetDimensions can stretch it to 140 by 90 while keeping
		// its borders intact.
		UISprite spriteFlag = NGUITools.AddWidget<UISprite>(gameObject, int.MaxValue);
		spriteFlag.transform.localPosition = new Vector3(328.0f, 0.0f, 0.0f);
		spriteFlag.depth = 3;
		spriteFlag.atlas = spriteCoin.atlas;
		spriteFlag.spriteName = "title bar";
		spriteFlag.color = otherColor;
		spriteFlag.type = UIBasicSprite.Type.Sliced;
		spriteFlag.SetDimensions(140, 90);
		
		UILabel labelFlag = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag.transform.localPosition = new Vector3(330.0f, 12.0f, 0.0f);
		labelFlag.depth = 4;
		labelFlag.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag.fontSize = 26;
		labelFlag.text = "MOST";
		labelFlag.effectStyle = UILabel.Effect.Outline;
		// ResizeFreely lets the label grow to fit its text instead of clipping or shrinking it.
		labelFlag.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		UILabel labelFlag2 = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag2.transform.localPosition = new Vector3(330.0f, -12.0f, 0.0f);
		labelFlag2.depth = 4;
		labelFlag2.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag2.fontSize = 26;
		labelFlag2.text = "POPULAR";
		labelFlag2.effectStyle = UILabel.Effect.Outline;
		labelFlag2.overflowMethod = UILabel.Overflow.ResizeFreely;
	}
	
	public void SetBestValue()
	{
		spriteBg.color = otherColor;
		
		buttonBuy.pressed = otherColorPress;
		
		UISprite spriteFlag = NGUITools.AddWidget<UISprite>(gameObject, int.MaxValue);
		spriteFlag.transform.localPosition = new Vector3(328.0f, 0.0f, 0.0f);
		spriteFlag.depth = 3;
		spriteFlag.atlas = spriteCoin.atlas;
		spriteFlag.spriteName = "title bar";
		spriteFlag.color = otherColor;
		spriteFlag.type = UIBasicSprite.Type.Sliced;
		spriteFlag.SetDimensions(140, 90);
		
		UILabel labelFlag = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag.transform.localPosition = new Vector3(330.0f, 12.0f, 0.0f);
		labelFlag.depth = 4;
		labelFlag.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag.fontSize = 26;
		labelFlag.text = "BEST";
		labelFlag.effectStyle = UILabel.Effect.Outline;
		labelFlag.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		UILabel labelFlag2 = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
		labelFlag2.transform.localPosition = new Vector3(330.0f, -12.0f, 0.0f);
		labelFlag2.depth = 4;
		labelFlag2.trueTypeFont = labelCoins.trueTypeFont;
		labelFlag2.fontSize = 26;
		labelFlag2.text = "VALUE";
		labelFlag2.effectStyle = UILabel.Effect.Outline;
		labelFlag2.overflowMethod = UILabel.Overflow.ResizeFreely;
	}
	
	/// <summary>
	/// Groups digits and right-aligns to 6 characters. For example, 1500 becomes " 1,500". Wider
	/// numbers are printed in full without padding.
	/// </summary>
	private string to_triade_string(int coins)
	{
		return string.Format("{0,6:N0}", coins);
	}
	
	#endregion

	public void on_button_buy()
	{
		OpenIABSlots.purchaseProduct(pack_name);
	}
}

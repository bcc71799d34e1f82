/*
 * Builds the coin price list with the same flow as the gems window. Start parks and hides the
 * template row, subscribes InitCosts to Player.onPurchase and builds once. InitCosts replaces
 * every row under the grid with one clone per coin price and flags which clone is last. When the
 * window is shown and a wheel purchase bonus is above zero, a badge scales in. Its finish callback
 * then animates the bonus in every row. OnDestroy drops the event subscription.
 */
using UnityEngine;

public class BuyWindowManager : MonoBehaviour 
{
	#region Variables
	
	public UIGrid gridCosts;
	public Transform blankLine;
	public UILabel labelBonusType;
	public UILabel labelBonusPercent;
	public Transform wheelBonus;
	
	/// <summary>
	/// Rows for InitCosts_WP8, which destroys these rather than searching the grid.
	/// </summary>
	[SerializeField]
	private BuyWindowLine[] lines;
	
	#endregion
	
	#region Unity Functions
	
	// Use this for initialization
    void Start()
    {
        // Parenting the template to the window keeps it out of the grid, so InitCosts neither
        // destroys nor lays it out.
        blankLine.transform.parent = transform;
        blankLine.gameObject.SetActive(false);

        // Every purchase rebuilds the whole list; the sku argument is not used.
        Player.onPurchase += InitCosts;
		
		InitCosts(string.Empty);
    }
	
	void OnWindowShow()
	{
		if (World.player.get_wheel_purchase_bonus() > 0)
		{			
			// The off-then-on toggle re-fires the badge's enable handlers, so it replays on every
			// show.
			wheelBonus.gameObject.SetActive(false);
			wheelBonus.gameObject.SetActive(true);
		
			labelBonusPercent.text = "+" + World.player.get_wheel_purchase_bonus().ToString() + "%";
			// When this 0.2 s scale-in ends, OnShowWheelBonusFinished starts each row's bonus
			// tween.
			TweenScale tw = TweenScale.Begin(wheelBonus.gameObject, 0.2f, Vector3.one);
			tw.method = UITweener.Method.EaseIn;
			tw.eventReceiver = this.gameObject;
			tw.callWhenFinished = "OnShowWheelBonusFinished";
			
			SoundManager.PlayFX("cash");
		}
	}

	void OnShowWheelBonusFinished()
	{
		BuyWindowLine[] component = gridCosts.gameObject.GetComponentsInChildren<BuyWindowLine>(true);
		
		for (int i = 0; i < component.Length; i++) 
		{
			BuyWindowLine line = component[i].GetComponent<BuyWindowLine>();
			line.AnimateBonus();
		}
	}

	#endregion
	
	#region Private Functions

	private void InitCosts(string sku)
	{
		BuyWindowLine[] component = gridCosts.gameObject.GetComponentsInChildren<BuyWindowLine>(true);
		
		for (int i = 0; i < component.Length; i++) 
		{
			// Rows are hidden before the deferred Destroy so they vanish at once and do not mix
			// with the new rows this frame.
			component[i].gameObject.SetActive(false);
			Destroy(component[i].gameObject);
		}
		
		var product_list = GameConfData.Instance.m_priceManager.GetPriceByType(Price.EPriceType.coins);
		
		int index_start = 0;
		foreach (var i in product_list)
		{
			var line = (GameObject)GameObject.Instantiate(blankLine.gameObject);
			line.SetActive(true);
			line.transform.parent = gridCosts.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			// Names run downward from "price_20". PadLeft keeps single digits two wide, so index
			// 11 gives "price_09".
			line.name = "price_" + (20 - index_start).ToString().PadLeft(2, '0');
			
			var cmp = line.GetComponent<BuyWindowLine>();
			// True only for the final entry: with 4 prices, index 3 gets true.
			cmp.Init(i.Value, i.Key, (product_list.Count - 1) == index_start);
			
			index_start++;
		}
		
		// Asks the UIGrid to lay out the new rows on its next update.
		gridCosts.repositionNow = true;
	}
	
	private void InitCosts_WP8()
	{
		Debug.Log("======================== lines.Length " + lines.Length + " " + OpenIABSlots.formatted_prices.Count);
		
		for (int i = 0; i < lines.Length; i++) 
		{
			lines[i].gameObject.SetActive(false);
			Destroy(lines[i].gameObject);
		}
		
		var product_list = GameConfData.Instance.m_priceManager.GetPriceByType(Price.EPriceType.coins);
		
		int index_start = 0;
		foreach (var i in product_list)
		{
			var line = (GameObject)GameObject.Instantiate(blankLine.gameObject);
			line.SetActive(true);
			line.transform.parent = gridCosts.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			line.name = "price_" + (20 - index_start).ToString().PadLeft(2, '0');
			
			var cmp = line.GetComponent<BuyWindowLine>();
			cmp.Init_WP8(i.Value, i.Key);
			
			index_start++;
		}
		
		gridCosts.repositionNow = true;
	}

	private void OnDestroy()
	{
		Player.onPurchase -= InitCosts;
	}

    #endregion
}

/*
 * Builds the gems price list in a window. Start hides the template row, subscribes InitCosts to
 * Player.onPurchase and builds the list once. InitCosts tears down every row under the grid and
 * clones the template once per gems price, then asks the grid to re-lay them out. When the window
 * is shown and the player has a wheel purchase bonus, a bonus badge scales in. When that tween
 * finishes, every row runs its AnimateBonus. OnDestroy removes the purchase subscription so a
 * destroyed window is not rebuilt.
 */
using UnityEngine;

public class BuyGemsWindowManager : MonoBehaviour 
{
	#region Variables
	
	public UIGrid gridCosts;
	public Transform blankLine;
	public UILabel labelBonusType;
	public UILabel labelBonusPercent;
	public Transform wheelBonus;
	
	/// <summary>
	/// Rows for InitCosts_WP8; InitCosts finds its rows by searching the grid instead.
	/// </summary>
	[SerializeField]
	private BuyGemsWindowLine[] lines;
	
	#endregion
	
	#region Unity Functions
	
	// Use this for initialization
	void Start () 
	{
		// Moves the template to the window root so it sits outside the grid. The grid search in
		// InitCosts then does not destroy it, and the grid does not lay it out.
		blankLine.transform.parent = transform;
		blankLine.gameObject.SetActive(false);
		
		// The sku passed by the event is ignored; every purchase rebuilds the whole list.
		Player.onPurchase += InitCosts;
		
		InitCosts(string.Empty);
	}
	
	void OnWindowShow()
	{
		if (World.player.get_wheel_purchase_bonus() > 0)
		{
			// Turning the badge off and on again re-runs its enable handlers, so it restarts each
			// time the window opens.
			wheelBonus.gameObject.SetActive(false);
			wheelBonus.gameObject.SetActive(true);
		
			labelBonusPercent.text = "+" + World.player.get_wheel_purchase_bonus().ToString() + "%";
			// Scales the badge to full size over 0.2 s, then calls OnShowWheelBonusFinished on
			// this object.
			TweenScale tw = TweenScale.Begin(wheelBonus.gameObject, 0.2f, Vector3.one);
			tw.method = UITweener.Method.EaseIn;
			tw.eventReceiver = this.gameObject;
			tw.callWhenFinished = "OnShowWheelBonusFinished";
			
			SoundManager.PlayFX("cash");
		}
	}

	void OnShowWheelBonusFinished()
	{
		// Passing true includes inactive rows.
		BuyGemsWindowLine[] component = gridCosts.gameObject.GetComponentsInChildren<BuyGemsWindowLine>(true);
		
		for (int i = 0; i < component.Length; i++) 
		{
			BuyGemsWindowLine line = component[i].GetComponent<BuyGemsWindowLine>();
			line.AnimateBonus();
		}
	}
	
	#endregion
	
	#region Private Functions

	private void InitCosts(string sku)
	{
		BuyGemsWindowLine[] component = gridCosts.gameObject.GetComponentsInChildren<BuyGemsWindowLine>(true);
		
		for (int i = 0; i < component.Length; i++) 
		{
			// Destroy takes effect only at the end of the frame, so rows are deactivated first.
			// This keeps the old rows from showing or being laid out beside the new ones in the
			// same frame.
			component[i].gameObject.SetActive(false);
			Destroy(component[i].gameObject);
		}
		
		var product_list = GameConfData.Instance.m_priceManager.GetPriceByType(Price.EPriceType.gems);
		
		int index_start = 0;
		foreach (var i in product_list)
		{
			var line = (GameObject)GameObject.Instantiate(blankLine.gameObject);
			line.SetActive(true);
			line.transform.parent = gridCosts.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			// Names count down with two digits: index 0 gives "price_20" and index 5 gives
			// "price_15". A list longer than 21 entries reaches negative numbers such as
			// "price_-1".
			line.name = "price_" + (20 - index_start).ToString().PadLeft(2, '0');
			
			var cmp = line.GetComponent<BuyGemsWindowLine>();
			cmp.Init(i.Value, i.Key);
			
			index_start++;
		}

		// Makes the UIGrid reposition its children on its next update, after all rows have been
		// added.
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
		
		var product_list = GameConfData.Instance.m_priceManager.GetPriceByType(Price.EPriceType.gems);
		
		int index_start = 0;
		foreach (var i in product_list)
		{
			var line = (GameObject)GameObject.Instantiate(blankLine.gameObject);
			line.SetActive(true);
			line.transform.parent = gridCosts.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			line.name = "price_" + (20 - index_start).ToString().PadLeft(2, '0');
			
			var cmp = line.GetComponent<BuyGemsWindowLine>();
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

/*
 * Keeps the in-app price table keyed by pack name and lets callers filter it by type, run a
 * purchase and read a numeric cost. PlayerMobile.buy passes a pack name to BuyProccess.
 * BuyProccess runs that entry's Process and, when the name was found, hides the current window.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriceManager {
	internal const int COUNT_FOUNDS = 7;
	/// <summary>
	/// Filled once in the constructor; Dictionary.Add throws on a duplicate key, so every pack name
	/// there must be unique.
	/// </summary>
	public Dictionary<string, Price> price;
	public string sufix;
	public bool editorInited = false;

	public PriceManager() {
		Dictionary<string, Price> pr = new Dictionary<string, Price> ();
		// Costs are stored as text and turned into numbers only in GetCostBySku.
		pr.Add ("money_2", new Price (){ cost = "1.99", count = (int)10000, bonus_percent = 0, price_type = Price.EPriceType.coins});
		pr.Add ("money_5", new Price (){ cost = "4.99", count = (int)25000, bonus_percent = 0, price_type = Price.EPriceType.coins});
		pr.Add ("money_8", new Price (){ cost = "7.99", count = (int)40000, bonus_percent = 25, price_type = Price.EPriceType.coins});
		pr.Add ("money_15", new Price (){ cost = "14.99", count = (int)75000, bonus_percent = 50, price_type = Price.EPriceType.coins, isMostPopular = true});
		pr.Add ("money_25", new Price (){ cost = "24.99", count = (int)125000, bonus_percent = 100, price_type = Price.EPriceType.coins});
		pr.Add ("money_50", new Price (){ cost = "49.99", count = (int)250000, bonus_percent = 150, price_type = Price.EPriceType.coins});
		pr.Add ("money_100", new Price (){ cost = "99.99", count = (int)500000, bonus_percent = 500, price_type = Price.EPriceType.coins, isBestValue = true});

		pr.Add ("gems_3", new Price (){ cost = "2.99", count = (int)30, bonus_percent = 0, price_type = Price.EPriceType.gems});
		pr.Add ("gems_5", new Price (){ cost = "4.99", count = (int)50, bonus_percent = 28, price_type = Price.EPriceType.gems});
		pr.Add ("gems_10", new Price (){ cost = "9.99", count = (int)100, bonus_percent = 60, price_type = Price.EPriceType.gems});
		pr.Add ("gems_20", new Price (){ cost = "19.99", count = (int)200, bonus_percent = 100, price_type = Price.EPriceType.gems, isMostPopular = true});
		pr.Add ("gems_50", new Price (){ cost = "49.99", count = (int)500, bonus_percent = 120, price_type = Price.EPriceType.gems});
		pr.Add ("gems_100", new Price (){ cost = "99.99", count = (int)1000, bonus_percent = 200, price_type = Price.EPriceType.gems, isBestValue = true});

		// The extra entries also set name, which the money and gems entries leave unset.
		pr.Add ("bonus", new Price (){ name = "bonus", cost = "2.99", count = (int)100, price_type = Price.EPriceType.extra});
		pr.Add ("wild", new Price (){ name = "wild", cost = "2.99", count = (int)100, price_type = Price.EPriceType.extra});
		pr.Add ("scatter", new Price (){ name = "scatter", cost = "2.99", count = (int)100, price_type = Price.EPriceType.extra});
		price = pr;
		sufix = "$";
	}

	/// <summary>
	/// Builds a new dictionary on each call holding only entries of the given type, e.g. coins
	/// yields the seven money packs; a type with no entries yields an empty dictionary.
	/// </summary>
	public Dictionary<string, Price> GetPriceByType (Price.EPriceType price_type) {
		Dictionary<string, Price> needed_price = new Dictionary<string, Price> ();
		foreach (KeyValuePair<string, Price> pr in price) {
			if (pr.Value.price_type == price_type)
				needed_price.Add (pr.Key, pr.Value);
		}
		return needed_price;
	}

	/// <summary>
	/// An unknown pack name returns false and leaves the window open; a known one runs Process and
	/// then hides the current window.
	/// </summary>
	public bool BuyProccess (string pack_name) {
		bool purchased = false;
		if (price.ContainsKey(pack_name)) {
			price [pack_name].Process ();
			purchased = true;
		}
		if (purchased)
			WindowManager.current_window.hide ();
		return purchased;
	}
    
    /// <summary>
    /// An unknown sku costs 0.99. A known sku whose cost text fails to parse gives 0, because
    /// TryParse sets its out value to 0 on failure. Parsing uses the current culture.
    /// </summary>
    public float GetCostBySku( string sku)
    {
        float cost = 0.99f;

        if (price.ContainsKey(sku))
        {
            float.TryParse(price[sku].cost, out cost);
        }

        return cost;
    }
}

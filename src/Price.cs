/*
 * Describes one purchasable pack: a type, a base count and a bonus percentage. Process credits the
 * player by type: coins and gems get GetTotal, which adds bonus_percent plus the player's wheel
 * purchase bonus, while extra packs add the raw count to the bonus or wild stock.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Price 
{
	public enum EPriceType
	{
		invalid,
		coins,
		gems,
		extra
	}
	
	
	public string name = string.Empty;
	public int count; 
	public string cost = "0";
	public int bonus_percent;
	public bool isBestValue;
	public bool isMostPopular;
	public EPriceType price_type;
	
	
	public void Process() {
		switch(price_type) {
		case EPriceType.coins:
			World.player.update_monets(GetTotal());
			break;
		case EPriceType.gems:
			World.player.update_crystals_count(GetTotal());
			break;
		case EPriceType.extra:
			// Extra packs ignore every percentage; a name other than the two checked credits
			// nothing, as does the invalid type.
			if(name == "bonus") 
				World.player.update_extra_bonus_count(count);
			if(name == "wild") 
				World.player.update_extra_wild_count(count);
			break;
		}	
	}
	
	public int GetTotal() {
		return GetTotal(true);
	}
	public int GetTotal(bool with_others_bonuses) {		
		int percent = bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus():0);
		// The percentage is applied in float and truncated: count 100 at 15% gives 100 + 15 = 115,
		// but count 7 at 10% gives 7 + (int)0.7 = 7.
		return count + (int)((float)count / 100.0f * (float)percent) ;
	}
	public int GetPercent(bool with_others_bonuses){
		int percent = bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus():0);
		return percent;
	}
	
	public string GetPercentText() {
		return GetPercentText(true);
	}
	public string GetPercentText(bool with_others_bonuses) {
		int percent = bonus_percent + (with_others_bonuses ? World.player.get_wheel_purchase_bonus():0);
		return "+" + percent.ToString() + "%";
	}
}

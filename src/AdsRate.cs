/*
 * Stores one weight per ad source and picks a source by rolling an integer from 0 to 99 against
 * running sums of the weights. GetRandomAdvertiser tests the sums in a fixed order and returns
 * DirectAds when the roll passes them all. CulculatePresenetByRemaining rewrites the weights in
 * place so only sources named in its list keep a share, each taking the removed weight in
 * proportion to its own. Later picks use the rewritten weights. Weights arrive as integers but are
 * kept as floats, so a rewrite can leave fractions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsRate {
	public enum Advertisers {
		Admob,
		Chartboost,
		Applovin,
		SuperSonic,
		Vungle,
		AdColony,
		UnityAds,
		OtherGames,
		DirectAds
	}

	/// <summary>
	/// Weights are read as percentages of the 0 to 99 roll; nothing checks that they add up to 100.
	/// </summary>
	float admobRate;
	float applovinRate;
	float chartboostRate;
	float unityadsRate;
	float adcolonyRate;
	float vungleRate;
	float supersonicRate;
	float otherGamesRate;
	float directAdsRate;

	public AdsRate(int admobRate, int applovinRate, int chartboostRate, int unityadsRate, int adcolonyRate, int vungleRate, int supersonicRate, int otherGamesRate, int directAdsRate) {
		this.admobRate = admobRate;
		this.applovinRate = applovinRate;
		this.chartboostRate = chartboostRate;
		this.unityadsRate = unityadsRate;
		this.adcolonyRate = adcolonyRate;
		this.vungleRate = vungleRate;
		this.supersonicRate = supersonicRate;
		this.otherGamesRate = otherGamesRate;
		this.directAdsRate = directAdsRate;
	}

	/// <summary>
	/// Example with admob 40, applovin 30 and the rest 0: a roll of 35 gives Admob, 55 gives
	/// Applovin (below 70), and 80 passes every sum and gives DirectAds.
	/// </summary>
	public Advertisers GetRandomAdvertiser() {
		var rnd = Random.Range(0, 100);

		if (rnd < admobRate)
			return Advertisers.Admob;

		if (rnd < admobRate + applovinRate)
			return Advertisers.Applovin;

		if (rnd < admobRate + applovinRate + chartboostRate)
			return Advertisers.Chartboost;

		if (rnd < admobRate + applovinRate + chartboostRate + unityadsRate)
			return Advertisers.UnityAds;

		if (rnd < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate)
			return Advertisers.AdColony;

		if (rnd < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate)
			return Advertisers.Vungle;

		if (rnd < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate + supersonicRate)
			return Advertisers.SuperSonic;

		if (rnd < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate + supersonicRate + otherGamesRate)
			return Advertisers.OtherGames;

		// directAdsRate is not read here. DirectAds gets every roll at or above the sum of the
		// other eight weights, and every roll when all of them are zero.
		return Advertisers.DirectAds;
	}

	/// <summary>
	/// Example with admob 50, applovin 30, chartboost 20 and remaining holding Admob and Applovin:
	/// remainingPercent is 80 and fullPercet is 20. Admob becomes 50 + 50/80*20 = 62.5, applovin
	/// becomes 30 + 30/80*20 = 37.5, chartboost becomes 0, and the total stays 100.
	/// </summary>
	public void CulculatePresenetByRemaining(List<Advertisers> remaining) {

		// The list order sets only the order of summing. Each source is visited once, and
		// duplicates in remaining have no effect because only Contains is used.
		List<Advertisers> enumList = new List<Advertisers> {
			Advertisers.Admob,
			Advertisers.Chartboost,
			Advertisers.Applovin,
			Advertisers.SuperSonic,
			Advertisers.Vungle,
			Advertisers.AdColony,
			Advertisers.UnityAds,
			Advertisers.OtherGames,
			Advertisers.DirectAds
		};


		float remainingPercent = 0f;
		float fullPercet = 0f;
		// In the first pass, nonzero weights are added to remainingPercent when listed and to
		// fullPercet otherwise. A continue inside the switch skips a zero weight by moving to the
		// next source.
		foreach (Advertisers enumItem in enumList) {
			switch (enumItem) {
				case Advertisers.Admob:
					if (this.admobRate == 0) continue;
					if (remaining.Contains(Advertisers.Admob)) {
						remainingPercent += this.admobRate;
					} else {
						fullPercet += this.admobRate;
					}
					break;
				case Advertisers.Chartboost:
					if (this.chartboostRate == 0) continue;
					if (remaining.Contains(Advertisers.Chartboost)) {
						remainingPercent += this.chartboostRate;
					} else {
						fullPercet += this.chartboostRate;
					}
					break;
				case Advertisers.Applovin:
					if (this.applovinRate == 0) continue;
					if (remaining.Contains(Advertisers.Applovin)) {
						remainingPercent += this.applovinRate;
					} else {
						fullPercet += this.applovinRate;
					}
					break;
				case Advertisers.SuperSonic:
					if (this.supersonicRate == 0) continue;
					if (remaining.Contains(Advertisers.SuperSonic)) {
						remainingPercent += this.supersonicRate;
					} else {
						fullPercet += this.supersonicRate;
					}
					break;
				case Advertisers.Vungle:
					if (this.vungleRate == 0) continue;
					if (remaining.Contains(Advertisers.Vungle)) {
						remainingPercent += this.vungleRate;
					} else {
						fullPercet += this.vungleRate;
					}
					break;
				case Advertisers.AdColony:
					if (this.adcolonyRate == 0) continue;
					if (remaining.Contains(Advertisers.AdColony)) {
						remainingPercent += this.adcolonyRate;
					} else {
						fullPercet += this.adcolonyRate;
					}
					break;
				case Advertisers.UnityAds:
					if (this.unityadsRate == 0) continue;
					if (remaining.Contains(Advertisers.UnityAds)) {
						remainingPercent += this.unityadsRate;
					} else {
						fullPercet += this.unityadsRate;
					}
					break;
				case Advertisers.OtherGames:
					if (this.otherGamesRate == 0) continue;
					if (remaining.Contains(Advertisers.OtherGames)) {
						remainingPercent += this.otherGamesRate;
					} else {
						fullPercet += this.otherGamesRate;
					}
					break;
				case Advertisers.DirectAds:
					if (this.directAdsRate == 0) continue;
					if (remaining.Contains(Advertisers.DirectAds)) {
						remainingPercent += this.directAdsRate;
					} else {
						fullPercet += this.directAdsRate;
					}
					break;
			}
		}

		// If every nonzero weight is listed in remaining, there is nothing to move and the weights
		// stay unchanged.
		if (fullPercet == 0f)
			return;


		// The second pass uses the totals from the first, and those stay fixed while the weights
		// change, so each share comes from the original weights. If no listed source has a nonzero
		// weight, no division happens and every nonzero weight drops to 0, so GetRandomAdvertiser
		// then returns DirectAds on every roll.
		foreach (Advertisers enumItem in enumList) {
			switch (enumItem) {
				case Advertisers.Admob:
					if (this.admobRate == 0) continue;
					if (remaining.Contains(Advertisers.Admob)) {
						this.admobRate += (this.admobRate / remainingPercent) * fullPercet;
					} else {
						this.admobRate = 0;
					}
					break;
				case Advertisers.Chartboost:
					if (this.chartboostRate == 0) continue;
					if (remaining.Contains(Advertisers.Chartboost)) {
						this.chartboostRate += (this.chartboostRate / remainingPercent) * fullPercet;
					} else {
						this.chartboostRate = 0;
					}
					break;
				case Advertisers.Applovin:
					if (this.applovinRate == 0) continue;
					if (remaining.Contains(Advertisers.Applovin)) {
						this.applovinRate += (this.applovinRate / remainingPercent) * fullPercet;
					} else {
						this.applovinRate = 0;
					}
					break;
				case Advertisers.SuperSonic:
					if (this.supersonicRate == 0) continue;
					if (remaining.Contains(Advertisers.SuperSonic)) {
						this.supersonicRate += (this.supersonicRate / remainingPercent) * fullPercet;
					} else {
						this.supersonicRate = 0;
					}
					break;
				case Advertisers.Vungle:
					if (this.vungleRate == 0) continue;
					if (remaining.Contains(Advertisers.Vungle)) {
						this.vungleRate += (this.vungleRate / remainingPercent) * fullPercet;
					} else {
						this.vungleRate = 0;
					}
					break;
				case Advertisers.AdColony:
					if (this.adcolonyRate == 0) continue;
					if (remaining.Contains(Advertisers.AdColony)) {
						this.adcolonyRate += (this.adcolonyRate / remainingPercent) * fullPercet;
					} else {
						this.adcolonyRate = 0;
					}
					break;
				case Advertisers.UnityAds:
					if (this.unityadsRate == 0) continue;
					if (remaining.Contains(Advertisers.UnityAds)) {
						this.unityadsRate += (this.unityadsRate / remainingPercent) * fullPercet;
					} else {
						this.unityadsRate = 0;
					}
					break;
				case Advertisers.OtherGames:
					if (this.otherGamesRate == 0) continue;
					if (remaining.Contains(Advertisers.OtherGames)) {
						this.otherGamesRate += (this.otherGamesRate / remainingPercent) * fullPercet;
					} else {
						this.otherGamesRate = 0;
					}
					break;
				case Advertisers.DirectAds:
					if (this.directAdsRate == 0) continue;
					if (remaining.Contains(Advertisers.DirectAds)) {
						this.directAdsRate += (this.directAdsRate / remainingPercent) * fullPercet;
					} else {
						this.directAdsRate = 0;
					}
					break;
			}
		}
	}
}

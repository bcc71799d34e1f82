// Stands in for the Google Mobile Ads Unity plugin (namespace GoogleMobileAds.Api): a plain stand-in.
// No ad is fetched or drawn: loading succeeds (given an ad unit id) and events come on a later frame,
// as the SDK raises them (UnityEngine.Host.Post). InterstitialAd.last and shownCount tell a test what
// was shown; Host.OnReset clears them and the rewarded video singleton.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>Shared by the ad types: a load fails without an ad unit id, else succeeds, a frame later.</summary>
	static class AdLoader
	{
		internal static void Load(string what, string adUnitId, Func<bool> alive, Action loaded, Action<string> failed)
		{
			Debug.Log(what + ".LoadAd " + adUnitId);
			Host.Post(() =>
			{
				if (!alive()) return;
				if (string.IsNullOrEmpty(adUnitId)) failed("No ad unit id"); else loaded();
			});
		}
	}

	public class BannerView
	{
		readonly string m_adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { Debug.Log("BannerView.LoadAd " + m_adUnitId); }
		public void Show() { Debug.Log("BannerView.Show " + m_adUnitId); }
		public void Hide() { Debug.Log("BannerView.Hide " + m_adUnitId); }
	}

	public class InterstitialAd
	{
		/// <summary>The interstitial made last, and how many interstitials were shown.</summary>
		public static InterstitialAd last;
		public static int shownCount;

		readonly string m_adUnitId;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		static InterstitialAd()
		{
			Host.OnReset += () => { last = null; shownCount = 0; };
		}

		public InterstitialAd(string adUnitId)
		{
			m_adUnitId = adUnitId;
			last = this;
		}

		public void LoadAd(AdRequest request)
		{
			AdLoader.Load("InterstitialAd", m_adUnitId, () => last == this, () =>
			{
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			}, error => Debug.Log("InterstitialAd: " + error));
		}

		public bool IsLoaded() { return m_loaded; }

		/// <summary>Shows the loaded ad; the user closes it on a later frame.</summary>
		public void Show()
		{
			if (!m_loaded)
			{
				Debug.Log("InterstitialAd.Show: not loaded, nothing shown");
				return;
			}
			Debug.Log("InterstitialAd.Show " + m_adUnitId);
			m_loaded = false;
			shownCount++;
			Host.Post(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd s_instance;

		/// <summary>The single shared rewarded video; a new one (no handlers, nothing loaded) after Host.OnReset.</summary>
		public static RewardBasedVideoAd Instance
		{
			get { if (s_instance == null) s_instance = new RewardBasedVideoAd(); return s_instance; }
		}

		static RewardBasedVideoAd()
		{
			Host.OnReset += () => { s_instance = null; };
		}

		string m_adUnitId;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_adUnitId = adUnitId;
			AdLoader.Load("RewardBasedVideoAd", adUnitId, () => s_instance == this, () =>
			{
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			}, error =>
			{
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
			});
		}

		/// <summary>Plays the loaded video: on a later frame the user is rewarded and closes it.</summary>
		public void Show()
		{
			if (!m_loaded)
			{
				Debug.Log("RewardBasedVideoAd.Show: not loaded, nothing shown");
				return;
			}
			Debug.Log("RewardBasedVideoAd.Show " + m_adUnitId);
			m_loaded = false;
			Host.Post(() =>
			{
				if (s_instance != this) return;
				if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
				if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
			});
		}
	}
}

// Stands in for the Google Mobile Ads Unity plugin (namespace GoogleMobileAds.Api): a plain stand-in.
// No ad is fetched or drawn: loading succeeds (given an ad unit id) and events come on a later frame,
// as the SDK raises them (UnityEngine.Host.Post). Public counters and flags tell a test what was shown;
// Host.OnReset clears them and the rewarded video singleton.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize SmartBanner = new AdSize(-1, -2);

		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest
	{
		public List<string> TestDevices { get; private set; }

		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public class Builder
		{
			readonly List<string> m_testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId) { m_testDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest(new List<string>(m_testDevices)); }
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

	/// <summary>Shared by the ad types: a load either fails (no ad unit id, no request) or succeeds, a frame later.</summary>
	static class AdLoader
	{
		internal static void Load(string what, string adUnitId, AdRequest request, Func<bool> alive, Action loaded, Action<string> failed)
		{
			Debug.Log(what + ".LoadAd " + adUnitId);
			string error = string.IsNullOrEmpty(adUnitId) ? "No ad unit id" : request == null ? "No ad request" : null;
			Host.Post(() =>
			{
				if (!alive()) return;
				if (error == null) loaded(); else failed(error);
			});
		}
	}

	public class BannerView
	{
		/// <summary>The banner made last, and how many times any banner was made visible.</summary>
		public static BannerView last;
		public static int shownCount;

		public readonly string adUnitId;
		public readonly AdSize adSize;
		public readonly AdPosition position;
		public bool isLoaded;
		public bool isShown;
		public bool isDestroyed;
		bool m_hidden;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		static BannerView()
		{
			Host.OnReset += () => { last = null; shownCount = 0; };
		}

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
			last = this;
		}

		/// <summary>A loaded banner appears, unless Hide was called.</summary>
		public void LoadAd(AdRequest request)
		{
			AdLoader.Load("BannerView", adUnitId, request, () => !isDestroyed, () =>
			{
				isLoaded = true;
				if (!m_hidden) SetShown(true);
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			}, error =>
			{
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
			});
		}

		public void Show()
		{
			Debug.Log("BannerView.Show " + adUnitId);
			m_hidden = false;
			if (isLoaded && !isDestroyed) SetShown(true);
		}

		public void Hide()
		{
			Debug.Log("BannerView.Hide " + adUnitId);
			m_hidden = true;
			isShown = false;
		}

		public void Destroy()
		{
			Debug.Log("BannerView.Destroy " + adUnitId);
			isDestroyed = true;
			isLoaded = false;
			isShown = false;
		}

		void SetShown(bool shown)
		{
			if (shown && !isShown) shownCount++;
			isShown = shown;
		}
	}

	public class InterstitialAd
	{
		/// <summary>The interstitial made last, and how many interstitials were shown.</summary>
		public static InterstitialAd last;
		public static int shownCount;

		public readonly string adUnitId;
		public bool isDestroyed;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		static InterstitialAd()
		{
			Host.OnReset += () => { last = null; shownCount = 0; };
		}

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
			last = this;
		}

		public void LoadAd(AdRequest request)
		{
			AdLoader.Load("InterstitialAd", adUnitId, request, () => !isDestroyed, () =>
			{
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			}, error =>
			{
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
			});
		}

		public bool IsLoaded() { return m_loaded; }

		/// <summary>Opens the loaded ad on the next frame; the user closes it the frame after.</summary>
		public void Show()
		{
			if (!m_loaded || isDestroyed)
			{
				Debug.Log("InterstitialAd.Show: not loaded, nothing shown");
				return;
			}
			Debug.Log("InterstitialAd.Show " + adUnitId);
			m_loaded = false;
			shownCount++;
			Host.Post(() =>
			{
				if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
				Host.Post(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
			});
		}

		public void Destroy()
		{
			Debug.Log("InterstitialAd.Destroy " + adUnitId);
			isDestroyed = true;
			m_loaded = false;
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

		/// <summary>What a watched video rewards (settable by a test), how many were shown and rewarded.</summary>
		public string rewardType = "coins";
		public double rewardAmount = 1;
		public int shownCount;
		public int rewardedCount;
		public string adUnitId;
		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			AdLoader.Load("RewardBasedVideoAd", adUnitId, request, () => s_instance == this, () =>
			{
				m_loaded = true;
				if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
			}, error =>
			{
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = error });
			});
		}

		public bool IsLoaded() { return m_loaded; }

		/// <summary>Plays the loaded video: opening and started on the next frame, then rewarded and closed the frame after.</summary>
		public void Show()
		{
			if (!m_loaded)
			{
				Debug.Log("RewardBasedVideoAd.Show: not loaded, nothing shown");
				return;
			}
			Debug.Log("RewardBasedVideoAd.Show " + adUnitId);
			m_loaded = false;
			shownCount++;
			Host.Post(() =>
			{
				if (s_instance != this) return;
				if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
				if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
				Host.Post(() =>
				{
					if (s_instance != this) return;
					rewardedCount++;
					if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = rewardType, Amount = rewardAmount });
					if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
				});
			});
		}
	}
}

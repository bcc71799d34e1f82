/*
 * Runs the game's network-facing services against a local HTTP feed and stubbed platform calls:
 * the coin shop and purchases, rewarded video limits, the promo and popup banner feeds with their
 * caches, network checks, the ad banner and the bonus reminder. Server serves files from a
 * dictionary and records every requested path with its query; SetStatic points the promo and
 * banner controllers' private base_url at it. The fake AndroidJavaObject records calls in calls
 * and returns canned values from answers, so tests both steer Java-side results and check which
 * calls were made. RunUntil waits for work done on coroutines and on the server thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : GameTest
{
	static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

	/// <summary>A feed on 127.0.0.1: serves the files put in it, 404 for the rest; keeps each asked path and query.</summary>
	sealed class Server : IDisposable
	{
		readonly HttpListener m_http = new HttpListener();
		public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		public readonly List<string> asked = new List<string>();
		public readonly string url;

		public Server()
		{
			// Binding a TcpListener to port 0 lets the system pick a free port; it is stopped
			// before HttpListener takes that port for its prefix.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			m_http.Prefixes.Add(url);
			m_http.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			// Each pass waits for a request and closes its response at the end; the loop ends when
			// Next returns null because the listener was closed.
			for (HttpListenerContext c; (c = Next()) != null; c.Response.Close())
			{
				// RawUrl keeps the query string, which the promo test reads the device id from.
				asked.Add(c.Request.RawUrl);
				byte[] body;
				// Files are looked up by path alone, so a query on the request does not change
				// which file is sent.
				if (files.TryGetValue(c.Request.Url.AbsolutePath, out body)) c.Response.OutputStream.Write(body, 0, body.Length);
				else c.Response.StatusCode = 404;
			}
		}

		HttpListenerContext Next()
		{
			try
			{
				return m_http.GetContext();
			}
			catch (Exception)
			{
				return null; // closed
			}
		}

		public void Dispose() { m_http.Close(); }
	}

	static void SetStatic(Type type, string field, object value)
	{
		// Used to set private static fields, here the controllers' base_url, before the code that
		// reads them runs.
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	static LobbyHudHandler Hud()
	{
		return ((ScreenSlots)ScreenManager.get_current_screen()).lobbyHudHandler;
	}

	/// <summary>The shop: the coin list grid with its row template, the wheel bonus label, an extra-pack button.</summary>
	static void ShopPrefab()
	{
		// The shop window prefab: a grid with a row template used as blankLine, the wheel bonus
		// label, and one extra-pack button named as the test later finds it.
		WindowBase w = WindowPrefab<WindowBase>(EGameWindow.wnd_add_found);
		BuyWindowManager shop = w.gameObject.AddComponent<BuyWindowManager>();
		shop.gridCosts = Child<UIGrid>(w.gameObject, "Grid");
		BuyWindowLine row = Child<BuyWindowLine>(shop.gridCosts.gameObject, "Line");
		row.labelCoins = Child<UILabel>(row.gameObject, "Coins");
		row.labelPercent = Child<UILabel>(row.gameObject, "Percent");
		row.labelTotal = Child<UILabel>(row.gameObject, "Total");
		row.labelCost = Child<UILabel>(row.gameObject, "Cost");
		row.spriteCoin = Child<UISprite>(row.gameObject, "Coin");
		row.spriteBg = Child<UISprite>(row.gameObject, "Bg");
		row.buttonBuy = Child<UIButton>(row.gameObject, "Buy");
		shop.blankLine = row.transform;
		shop.labelBonusPercent = Child<UILabel>(w.gameObject, "WheelBonus");
		shop.wheelBonus = shop.labelBonusPercent.transform;
		Child<BuyButtonCommands>(w.gameObject, "Button (buy)_wild");
	}

	/// <summary>The HUD's more-games button with its PromoController, as the scene holds it.</summary>
	static GameObject PromoButton()
	{
		PromoController promo = new GameObject("Promo").AddComponent<PromoController>();
		promo.button_promo = new GameObject("PromoButton");
		// One frame runs the controller's Start, which is where it decides about the promo button.
		Host.Step(1f / 30f); // its Start
		return promo.button_promo;
	}

	[Fact]
	public void The_shop_lists_the_packs_with_the_wheel_bonus_and_a_purchase_pays_only_when_billed()
	{
		SlotsPrefab();
		ShopPrefab();
		Boot();
		World.player.set_wheel_purchase_bonus(10);
		float coins = World.player.get_monets();
		Hud().on_button_shop();
		Host.Run(1.5f);

		BuyWindowManager shop = Object.FindObjectOfType<BuyWindowManager>();
		Assert.Equal(7, shop.gridCosts.transform.childCount);
		Assert.Equal("+10%", shop.labelBonusPercent.text);
		// The third pack, money_8: 40000 at 25%, counted up to the wheel's 10% on top once that shows.
		BuyWindowLine row = GameObject.Find("price_18").GetComponent<BuyWindowLine>();
		Assert.Equal(40000.ToString("N0"), row.labelCoins.text);
		Assert.Equal("$7.99", row.labelCost.text);
		Assert.Equal("+35%", row.labelPercent.text);
		Assert.Equal("=     " + 54000.ToString("N0"), row.labelTotal.text);

		// With testPurchasesPaid still false the purchase is not billed: no coins, no counted buy,
		// and the shop stays open.
		row.on_button_buy(); // not paid
		Host.Run(0.2f);
		Assert.Equal(coins, World.player.get_monets());
		Assert.Equal(0, World.player.buy_times());
		Assert.Equal(EGameWindow.wnd_add_found, WindowManager.current_window.window_name);

		// Once billed, the purchase pays the 54000 total, closes the shop and counts one buy.
		OnePF.OpenIAB.testPurchasesPaid = true;
		row.on_button_buy();
		Host.Run(0.2f);
		Assert.Equal(coins + 54000, World.player.get_monets());
		Assert.Null(WindowManager.current_window);
		Assert.Null(Object.FindObjectOfType<BuyWindowManager>());
		Assert.Equal(1, World.player.buy_times());

		// An extra pack, bought by its button.
		Hud().on_button_shop();
		Host.Run(0.2f);
		GameObject.Find("Button (buy)_wild").GetComponent<BuyButtonCommands>().on_click();
		Host.Run(0.2f);
		Assert.Equal(100, World.player.get_extra_wild_count());
		Assert.Equal(2, World.player.buy_times());

		// Bought: no interstitial, but the rewarded video still plays.
		Assert.True(InterstitialAd.last.IsLoaded());
		int shown = InterstitialAd.shownCount;
		AdsManager.ShowStatic();
		AdsManager.ShowVideo();
		Host.Run(0.2f);
		Assert.Equal(shown, InterstitialAd.shownCount);
		coins = World.player.get_monets();
		Hud().on_button_shop();
		Host.Run(0.1f);
		Hud().on_button_watch();
		Host.Run(0.3f);
		Assert.Equal(coins + 40000, World.player.get_monets());
	}

	[Fact]
	public void Rewarded_videos_pay_the_prize_up_to_the_daily_limit_then_the_button_locks()
	{
		// The daily limit is read from PlayerPrefs at boot, so it must be set before Boot.
		PlayerPrefs.SetInt("daily_rewarded_limit", 2); // kept from an earlier config fetch
		SlotsPrefab();
		WindowPrefab<WindowBase>(EGameWindow.wnd_help);
		Boot();
		ScreenSlots slots = (ScreenSlots)ScreenManager.get_current_screen();
		BoxCollider button = slots.watchVideoLocker.GetComponent<BoxCollider>();
		float coins = World.player.get_monets();
		for (int view = 1; view <= 3; view++)
		{
			slots.lobbyHudHandler.on_button_help();
			Host.Run(0.1f);
			Assert.True(button.enabled);
			slots.lobbyHudHandler.on_button_watch();
			Host.Run(0.3f);
			// Views beyond the limit of 2 pay nothing, so view 3 leaves the total at two prizes.
			int paid = Math.Min(view, 2);
			Assert.Equal(coins + 40000 * paid, World.player.get_monets());
			Assert.Equal(paid, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW));
			// A video closes the window it was asked from; a refused one leaves it.
			Assert.Equal(view > 2, WindowManager.current_window != null);
		}
		// Once the limit is reached the watch button's collider is off and its locker stays
		// locked; a spin afterwards must not unlock it.
		Assert.False(button.enabled);
		Assert.True(slots.watchVideoLocker.stayLocked);
		UISlotController.instance.Spin();
		Host.Run(3f);
		Assert.False(button.enabled);

		// A day on, the count starts again.
		PlayerPrefs.SetString("avalible_rewarded_time", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
		Host.Step(1f / 30f);
		Assert.Equal(0, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW));
	}

	/// <summary>StringCipher's output read back: salt, IV, then the AES-256-CBC text; null when the padding is wrong.</summary>
	static string Decrypt(string text, string password)
	{
		// Layout read here: bytes 0–15 are the PBKDF2 salt, 16–31 the IV, the rest the cipher
		// text; the key is 32 bytes from 10000 SHA-256 rounds.
		byte[] all = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, all[..16], 10000, HashAlgorithmName.SHA256, 32);
			try
			{
				return Encoding.UTF8.GetString(aes.DecryptCbc(all[32..], all[16..32], PaddingMode.PKCS7));
			}
			catch (CryptographicException)
			{
				// A wrong key can still happen to give valid padding, so callers compare the
				// result instead of expecting null.
				return null;
			}
		}
	}

	[Fact]
	public void Promos_are_fetched_with_the_encrypted_device_id_cached_listed_and_a_tap_opens_the_store_or_the_app()
	{
		using (Server feed = new Server())
		{
			string json = "{'promos':[{'promo':{'name':'Alpha','img':'URLa.png','url':'http://store.test/alpha%3Fid','package':'com.alpha','new':true}}],"
				+ "'dev_apps':[{'dev_app':{'name':'Beta','img':'URLb.png','url':'http://store.test/beta','package':'com.beta'}},"
				+ "{'dev_app':{'name':'Self','img':'URLb.png','url':'','package':'com.example.slots'}}],'preferences':{'spin_ad':3}}";
			// Single quotes become double quotes and each URL marker becomes the feed's base
			// address, so image paths like URLa.png resolve to /a.png on this server.
			feed.files["/promo"] = Encoding.UTF8.GetBytes(json.Replace('\'', '"').Replace("URL", feed.url));
			feed.files["/a.png"] = Png;
			feed.files["/b.png"] = Png;
			SetStatic(typeof(PromoController), "base_url", feed.url + "promo");
			SlotsPrefab();
			Window_Promo w = WindowPrefab<Window_Promo>(EGameWindow.wnd_promo);
			w.grid = Child<UIGrid>(w.gameObject, "Grid");
			PromoItem template = Child<PromoItem>(w.grid.gameObject, "Row");
			template.texture = Child<UITexture>(template.gameObject, "Icon");
			template.labelName = Child<UILabel>(template.gameObject, "Name");
			template.downloadSprite = Child<UISprite>(template.gameObject, "Download").gameObject;
			w.blankLine = template.transform;
			Boot();
			GameObject button = PromoButton();
			RunUntil(() => button.activeSelf);

			Assert.True(button.activeSelf);
			// The game's own app is left out.
			Assert.Equal(new[] { "1__Alpha.data", "2__Beta.data" }, Directory.GetFiles(PromoController.FullPath).Select(Path.GetFileName).OrderBy(n => n));
			Assert.Equal(Png, File.ReadAllBytes(PromoController.FullPath + "1__Alpha.data"));
			// Each item's PlayerPrefs entry holds its url, new flag, package and list type; Beta
			// has no new field, so False.
			Assert.Equal("http://store.test/beta False com.beta dev_app", PlayerPrefs.GetString("2__Beta.data"));
			Assert.Equal(2, PlayerPrefs.GetInt(PromoController.REQUEST_SIZE_KEY));
			Assert.Equal(3, PlayerPrefs.GetInt(Player.AD_EVERY_SPIN));
			// The id sent (AndroidConfig.getEncryptedUserId) opens with its password only.
			string id = Regex.Match(feed.asked[0], "deviceid=([^&]*)").Groups[1].Value;
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Decrypt(id, "USER_ID_KEY_PLACEHOLDER"));
			Assert.NotEqual(SystemInfo.deviceUniqueIdentifier, Decrypt(id, "USER_ID_KEY_OTHER"));

			// The next start finds them cached and asks nothing.
			int asked = feed.asked.Count;
			Assert.True(PromoButton().activeSelf);
			Host.Run(0.2f);
			Assert.Equal(asked, feed.asked.Count);

			Hud().on_button_more_games();
			Host.Run(0.2f);
			Transform grid = ((Window_Promo)WindowManager.current_window.windowBase).grid.transform;
			Assert.Equal(2, grid.childCount);
			PromoItem alpha = grid.GetChild(0).GetComponent<PromoItem>();
			PromoItem beta = grid.GetChild(1).GetComponent<PromoItem>();
			Assert.Equal("Alpha", alpha.labelName.text);
			Assert.Equal("Beta", beta.labelName.text);
			// The feed's new promo is shown green.
			Assert.Equal(Color.green, alpha.labelName.color);
			Assert.NotEqual(Color.green, beta.labelName.color);
			Assert.NotNull(alpha.texture.GetComponent<TweenScale>()); // and pulses
			Assert.Null(beta.texture.GetComponent<TweenScale>());
			Assert.True(beta.downloadSprite.activeSelf); // not on the device
			alpha.on_download_clik();
			// The encoded %3F in the feed's url is opened as a literal question mark.
			Assert.Equal("http://store.test/alpha?id", Application.lastOpenedURL);
			beta.on_download_clik();
			Assert.Equal("http://store.test/beta", Application.lastOpenedURL);
			PromoItem.onDeviceList.Add("com.beta"); // now installed
			// Once the package is listed as installed, a tap asks the package manager for its
			// launch intent instead of opening the store.
			beta.on_download_clik();
			Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.getPackageManager().getLaunchIntentForPackage(com.beta)", AndroidJavaObject.calls);
			// With no launch intent returned, the tap starts nothing, so across both installed
			// taps only one startActivity call is recorded.
			AndroidJavaObject.answers["getLaunchIntentForPackage"] = null; // removed since
			beta.on_download_clik();
			Assert.Single(AndroidJavaObject.calls, c => c.Contains(".startActivity("));
		}
	}

	[Fact]
	public void A_promo_image_that_fails_leaves_the_others_ready()
	{
		using (Server feed = new Server())
		{
			string json = "{'promos':[{'promo':{'name':'Alpha','img':'URLa.png','url':'u','package':'com.alpha'}},{'promo':{'name':'Gone','img':'URLgone.png','url':'u','package':'com.gone'}}]}";
			feed.files["/promo"] = Encoding.UTF8.GetBytes(json.Replace('\'', '"').Replace("URL", feed.url));
			feed.files["/a.png"] = Png;
			SetStatic(typeof(PromoController), "base_url", feed.url + "promo");
			SlotsPrefab();
			Boot();
			GameObject button = PromoButton();
			// The button turns on even though one image fails, and waiting for the temporary
			// cacher object to be gone makes sure the failed image left no file.
			RunUntil(() => button.activeSelf && GameObject.Find("Temp promo cacher") == null);

			Assert.True(button.activeSelf);
			Assert.Equal(new[] { "1__Alpha.data" }, Directory.GetFiles(PromoController.FullPath).Select(Path.GetFileName));
		}
	}

	[Fact]
	public void The_device_network_is_asked_afresh_on_each_call()
	{
		OnePF.AndroidConfig config = new OnePF.AndroidConfig();
		AndroidJavaObject.answers["isConnected"] = true;
		AndroidJavaObject.answers["getTypeName"] = "WIFI";
		Assert.True(config.isConnected());
		Assert.Equal("WIFI", config.getNetworkTypeName());

		AndroidJavaObject.answers["getActiveNetworkInfo"] = null; // the connection drops
		Assert.False(config.isConnected());
		Assert.Equal(string.Empty, config.getNetworkTypeName());
	}

	[Fact]
	public void A_downloaded_popup_banner_shows_once_after_a_big_win_window_and_a_tap_opens_its_url()
	{
		using (Server feed = new Server())
		{
			feed.files["/banners"] = Encoding.UTF8.GetBytes("{\"promos\":[{\"promo\":{\"name\":\"Sale\",\"img\":\"" + feed.url + "b.png\",\"url\":\"http://store.test/sale\"}}]}");
			feed.files["/b.png"] = Png;
			SetStatic(typeof(BannerController), "base_url", feed.url + "banners");
			SlotsPrefab();
			Window_WinBigWin win = WindowPrefab<Window_WinBigWin>(EGameWindow.wnd_big_win);
			win.textures = new Texture2D[] { new Texture2D(1, 1) };
			win.mat = win.matTrans = new Material((Shader)null);
			win.winObjs = new GameObject[0];
			win.moneyLabel = Child<UILabel>(win.gameObject, "Money").gameObject;
			Window_Banner banner = WindowPrefab<Window_Banner>(EGameWindow.wnd_banner);
			banner.texture = Child<UITexture>(banner.gameObject, "Texture");
			Boot();
			// Waits until the one banner in the feed has finished downloading.
			RunUntil(() => BannerController.bannerList.Count == 1 && BannerController.bannerList[0].complit);

			// The popup banner follows the big win window once its 8 seconds have run.
			WindowManager.show_window(EGameWindow.wnd_big_win, new float[] { 500, 20, 10, 30 });
			Host.Run(8f);
			Assert.NotNull(WindowManager.current_window);
			Window_Banner shown = (Window_Banner)WindowManager.current_window.windowBase;
			// The shown texture, encoded again as PNG, must match the bytes the feed served.
			Assert.Equal(Png, ((Texture2D)shown.texture.mainTexture).EncodeToPNG());
			shown.SendMessage("OnClick");
			Assert.Equal("http://store.test/sale", Application.lastOpenedURL);
			Assert.Null(WindowManager.current_window);

			// A second big win brings no banner, since it shows only once.
			WindowManager.show_window(EGameWindow.wnd_big_win, new float[] { 500, 20, 10, 30 });
			Host.Run(8f);
			Assert.Null(WindowManager.current_window);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void The_slots_screen_loads_the_ad_banner_unless_ads_are_disabled(bool disabled)
	{
		World.SetBool("disable ads", disabled);
		SlotsPrefab();
		Boot();
		// bannerView is private, so it is read by reflection; a non-null value means the slots
		// screen created the ad banner.
		object banner = typeof(AdsManager).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Equal(!disabled, banner != null);
	}

	[Fact]
	public void Failed_feeds_keep_the_cached_ad_config_show_no_promo_or_banner_and_the_game_runs()
	{
		// With no files registered every request gets 404.
		using (Server feed = new Server()) // serves nothing
		{
			SetStatic(typeof(PromoController), "base_url", feed.url + "promo");
			SetStatic(typeof(BannerController), "base_url", feed.url + "banners");
			PlayerPrefs.SetInt("daily_rewarded_limit", 3);
			PlayerPrefs.SetInt("lobby_interstitial_chance", 55);
			PlayerPrefs.SetInt("lobby_interstitial", 2);
			SlotsPrefab();
			Boot();
			GameObject button = PromoButton();
			// The ad config's own address (a name that does not resolve) fails too.
			RunUntil(() => feed.asked.Count == 2 && PlayerPrefs.HasKey("avalible_rewarded_time") && AdsManager.Instance.m_coroutines.Count == 0
				&& BannerController._instance.m_coroutines.Count == 0 && GameObject.Find("Temp promo cacher") == null);

			// The values put in PlayerPrefs before boot are still the ones in use.
			Assert.Equal(3, AdsManager.limitPerDay);
			Assert.Equal(55, AdsManager.lobbyInterstitialChance);
			Assert.Equal(2, AdsManager.lobbyInterstitial);
			Assert.False(button.activeSelf);
			Assert.Empty(BannerController.bannerList);
			// A spin still finishes and leaves a result after all feeds have failed.
			UISlotController.instance.Spin();
			Host.Run(3f);
			Assert.False(UISlotController.isPlaying);
			Assert.NotNull(UISlotController.instance.lastResult);
		}
	}

	[Fact]
	public void Start_clears_the_reminder_and_quitting_sets_it_for_the_next_bonus()
	{
		Boot();
		// Boot cancels the reminder with id 1 and sets none.
		Assert.Contains("net.agasper.unitynotification.UnityNotificationManager.CancelNotification(1)", AndroidJavaObject.calls);
		Assert.DoesNotContain(AndroidJavaObject.calls, c => c.Contains("SetNotification"));
		double ms = World.player.get_next_bonus_time().Subtract(DateTime.Now).TotalMilliseconds;
		string text = Localization.Get("text_notification_bonus").Replace("&value", "80000");
		Assert.Contains("80000", text);

		Application.Quit();
		// Quitting sets one reminder; its second argument is the delay in milliseconds, up to 2
		// seconds below the time to the next bonus measured earlier, followed by the app name and
		// the localized text with &value replaced by the 80000 bonus.
		string[] args = AndroidJavaObject.calls.Single(c => c.Contains(".SetNotification(")).Split(',');
		Assert.InRange(long.Parse(args[1]), ms - 2000, ms);
		Assert.Equal(GameConfData.Instance.m_AppName, args[2]);
		Assert.Equal(text, args[3]);
	}
}

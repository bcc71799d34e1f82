/*
 * Checks game rules through the running game: player prefs that survive a restart, the free-spin
 * multiplier draw, the first-pay offer timer, spin totals, the resource and web downloaders with
 * their cache, and the ad network picker. Restart saves PlayerPrefs, reloads them and starts a
 * fresh PlayerMobile, so any value it reads back came from storage. Several tests seed
 * UnityEngine.Random and then seed it again before the call under test, so the expected value and
 * the game code draw the same number. The downloader tests swap what Resources returns between
 * calls, which tells a cached answer apart from a new load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Ad = AdsRate.Advertisers;
using Random = UnityEngine.Random;

public class RulesTests : GameTest
{
	/// <summary>A restart: saved prefs read back and a new player started on them.</summary>
	static Player Restart()
	{
		PlayerPrefs.Save();
		PlayerPrefs.Reload();
		Player p = new PlayerMobile();
		p.init(null);
		return p;
	}

	/// <summary>
	/// An atlas holding one named sprite on an unlit material, ready to be registered under a
	/// Resources path.
	/// </summary>
	static UIAtlas Atlas(string sprite)
	{
		UIAtlas a = Template("atlas").AddComponent<UIAtlas>();
		a.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		a.spriteList.Add(new UISpriteData { name = sprite });
		return a;
	}

	/// <summary>A sprite that takes its atlas from the downloader, as an icon in a prefab.</summary>
	static UISprite Icon(string atlas, string sprite)
	{
		// Activating the object only after both components and their names are set lets the
		// downloader act with its atlas and sprite names already filled in.
		GameObject go = Template("icon");
		UISprite s = go.AddComponent<UISprite>();
		UICachedAtlasDownloader d = go.AddComponent<UICachedAtlasDownloader>();
		d.atlas_name = atlas;
		d.sprite_name = sprite;
		go.SetActive(true);
		return s;
	}

	/// <summary>A reference atlas filled by UIAtlasDownloader.</summary>
	static UIAtlas RefAtlas(string name)
	{
		GameObject go = Template(name + "Ref");
		UIAtlas a = go.AddComponent<UIAtlas>();
		go.AddComponent<UIAtlasDownloader>().atlas_name = name;
		go.SetActive(true);
		return a;
	}

	static UITexture Picture(string texture)
	{
		// A texture widget whose downloader sets mainTexture once the object is activated.
		GameObject go = Template("picture");
		UITexture t = go.AddComponent<UITexture>();
		go.AddComponent<UITextureDownloader>().texture_name = texture;
		go.SetActive(true);
		return t;
	}

	[Fact]
	public void Player_progress_is_kept_between_starts()
	{
		Boot();
		// Coins start at 200000, so after the 5000 spent the restarted player should read 195000.
		World.player.update_monets(-5000);
		World.player.update_level();
		World.player.set_last_bet(50);

		Player p = Restart();

		Assert.Equal(195000f, p.get_monets());
		Assert.Equal(2, p.get_level());
		Assert.Equal(50f, p.get_last_bet());
	}

	[Fact]
	public void A_start_fills_only_absent_keys_and_repairs_level_zero()
	{
		Boot();
		// Only the coins key is removed and level is forced to 0, so the restart must refill coins
		// to 200000, keep the crystals with their 5 added, and lift level 0 to 1.
		World.player.update_crystals_count(5);
		PlayerPrefs.DeleteKey(Player.KEY_MONETS);
		PlayerPrefs.SetInt(Player.KEY_LEVEL, 0);

		Player p = Restart();

		Assert.Equal(200000f, p.get_monets());
		Assert.Equal(15, p.get_crystals_count());
		Assert.Equal(1, p.get_level());
	}

	[Fact]
	public void Free_spin_multiplier_is_drawn_in_bounds_halving_and_kept_through_a_series()
	{
		Boot();
		Player p = World.player;
		Random.InitState(11);
		int[] counts = new int[6];
		// Over 1000 seeded draws each result must lie between the bounds; counts is sized 6 so it
		// can be indexed directly by a multiplier of at most 5.
		for (int i = 0; i < 1000; i++)
		{
			p.set_free_spins_multiple(2, 5);
			int m = p.get_free_spins_multiple();
			Assert.InRange(m, 2, 5);
			counts[m]++;
		}
		// 2 takes about half, 3 about a quarter; every value comes up.
		Assert.InRange(counts[2], 400, 600);
		Assert.InRange(counts[3], 150, 350);
		Assert.All(new[] { counts[4], counts[5] }, c => Assert.True(c > 0));

		// Equal bounds store it without a draw.
		Random.InitState(5);
		// The next draw is taken and then the same seed is set again, so if the equal-bounds call
		// drew a number, the draw after it would differ from next.
		int next = Random.Range(0, 100);
		Random.InitState(5);
		p.set_free_spins_multiple(4, 4);
		Assert.Equal(4, p.get_free_spins_multiple());
		Assert.Equal(next, Random.Range(0, 100));

		p.set_free_spins_multiple(5, 3);
		Assert.Equal(3, p.get_free_spins_multiple());

		// A new series while spins remain keeps the running multiplier.
		p.set_free_spins_count(6, 6, 2, 2);
		p.set_free_spins_count(6, 6, 4, 4);
		Assert.Equal(6, p.get_free_spins_count());
		Assert.Equal(2, p.get_free_spins_multiple());
	}

	[Fact]
	public void First_pay_offer_opens_for_36_hours_on_first_read_and_closes_only_once_open()
	{
		Boot();
		Player p = World.player;
		p.reset_first_pay_timer();
		// The deadline is set on the first read after the reset, so it must fall 36 hours after a
		// moment between before and the read itself.
		DateTime before = DateTime.Now;
		DateTime end = p.get_first_pay_timer();

		Assert.InRange(end, before.AddHours(36).AddSeconds(-1), DateTime.Now.AddHours(36));
		Assert.Equal(end, Restart().get_first_pay_timer());

		// A reset while the offer is open moves the deadline into the past, more than 35 hours
		// back.
		p.reset_first_pay_timer();
		Assert.True(p.get_first_pay_timer() < DateTime.Now.AddHours(-35));
	}

	[Fact]
	public void Spins_add_to_bet_and_win_totals_that_start_at_one()
	{
		SlotsPrefab();
		Boot();
		// Both totals start at 1 rather than 0; each spin adds its lastResult cost and win, and
		// the 3 seconds run lets the spin finish before they are read.
		float bets = 1f, wins = 1f;
		for (int i = 0; i < 5; i++)
		{
			UISlotController.instance.Spin();
			Host.Run(3f);
			bets += UISlotController.instance.lastResult.cost;
			wins += UISlotController.instance.lastResult.win;
		}

		Assert.Equal(bets, World.player.get_total_bets());
		Assert.Equal(wins, World.player.get_total_wins());
	}

	[Fact]
	public void An_atlas_asked_again_is_served_from_the_cache()
	{
		Boot();
		// The first atlas is in Resources when the reference atlas loads; a second one then takes
		// its place, so an icon that still gets first can only have come from the cache.
		UIAtlas first = Atlas("cherry");
		Resources.Add("Atlases/test_icons", first);
		UIAtlas reference = RefAtlas("test_icons");
		Resources.Add("Atlases/test_icons", Atlas("cherry"));

		UISprite icon = Icon("test_icons", "cherry");

		Assert.Same(first.spriteMaterial, reference.spriteMaterial);
		Assert.NotNull(reference.GetSprite("cherry"));
		Assert.Same(first, icon.atlas);
		Assert.Equal("cherry", icon.spriteName);
	}

	[Fact]
	public void A_texture_not_in_Resources_waits_on_the_bundle_path_and_a_failed_load_is_tried_again()
	{
		// The first callback is answered at once with null, while the queued one waits for the
		// bundle path and must not be called when that path fails.
		List<object> first = new List<object>(), queued = new List<object>();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is redirected to catch the loader's error text and is restored in finally
		// so later tests write to the real console.
		Console.SetOut(log);
		try
		{
			ResourcesDownloader.Download("bg_missing", EResourceType.texture, (s, e) => first.Add(s));
			ResourcesDownloader.Download("bg_missing", EResourceType.texture, (s, e) => queued.Add(s));
			Assert.Equal(new object[] { null }, first);
			Assert.Empty(queued);
			Assert.NotNull(GameObject.Find("bg_missingRes Downloader"));

			RunUntil(() => GameObject.Find("bg_missingRes Downloader") == null);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Null(GameObject.Find("bg_missingRes Downloader"));
		Assert.Contains("Error load bundle", log.ToString());
		Assert.Empty(queued);

		// The failed name is asked again, and now found.
		Texture2D tex = new Texture2D(2, 2);
		Resources.Add("bg_missing", tex);
		ResourcesDownloader.Download("bg_missing", EResourceType.texture, (s, e) => queued.Add(s));
		Assert.Equal(new object[] { tex }, queued);

		bool called = false;
		// An empty name gets no callback at all and no cache entry.
		ResourcesDownloader.Download(string.Empty, EResourceType.atlas, (s, e) => called = true);
		Assert.False(called);
		Assert.Null(ResourcesDownloader.GetFromCache(string.Empty));
	}

	[Fact]
	public void Destroyed_downloaders_unload_so_the_next_request_loads_again()
	{
		Texture2D t1 = new Texture2D(2, 2), t2 = new Texture2D(4, 4);
		Resources.Add("tex", t1);
		UITexture picture = Picture("tex");
		Assert.Same(t1, picture.mainTexture);

		Resources.Add("tex", t2);
		// Destroying the widget should unload t1; the check uses Unity's == operator, which
		// reports a destroyed object as null while the C# reference is still set.
		UnityEngine.Object.Destroy(picture.gameObject);
		Host.Run(0.1f);
		Assert.True(t1 == null);
		Assert.Same(t2, Picture("tex").mainTexture);

		// Same check for atlases: with the reference atlas destroyed, the next icon must load the
		// new atlas b, not the cached a.
		Resources.Add("Atlases/test_icons", Atlas("a"));
		UIAtlas reference = RefAtlas("test_icons");
		UIAtlas second = Atlas("b");
		Resources.Add("Atlases/test_icons", second);
		UnityEngine.Object.Destroy(reference.gameObject);
		Host.Step(0.1f);
		Assert.Same(second, Icon("test_icons", "b").atlas);
	}

	[Fact]
	public void Web_textures_load_from_a_file_url_and_failures_give_false()
	{
		string png = Path.Combine(Application.persistentDataPath, "banner.png");
		Directory.CreateDirectory(Application.persistentDataPath);
		// A PNG's signature and IHDR header: 3 x 2.
		File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
		object found = null, missing = null, empty = null;

		// The real file, a missing file and an empty address run together; the empty address
		// answers false at once, before any wait.
		WebTextureDownloader.Download("file://" + png, (s, e) => found = s);
		WebTextureDownloader.Download("file://" + png + ".none", (s, e) => missing = s);
		WebTextureDownloader.Download(string.Empty, (s, e) => empty = s);
		Assert.Equal(false, empty);
		RunUntil(() => found != null && missing != null);

		Texture2D tex = Assert.IsType<Texture2D>(found);
		Assert.Equal(3, tex.width);
		Assert.Equal(2, tex.height);
		Assert.Equal(false, missing);
		// After both loads report, the shared "Web Downloader" object is gone a step later.
		Host.Step(0.1f);
		Assert.Null(GameObject.Find("Web Downloader"));
	}

	/// <summary>Per seed, the pick must be the band the seed's draw falls in, bands walked in order, DirectAds past them.</summary>
	static void AssertBands(AdsRate rate, params (Ad ad, int weight)[] bands)
	{
		// For example, with bands of 30 and 20 a draw of 42 passes the first edge at 30 and falls
		// under the second at 50, so Applovin is expected. The match holds only when
		// GetRandomAdvertiser makes the same first draw, Random.Range(0, 100), from the reseeded
		// state.
		for (int seed = 0; seed < 1000; seed++)
		{
			Random.InitState(seed);
			int draw = Random.Range(0, 100), edge = 0;
			Ad expected = Ad.DirectAds;
			foreach ((Ad ad, int weight) b in bands)
			{
				edge += b.weight;
				if (draw < edge)
				{
					expected = b.ad;
					break;
				}
			}
			Random.InitState(seed);
			Assert.Equal(expected, rate.GetRandomAdvertiser());
		}
	}

	[Fact]
	public void Ad_network_picks_follow_the_weight_bands()
	{
		// The eight bands add up to 95, so draws 95 to 99 expect DirectAds; with all weights zero
		// every draw expects DirectAds.
		AssertBands(new AdsRate(30, 20, 10, 10, 10, 5, 5, 5, 5),
			(Ad.Admob, 30), (Ad.Applovin, 20), (Ad.Chartboost, 10), (Ad.UnityAds, 10), (Ad.AdColony, 10),
			(Ad.Vungle, 5), (Ad.SuperSonic, 5), (Ad.OtherGames, 5));
		AssertBands(new AdsRate(0, 0, 0, 0, 0, 100, 0, 0, 0), (Ad.Vungle, 100));
		AssertBands(new AdsRate(0, 0, 0, 0, 0, 0, 0, 0, 0));
	}

	[Fact]
	public void Dropped_networks_weight_goes_to_the_remaining_in_proportion()
	{
		AdsRate rate = new AdsRate(30, 10, 60, 0, 0, 0, 0, 0, 0);
		// Admob, Applovin and Chartboost have non-zero weights and all stay, so their bands are
		// unchanged at 30, 10 and 60.
		rate.CulculatePresenetByRemaining(new List<Ad> { Ad.Admob, Ad.Applovin, Ad.Chartboost, Ad.Vungle });
		AssertBands(rate, (Ad.Admob, 30), (Ad.Applovin, 10), (Ad.Chartboost, 60));

		// A zero-weight network that remains gets no share.
		rate.CulculatePresenetByRemaining(new List<Ad> { Ad.Admob, Ad.Applovin, Ad.Vungle });
		AssertBands(rate, (Ad.Admob, 75), (Ad.Applovin, 25));
	}
}

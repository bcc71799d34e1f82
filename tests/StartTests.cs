/*
 * Boots the world and checks that a new player starts with 200000 coins at level 1, that the
 * billing and ad objects exist, and that remote config, localization and config data are loaded.
 */
using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void World_boots_the_player_services_and_localization()
	{
		Boot();

		Assert.Equal(200000f, World.player.get_monets());
		Assert.Equal(1, World.player.get_level());
		Assert.NotNull(GameObject.Find("OpenIAB"));
		Assert.NotNull(GameObject.Find("OpenIABEventManager"));
		Assert.NotNull(GameObject.Find("GoogleAds"));
		Assert.NotNull(GameObject.Find("AdsManager"));
		Assert.NotNull(GameObject.Find("Banners"));
		Assert.Equal(1, FirebaseRemoteConfig.GetValue("WinChance").LongValue);
		Assert.Contains("80000", Localization.Get("lbl_notif").Replace("&bonus_coins", "80000"));
		// A key that fails to resolve would come back as itself.
		Assert.NotEqual("lbl_notif", Localization.Get("lbl_notif"));
		Assert.Equal("com.example.slots", GameConfData.Instance.m_BundleAndroid);
		Assert.Equal("admob-rewarded-placeholder", GameConfData.Instance.m_AndroidAdMobRewarded);
	}
}

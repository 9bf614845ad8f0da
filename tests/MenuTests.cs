/*
 * Checks the title menus and the services around them: the nav bar sliding screens, the shop's
 * purchases and saved state, free gems from a rewarded ad, audio toggles that persist across
 * starts, analytics and ad events in the engine log, the FPS label and spinner, and player stats
 * on disk. Local helpers find menu screens by clone name, read button icons and count log lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// An overload of GameTest.Screen() that returns the single clone of the named menu screen
	/// instead of the screen text.
	/// </summary>
	static Transform Screen(string name) { return Engine.Objects(name + "(Clone)").Single().transform; }
	static string Icon(string button) { return Engine.Objects(button).Single(o => o.activeInHierarchy).GetComponent<Image>().sprite.name; }
	static int Count(string line) { return Engine.Log.Count(l => l.Contains(line)); }

	[Fact]
	public void TheNavBarSlidesTheChosenScreenToTheMiddle() {
		// The screens sit 1080 apart, Settings on the left, Home in the middle and Shop on the
		// right.
		Assert.Equal(new[] { -1080f, 0, 1080 }, new[] { "Settings", "Home", "Shop" }.Select(s => Screen(s).localPosition.x));
		Click("ShopNav");
		Wait(1);
		// After the slide, Shop is at 0 and both other screens at -1080; rounding removes what is
		// left of the slide.
		Assert.Equal(new[] { -1080f, -1080, 0 }, new[] { "Settings", "Home", "Shop" }.Select(s => Mathf.Round(Screen(s).localPosition.x)));
		string screen = Screen();
		Assert.Contains("button ShopNav (disabled)", screen);
		Assert.Contains("button HomeNav\n", screen);
		Assert.Contains("button FreeGems", screen);
		Assert.DoesNotContain("button Play", screen);
	}

	[Fact]
	public void TheShopSellsThemesByCostAndKeepsItsStateAcrossStarts() {
		GemManager.SetGems(120);
		Click("ShopNav");
		Wait(1);
		Assert.Equal(new[] { "50", "100", "250" }, Engine.Objects("Cost").Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>().text));
		// The count picks the nth match from 1, matching the listed costs: item 3 costs 250, more
		// than the 120 gems, so nothing is bought, while item 1 costs 50 and leaves 70.
		Click("ShopItem(Clone)", 3);
		Assert.Equal(120, GemManager.gems);
		Assert.DoesNotContain("text Bought", Screen());
		Click("ShopItem(Clone)", 1);
		Assert.Equal(70, GemManager.gems);
		Assert.Contains("text Bought: Bought", Screen());
		Assert.Contains("text Selected: Selected", Screen());
		Assert.True(Logged("Analytics.CustomEvent purchasedItem [itemName, Lava]") && Logged("Davinci LogCustomEvent purchasedItem itemName=Lava"));
		// Clicking a bought, selected item deselects it; another click selects it again and
		// charges nothing.
		Click("ShopItem(Clone)", 1);
		Assert.DoesNotContain("text Selected", Screen());
		Click("ShopItem(Clone)", 1);
		Assert.Equal(70, GemManager.gems);
		Assert.Contains("\"itemName\":\"Lava\",\"itemCost\":50,\"bought\":true,\"selected\":true", File.ReadAllText(Path.Combine(SavePath, "ShopItemsData.txt")));
		Click("HomeNav");
		Wait(1);
		StartLevel();
		// With Lava selected, the level takes the first shop theme's background.
		Assert.Equal(Find<ThemeManager>().shopThemes[0].BackgroundColor, Camera.main.backgroundColor);

		Relaunch();
		Assert.Equal(70, GemManager.gems);
		ShopItem lava = ShopManager.Instance.items.Single(i => i.itemName == "Lava");
		Assert.True(lava.bought && lava.selected);
		Assert.False(ShopManager.Instance.items.Single(i => i.itemName == "Neon").bought);
	}

	[Fact]
	public void FreeGemsComeAfterARewardedAdAndPopAtTheCounter() {
		Click("ShopNav");
		Wait(1);
		Click("FreeGems");
		Assert.Contains("text LoadingScreen: Loading...", Screen());
		Assert.Contains("button FreeGems (disabled)", Screen());
		Wait(1.1f);
		// The ad grants 10 gems, which are saved right away; then ten UIGem clones play and end
		// inactive, and a GemPop is shown.
		Assert.Equal(10, GemManager.gems);
		Assert.Contains("\"gems\":10", File.ReadAllText(Path.Combine(SavePath, "SaveData.txt")));
		Assert.Contains("button FreeGems\n", Screen());
		Assert.DoesNotContain("LoadingScreen", Screen());
		Wait(1.1f);
		Assert.Equal(10, Engine.Objects("UIGem(Clone)").Count());
		Assert.All(Engine.Objects("UIGem(Clone)"), g => Assert.False(g.activeSelf));
		Assert.Contains(Engine.Objects("GemPop(Clone)"), p => p.activeSelf);

		// A failed video grants nothing, turns the button back on and logs an ad skip.
		IronSource.FailNextVideo = true;
		Click("FreeGems");
		Wait(0.3f);
		Assert.Equal(10, GemManager.gems);
		Assert.Contains("button FreeGems\n", Screen());
		Assert.True(Logged("AnalyticsEvent.AdSkip Free Gems Button"));
	}

	[Fact]
	public void AudioTogglesSwitchTheMixersAndComeBackAtTheNextStart() {
		// A second start on a fresh save still has sound.
		Relaunch();
		AudioManager audio = AudioManager.Instance;
		Assert.True(audio.musicIsOn && audio.sfxIsOn);
		Click("SettingsNav");
		Wait(1);
		Click("Music");
		Click("SFX");
		Click("SFX");
		// Music off sets -80 on its mixer; SFX switched twice ends on at -5.
		audio.musicMixer.GetFloat("musicVol", out float music);
		audio.sfxMixer.GetFloat("sfxVol", out float sfx);
		Assert.Equal((-80f, -5f), (music, sfx));
		Assert.Equal(("MusicOff", "SFXOn"), (Icon("Music"), Icon("SFX")));

		// Each start must keep what the one before it loaded.
		Relaunch();
		Relaunch();
		Assert.False(AudioManager.Instance.musicIsOn);
		Assert.True(AudioManager.Instance.sfxIsOn);
		AudioManager.Instance.musicMixer.GetFloat("musicVol", out music);
		Assert.Equal(-80f, music);
	}

	[Fact]
	public void LevelStartsAdsAndPurchasesAreReported() {
		StartLevel();
		Assert.True(Logged("Analytics.CustomEvent startLevel [level, 1]") && Logged("Davinci LogCustomEvent startLevel level=1"));
		// The Adjust level event appears for levels 1 and 5 but not for level 2.
		Assert.Equal(1, Count("Adjust trackEvent ADJUST_EVENT_TOKEN_LEVEL_1"));
		foreach (int level in new[] { 2, 5 }) {
			GoHome();
			StartLevel(level);
			Assert.True(Logged("Davinci LogCustomEvent startLevel level=" + level));
		}
		Assert.Equal(0, Count("ADJUST_EVENT_TOKEN_LEVEL_2"));
		Assert.Equal(1, Count("ADJUST_EVENT_TOKEN_LEVEL_5"));

		// Each callback is raised directly, and each logs one ShowAd event with its ad type and
		// class.
		IronSourceEvents.onBannerAdClickedEvent();
		IronSourceEvents.onInterstitialAdClickedEvent();
		IronSourceEvents.onInterstitialAdOpenedEvent();
		IronSourceEvents.onRewardedVideoAdClickedEvent(new IronSourcePlacement());
		foreach (string ad in new[] { "clicked, ad_class=banners", "clicked, ad_class=interstitials", "view, ad_class=interstitials", "clicked, ad_class=videos" }) {
			Assert.True(Logged("Davinci LogCustomEvent ShowAd ad_info=" + ad + ", generated_rev=True"), ad);
		}

		Core.AnalyticsManager.WatchedVideo();
		// The video is reported with level 5, the last level started.
		Assert.True(Logged("Analytics.CustomEvent watchedVideo [level, 5]") && Logged("Davinci LogCustomEvent continueUsed level=5") && Logged("ADJUST_EVENT_TOKEN_WATCHED_VIDEO"));
		Core.AnalyticsManager.PurchaseIAP("gems100", 0.99m, "USD");
		Assert.True(Logged("Analytics.Transaction gems100 0.99 USD") && Logged("Facebook LogPurchase 0.99 USD [purchase_id, gems100]"));
		Assert.True(Logged("Davinci LogCustomEvent purchaseIAP productId=gems100, price=0.99, currencyCode=USD"));
	}

	[Fact]
	public void TheFpsLabelAndTheLoadingSpinnerShowOnTheScreen() {
		Wait(1);
		// One second of frames at 60 fps shows a frame time of 16.x ms.
		Assert.Matches("label 16.[0-9] ms \\(60 fps\\)", Screen());
		LoadingScreenManager.Instance.ShowSpinner();
		Transform spinner = LoadingScreenManager.Instance.spinner;
		float angle = spinner.localEulerAngles.z;
		Wait(1);
		Assert.Contains("text LoadingScreen: Loading...", Screen());
		// One second of waiting turns the spinner by 5 degrees, checked to two decimals.
		Assert.Equal(angle + 5, spinner.localEulerAngles.z, 2);
		LoadingScreenManager.Instance.HideSpinner();
		Assert.DoesNotContain("LoadingScreen", Screen());
	}

	[Fact]
	public void PlayerStatsAndTheRatedFlagAreWrittenAndRead() {
		// A fresh save starts with zero games and zero banked balls.
		Assert.Equal((0, 0), (Game.playerStats.games, Game.playerStats.ballsBanked));
		Game.playerStats.games = 3;
		Game.playerStats.ballsBanked = 12;
		SaveLoad.Instance.SavePlayerData();
		SaveLoad.Instance.SaveHasRated();
		Assert.Contains("\"hasRatedGame\":true", File.ReadAllText(Path.Combine(SavePath, "HasRated.txt")));
		Relaunch();
		Assert.Equal((3, 12), (Game.playerStats.games, Game.playerStats.ballsBanked));
	}
}

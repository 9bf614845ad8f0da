/*
 * Checks the first start: the title screen's buttons and gem count, the ad and analytics services
 * started and logged, and a saved gem count shown again after a relaunch.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void TheStartReachesTheTitleScreenWithTheSavedGemCount() {
		string screen = Screen();
		Assert.Contains("text Gems: 0", screen);
		Assert.Contains("button Play", screen);
		Assert.Contains("button Endless", screen);
		Assert.Contains("button HomeNav (disabled)", screen);
		Assert.Contains("button ShopNav", screen);
		Assert.Contains("button SettingsNav", screen);
		Assert.DoesNotContain("button Pause", screen);
		foreach (string unit in new[] { "banner", "interstitial", "rewardedvideo" }) Assert.True(Logged("ironSource init IRONSOURCE_APP_KEY " + unit));
		Assert.True(Logged("Facebook Init") && Logged("Facebook ActivateApp") && Logged("Adjust Launch ANDROID_APP_TOKEN"));
		Assert.True(Logged("Davinci LogEvent AppStart") && Logged("Spitfire AutoRegister True"));

		// Gems set here are saved and shown as 7 after the relaunch.
		GemManager.SetGems(7);
		Relaunch();
		Assert.Contains("text Gems: 7", Screen());
	}
}

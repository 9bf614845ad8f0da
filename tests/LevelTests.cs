/*
 * Plays single levels like a user: shooting, perfect streaks and mini-portals, misses with the
 * continue offer and its ad, level completion and saving, boss levels, portals, reflector walls,
 * pausing and theme colours. LevelRuleTests then checks how levels are laid out and how long they
 * are. Every test begins with StartLevel and moves the ball with Land, AimAndTap and Wait from
 * GameTest. Planets are picked by their order in Engine.Objects, and the portal tests rely on that
 * order matching the route.
 */
using System.IO;
using System.Linq;
using TemplateUI;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	static PlanetController Planet(int index) { return Engine.Objects("Planet(Clone)").ElementAt(index).GetComponent<PlanetController>(); }

	[Fact]
	public void PlayLaysOutTheLevelAndATapShootsTheBallOntoTheNextPlanet() {
		StartLevel();
		Assert.Contains("text CurrentLevel: 1", Screen());
		Assert.Contains("text NextLevel: 2", Screen());
		Transform first = PlanetManager.Instance.startPlanet.GetComponent<PlanetController>().nextPlanet;
		// The first target planet is at least 1.5 wide and can already be hit.
		Assert.True(first.localScale.x >= 1.5f && first.GetComponent<Collider2D>().enabled);
		Tap();
		Assert.Null(Ball.parent);
		Wait(0.5f);
		Assert.Equal(first, Ball.parent);
		Assert.Equal(1, Game.numOfCircles);
		Assert.Contains("image ProgressBar size 34.1 x 20", Screen());
		Assert.True(Logged("AudioSource.Play Bell"));
		Wait(0.6f);
		// After another 0.6 s the planet beyond the first one has its collider turned on.
		Assert.True(first.GetComponent<PlanetController>().nextPlanet.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void TapInThePauseCornerDoesNotShoot() {
		StartLevel();
		// A tap in the top-right corner, where the pause button is, must not fire the ball, unlike
		// the default tap at 540, 960.
		Tap(1060, 50);
		Wait(0.5f);
		Assert.Equal(PlanetManager.Instance.startPlanet, Ball.parent);
		Assert.Equal(0, Game.numOfCircles);
	}

	[Fact]
	public void PerfectHitsGiveGemsAndThreeInARowRelaunchThroughAMiniPortal() {
		StartLevel();
		// On level 1, Land turns the first shot from the start planet to 0 degrees, so this
		// landing is perfect and earns the first gem.
		Land();
		Assert.Equal(1, GemManager.gems);
		Assert.NotNull(Active("FxPerfectHit(Clone)"));
		Assert.NotNull(Active("PerfectText(Clone)"));
		Assert.True(Logged("AudioSource.Play Perfect"));
		Land(0);
		Assert.Equal(2, GemManager.gems);
		// The third perfect shot uses AimAndTap instead of Land, because Land would wait for the
		// portal flight to end and the test checks the ball while it is still travelling.
		AimAndTap(0);
		for (int f = 0; f < 60 && !Find<PlayerController>().portaling; f++) Engine.Frame();
		Assert.True(Find<PlayerController>().portaling);
		Assert.NotNull(Active("MiniPortal(Clone)"));
		Assert.NotNull(Active("ComboText(Clone)"));
		Assert.Equal(3, GemManager.gems);
		Wait(1.5f);
		Assert.NotNull(Ball.parent);
		// The mini-portal carries the ball past planets, so after three shots more than three
		// circles are counted.
		Assert.True(Game.numOfCircles > 3);
	}

	[Fact]
	public void OffCentreHitCountsWithoutAGemAndEndsTheStreak() {
		StartLevel();
		Land();
		Land(0);
		// The first two shots are perfect and the third, 8 degrees off, is not: 3 circles but only
		// 2 gems.
		Land(8);
		Assert.Equal(3, Game.numOfCircles);
		Assert.Equal(2, GemManager.gems);
		Assert.NotNull(Active("FxHit(Clone)"));
		// Had the streak gone on, this would be the third perfect in a row.
		Land(0);
		Assert.Null(Active("MiniPortal(Clone)"));
	}

	[Fact]
	public void AMissAfterALandingExplodesAndOffersAContinue() {
		StartLevel();
		Land();
		// Shooting 90 degrees to the side passes every planet; 0.6 s later the ball has exploded
		// and the state is DeadWait, and 2.4 s in total brings the Continue offer.
		AimAndTap(90);
		Wait(0.6f);
		Assert.Equal(GameState.DeadWait, Game.currentState);
		Assert.NotNull(Active("Explosion(Clone)"));
		Wait(1.8f);
		Assert.Equal(GameState.Continue, Game.currentState);
		string screen = Screen();
		// The countdown starts at 10; 5 s later it shows 4 or 5 and the radial fill is 0.4 or 0.5,
		// and 5 s after that the offer is replaced by Restart.
		Assert.Matches("text Time: (9|10)\n", screen);
		Assert.Contains("button Continue", screen);
		Wait(5);
		Assert.Matches("text Time: (4|5)\n", Screen());
		Assert.Matches("image Radial filled 0.(4|5)", Screen());
		Wait(5);
		screen = Screen();
		Assert.DoesNotContain("button Continue", screen);
		Assert.Contains("button Restart", screen);
		Assert.DoesNotContain("NewRecord", screen);
		Click("Restart");
		Assert.Equal(GameState.Reset, Game.currentState);
	}

	[Fact]
	public void AMissWithoutALandingRestartsTheLevel() {
		StartLevel(2);
		// Shooting straight away from the next planet misses without any landing, and the same
		// level restarts on its start planet.
		AimAndTap(180);
		Wait(0.7f);
		Assert.Equal(GameState.DeadWait, Game.currentState);
		Wait(1.8f);
		Assert.Equal(GameState.Gameplay, Game.currentState);
		Assert.Equal(PlanetManager.Instance.startPlanet, Ball.parent);
	}

	[Fact]
	public void ARewardedContinueGoesOnFromTheLastPlanet() {
		StartLevel();
		Land();
		Land();
		Transform last = Ball.parent;
		Miss();
		Click("Continue");
		Assert.Contains("text LoadingScreen: Loading...", Screen());
		Wait(1.2f);
		Assert.DoesNotContain("LoadingScreen", Screen());
		Assert.Equal(GameState.Gameplay, Game.currentState);
		// One continue has been spent, so one is left.
		Assert.Equal(1, ContinueTimerController.continues);
		Assert.Equal(last, Ball.parent);
		Assert.True(Logged("Davinci LogCustomEvent ShowAd ad_info=view, ad_class=videos"));
		// A loss before the next landing resumes play at once.
		AimAndTap(90);
		Wait(2.5f);
		Assert.Equal(GameState.Gameplay, Game.currentState);
		Assert.Equal(last, Ball.parent);
	}

	[Fact]
	public void AFailedAdRestartsTheCountdownAndNoNetworkClosesTheOffer() {
		StartLevel();
		Land();
		Miss();
		Wait(3);
		// The next rewarded video fails, so the offer stays open and the countdown goes back to 10
		// after 3 s had run down.
		IronSource.FailNextVideo = true;
		Click("Continue");
		Wait(0.3f);
		Assert.Equal(GameState.Continue, Game.currentState);
		Assert.Contains("text Time: 10", Screen());
		Click("NoThanks");
		Click("Home");
		Assert.Equal(GameState.TitleScreen, Game.currentState);
		Assert.Contains("button Play", Screen());

		// With no network the offer is skipped, and the Restart screen comes straight away.
		Application.internetReachability = NetworkReachability.NotReachable;
		StartLevel();
		Land();
		Miss();
		Assert.Contains("button Restart", Screen());
		Assert.DoesNotContain("button Continue", Screen());
	}

	[Fact]
	public void LevelCompleteStartsTheNextLevelAndIsSaved() {
		StartLevel();
		Assert.Equal(11, Game.levelLength);
		// The last three hits are perfect, so the mini-portal from planet 10 of 11 may carry the ball only to the last one.
		while (Game.canShoot) Land(Game.numOfCircles < 7 ? 8 : 0);
		Assert.Equal(4, GemManager.gems);
		// LevelComplete comes within 1.1 s and the next level starts 2.1 s later; the new highest
		// level is saved and read again after a relaunch.
		Wait(1.1f);
		Assert.Equal(GameState.LevelComplete, Game.currentState);
		Assert.Contains("text LevelComplete: Level complete!", Screen());
		Wait(2.1f);
		Assert.Equal(GameState.Gameplay, Game.currentState);
		Assert.Contains("text CurrentLevel: 2", Screen());
		Assert.Contains("\"highestLevel\":2", File.ReadAllText(Path.Combine(SavePath, "SaveData.txt")));
		Relaunch();
		Assert.Equal(2, Game.GetHighestLevel());
	}

	[Fact]
	public void BossLevelClimbsByItselfAndTheSpikesExplodeABallLeftBehind() {
		// Level 5 is a boss level, with spikes, its own text and the boss theme's background.
		StartLevel(5);
		Assert.True(Game.spikes.activeInHierarchy);
		Assert.Contains("text BossLevel: Boss level!", Screen());
		Assert.Equal(Find<ThemeManager>().bossTheme.BackgroundColor, Camera.main.backgroundColor);
		Land();
		float y = Camera.main.transform.position.y;
		Wait(1);
		// After the first landing the camera climbs by itself, more than 1.5 units in one second,
		// and 3 s later the spikes have reached the ball left waiting and blown it up.
		Assert.True(Camera.main.transform.position.y > y + 1.5f);
		Wait(3);
		Assert.NotNull(Active("Explosion(Clone)"));
		Assert.NotEqual(GameState.Gameplay, Game.currentState);
	}

	// On level 2 the planet after the portal lies to its left, on level 3 to its right.
	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	public void APortalCarriesTheBallOverTheNextPlanets(int level) {
		StartLevel(level);
		// Eight landings put the ball on Planet(7), the planet that has the portal.
		for (int i = 0; i < 8; i++) Land();
		PortalController portal = Planet(7).assignedPortal.GetComponent<PortalController>();
		Assert.Equal(Planet(7).transform, Ball.parent);
		Assert.True(portal.gameObject.activeInHierarchy);
		int circles = Game.numOfCircles;
		// The ball is aimed at the portal instead of the next planet.
		AimAndTap(0, portal.transform);
		for (int f = 0; f < 30 && !Find<PlayerController>().portaling; f++) Engine.Frame();
		Assert.True(Find<PlayerController>().portaling);
		// The path only climbs, from the portal on.
		for (int i = 0; i < 100; i++) Assert.True(portal.GetPositionAlongPath(i / 100f).y <= portal.GetPositionAlongPath((i + 1) / 100f).y);
		Assert.Equal(7, Engine.Objects("CollectableGem(Clone)").Count(g => g.activeInHierarchy));
		Wait(2);
		Assert.False(Find<PlayerController>().portaling);
		Assert.NotNull(Ball.parent);
		// The portal skips at least three planets, and each of them counts as a circle.
		Assert.True(Game.numOfCircles >= circles + 3);
	}

	[Fact]
	public void LandingPastAnOpenPortalClosesItWithTheMissedEffect() {
		StartLevel(2);
		for (int i = 0; i < 8; i++) Land();
		GameObject portal = Planet(7).assignedPortal;
		// Landing on the next planet instead of taking the portal closes the portal and plays the
		// missed effect.
		Land();
		Assert.False(portal.activeInHierarchy);
		Assert.NotNull(Active("FxPortalMissed(Clone)"));
	}

	[Fact]
	public void AReflectorWallSendsTheBallOnToItsTargetPlanet() {
		StartLevel(6);
		while (Ball.parent.GetComponent<PlanetController>().assignedReflector1 == null) Land();
		GameObject wall = Ball.parent.GetComponent<PlanetController>().assignedReflector1;
		Assert.True(wall.activeInHierarchy);
		Assert.Contains("reflector Reflector", Screen());
		// It stands near the screen's side away from the planet it sends the ball to.
		float side = Ball.parent.GetComponent<PlanetController>().nextPlanet.position.x > 0 ? 0.09f : 0.91f;
		Assert.Equal(side, Camera.main.WorldToViewportPoint(wall.transform.position).x, 2);
		int circles = Game.numOfCircles;
		// Land aims at the active wall, and the bounce reaches the target for one circle.
		Land();
		Assert.Equal(circles + 1, Game.numOfCircles);
		Assert.Equal(GameState.Gameplay, Game.currentState);
	}

	[Fact]
	public void PauseStopsTheGameUntilResumeAndHomeGoesToTheTitle() {
		StartLevel();
		Click("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("button Resume", Screen());
		// While paused, a tap does not fire, even after a second of waiting.
		Tap();
		Wait(1);
		Assert.Equal(PlanetManager.Instance.startPlanet, Ball.parent);
		Click("Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("button Resume", Screen());
		GoHome();
		// Going home from the pause menu sets time back to normal speed.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(GameState.TitleScreen, Game.currentState);
		Assert.Contains("button Play", Screen());
	}

	[Fact]
	public void ClimbingRecyclesPlanetsAndCubesAndTheLevelTakesItsThemeColours() {
		StartLevel(2);
		// Level 2 uses entry 1 of the default themes.
		ColorTheme theme = Find<ThemeManager>().defaultThemes[1];
		Assert.Equal(theme.BackgroundColor, Camera.main.backgroundColor);
		float top = Engine.Objects("Planet(Clone)").Max(p => p.transform.position.y);
		for (int i = 0; i < 7; i++) Land();
		Assert.True(Engine.Objects("Planet(Clone)").Max(p => p.transform.position.y) > top);
		// No active cube lies below the bottom of the camera's view (viewport y < 0).
		Assert.All(Engine.Objects("Cube(Clone)").Where(c => c.activeInHierarchy), c => Assert.True(Camera.main.WorldToViewportPoint(c.transform.position).y >= 0));
		Color glow = Ball.parent.GetComponent<PlanetController>().innerGlow.color;
		Assert.Contains(glow, theme.LightColors);
	}
}

public class LevelRuleTests : GameTest {
	/// <summary>
	/// Returns the positions of all planet clones, in Engine.Objects order, so two layouts can be
	/// compared item by item.
	/// </summary>
	static Vector3[] Layout() { return Engine.Objects("Planet(Clone)").Select(p => p.transform.position).ToArray(); }

	[Fact]
	public void LevelLengthIsTwentyPlusTheLevelUpTo33() {
		StartLevel(4);
		// 20 + 4 = 24 for level 4, and 20 + 13 = 33 for level 13.
		Assert.Equal(24, Game.levelLength);
		GoHome();
		StartLevel(13);
		Assert.Equal(33, Game.levelLength);
	}

	[Fact]
	public void TheSameLevelIsLaidOutTheSameWayEachTime() {
		StartLevel(3);
		Vector3[] first = Layout();
		Land();
		GoHome();
		StartLevel(3);
		// Level 3 is laid out the same way on a second start, while level 4 is laid out
		// differently.
		Assert.Equal(first, Layout());
		GoHome();
		StartLevel(4);
		Assert.NotEqual(first, Layout());
	}

	[Fact]
	public void PositionsAbovePointAreTheNearestPlanetsAboveInHeightOrderAndTheLastIsActivated() {
		StartLevel(2);
		Vector3 point = new Vector3(0, 1, 0);
		// A count of 2 returns three transforms, the three planets directly above the point,
		// lowest first.
		Transform[] above = PlanetManager.Instance.GetPositionsAbovePoint(point, 2);
		float[] heights = Layout().Select(p => p.y).Where(y => y > point.y).OrderBy(y => y).Take(3).ToArray();
		Assert.Equal(heights, above.Select(t => t.position.y));
		Wait(0.6f);
		// After 0.6 s only the highest of the three has its collider on.
		Assert.True(above[2].GetComponent<Collider2D>().enabled);
		Assert.False(above[1].GetComponent<Collider2D>().enabled);
	}
}

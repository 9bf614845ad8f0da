/*
 * Plays endless mode from the title's Endless button and checks its rules through the shared
 * GameTest helpers: the score display, a difficulty level that rises every ten circles, a record
 * saved on death and shown again after a relaunch, and the continue offer running out after two
 * continues. Each test starts with StartEndless and then drives play only through Land, Miss and
 * Click.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameTest {
	/// <summary>
	/// Endless play needs 0.6 s after the click before the state is Gameplay and a tap can shoot.
	/// </summary>
	static void StartEndless() {
		Click("Endless");
		Wait(0.6f);
		Assert.Equal(GameState.Gameplay, Game.currentState);
	}

	[Fact]
	public void EndlessShowsTheScoreRaisesDifficultyEveryTenCirclesAndNeverCompletes() {
		StartEndless();
		string screen = Screen();
		Assert.Contains("text Score: 0", screen);
		Assert.DoesNotContain("CurrentLevel", screen);
		Assert.Equal(2, Game.currentLevel);
		bool wall = false;
		var portalPlanets = new System.Collections.Generic.HashSet<float>();
		// Thirty-six circles are enough to reach level 6 and to meet walls and several portals on
		// the way.
		while (Game.numOfCircles < 36) {
			Land();
			// Integer division sets the level: 0 circles gives 2 + 9/10 = 2, circles 1 to 10 give
			// 3, 11 to 20 give 4, and 36 gives 2 + 45/10 = 6.
			Assert.Equal(2 + (Game.numOfCircles + 9) / 10, Game.currentLevel);
			wall |= Engine.Objects("ReflectorWall(Clone)").Any(r => r.activeInHierarchy);
			GameObject portal = Active("Portal(Clone)");
			if (portal == null) continue;
			// Each portal opens ahead of the ball, also those placed as planets are recycled.
			Assert.True(portal.transform.position.y > Ball.position.y);
			portalPlanets.Add(portal.transform.position.y);
		}
		Assert.Contains("text Score: " + Game.numOfCircles, Screen());
		Assert.Equal(GameState.Gameplay, Game.currentState);
		Assert.True(Game.canShoot);
		Assert.True(wall);
		Assert.True(portalPlanets.Count >= 3);
		// Level 6 by now: spin speeds grow from level 5 on.
		Assert.True(PlanetManager.Instance.minRotationSpeed > 150);
	}

	[Fact]
	public void ABetterScoreIsANewRecordSavedOnDeathAndLoadedAtTheNextStart() {
		StartEndless();
		Land();
		Land();
		Assert.True(Game.NewHighscore);
		Miss();
		Click("NoThanks");
		Assert.Contains("text NewRecord: New record!", Screen());
		// Two landings make a score of 2, and it is written to the save as highestEnduranceLevel.
		Assert.Contains("\"highestEnduranceLevel\":2", File.ReadAllText(Path.Combine(SavePath, "SaveData.txt")));

		Relaunch();
		StartEndless();
		Assert.Contains("text Highscore: 2", Screen());
		Land();
		Land();
		Assert.False(Game.NewHighscore);
		Land();
		Assert.True(Game.NewHighscore);
		Assert.Contains("text Highscore: 3", Screen());
	}

	[Fact]
	public void WithNoContinuesLeftTheOfferSkipsToGameOver() {
		StartEndless();
		// Each round lands once, misses and spends a continue, and two rounds use up all of them.
		for (int i = 0; i < 2; i++) {
			Land();
			Miss();
			Click("Continue");
			Wait(1.2f);
		}
		Assert.Equal(0, ContinueTimerController.continues);
		Land();
		Miss();
		Assert.Contains("button Restart", Screen());
		Assert.DoesNotContain("button Continue", Screen());
	}
}

using System.Linq;
using TemplateUI;
using UnityEngine;
using Xunit;

/// The engine stand-in's rules, through the game's own pooler and popups.
public class EngineTests : GameTest {
	[Fact]
	public void ThePoolHandsOutActiveObjectsGrowsOnlyWhenExpandableAndClearsAllButNotCleared() {
		ObjectPooler pooler = ObjectPooler.Instance;
		// Nineteen requests use up the planet pool, so the next request gives null because the
		// pool does not grow; an unknown pool name also gives null.
		GameObject[] planets = Enumerable.Range(0, 19).Select(i => pooler.GetObject("planet")).ToArray();
		Assert.All(planets, p => Assert.True(p.activeInHierarchy));
		Assert.Equal(19, planets.Distinct().Count());
		Assert.Null(pooler.GetObject("planet"));
		Assert.Null(pooler.GetObject("no such pool"));

		GameObject[] explosions = Enumerable.Range(0, 3).Select(i => pooler.GetObject("explosion")).ToArray();
		Assert.All(explosions, e => Assert.True(e.activeInHierarchy));
		Assert.Equal(3, Engine.Objects("Explosion(Clone)").Count());

		pooler.DestroyAll();
		Assert.All(explosions.Concat(planets), o => Assert.False(o.activeSelf));
		// After DestroyAll all forty cubes are still active, so that pool is the one the clear
		// skips.
		Assert.Equal(40, Engine.Objects("Cube(Clone)").Count(c => c.activeSelf));
	}

	[Fact]
	public void AnEffectReturnsToItsPoolWhenItsParticlesEnd() {
		GameObject fx = ObjectPooler.Instance.GetObject("fx_hit");
		// The effect is still active at 0.9 s and inactive by 1.1 s, so its particles end between
		// the two.
		Wait(0.9f);
		Assert.True(fx.activeSelf);
		Wait(0.2f);
		Assert.False(fx.activeSelf);
		// The next request hands out the same object again instead of a new one.
		Assert.Same(fx, ObjectPooler.Instance.GetObject("fx_hit"));
	}

	[Fact]
	public void PopupsShowOneAtATimeWithTheButtonsTheirActionsAsk() {
		PopupManager popups = PopupManager.Instance;
		int ok = 0, cancel = 0, single = 0, overlay = 0;
		popups.QueuePopup("Rate us", "Five stars?", "Sure", () => single++);
		// With two actions the popup shows OK and Cancel buttons, and no single PopupButton.
		popups.QueuePopup("Quit", "Leave the game?", () => ok++, () => cancel++);
		popups.QueuePopup("Note", "Tap anywhere");
		popups.QueuePopup("Tip", "Overlay closes this", () => overlay++);
		string screen = Screen();
		Assert.Contains("text PopupTitle: Rate us", screen);
		Assert.Contains("text PopupButtonText: Sure", screen);
		Assert.DoesNotContain("button OK", screen);
		// With a button of its own, the overlay does not close it.
		Click("Overlay");
		Assert.Contains("text PopupTitle: Rate us", Screen());
		Click("PopupButton");
		Assert.Equal(1, single);
		screen = Screen();
		Assert.Contains("text PopupText: Leave the game?", screen);
		Assert.Contains("button OK", screen);
		Assert.Contains("button Cancel", screen);
		Assert.DoesNotContain("button PopupButton", screen);
		Click("Cancel");
		Assert.Equal((0, 1), (ok, cancel));
		screen = Screen();
		Assert.Contains("text PopupTitle: Note", screen);
		Assert.DoesNotContain("button OK", screen);
		Assert.DoesNotContain("button PopupButton", screen);
		// The first overlay click closes "Note", which has no actions; the second closes "Tip" and
		// runs its one action once.
		Click("Overlay");
		Click("Overlay");
		Assert.Equal(1, overlay);
		Assert.DoesNotContain("PopupTitle", Screen());
	}
}

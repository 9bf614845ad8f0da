using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Each test starts from a clean world with a fresh save folder, loads the example's scenes and plays like a user.
public abstract class GameTest : IDisposable {
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
	protected string SavePath { get { return Path.Combine(folder, "save"); } }

	protected GameTest() {
		Directory.CreateDirectory(SavePath);
		Scenes.Start(SavePath);
	}

	/// Starts again on the same save, as a second launch of the game.
	protected void Relaunch() { Scenes.Start(SavePath); }

	public virtual void Dispose() {
		string[] errors = Engine.Errors.ToArray();
		Directory.Delete(folder, true);
		Assert.Empty(errors);
	}

	protected static void Click(string name, int n = 1) { Assert.Equal("clicked " + name, Engine.Click(name, n)); }
	protected static void Wait(float seconds) { Engine.RunSeconds(seconds); }
	protected static string Screen() { return Engine.Describe(); }
	protected static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	protected static GameManager Game { get { return GameManager.Instance; } }
	protected static Transform Ball { get { return PlanetManager.Instance.player; } }
	protected static bool Logged(string line) { return Engine.Log.Any(l => l.Contains(line)); }

	protected static void Tap(float x = 540, float y = 960) {
		Engine.Tap(x, y);
		Engine.Frame();
	}

	static double Wrap(double degrees) { return (degrees + 540) % 360 - 180; }

	/// Waits until the ball, orbiting its planet, points the given degrees to one side of the target (the next planet
	/// unless given), then taps: on the frame nearest to that direction, since the next one would be further off, once
	/// it is within 1.6 degrees or it has just passed it or is about to.
	protected static void AimAndTap(float degrees = 0, Transform target = null) {
		double last = double.NaN;
		for (int frame = 0; frame < 600; frame++) {
			Transform planet = Ball.parent;
			Transform aim = target ?? planet.GetComponent<PlanetController>().nextPlanet;
			Vector3 flight = (Ball.position - planet.position).normalized, wanted = (aim.position - Ball.position).normalized;
			double angle = Math.Atan2(flight.x * wanted.y - flight.y * wanted.x, Vector3.Dot(flight, wanted)) * 180 / Math.PI;
			double error = Wrap(angle - degrees), next = Wrap(error + Wrap(angle - last));
			if (!double.IsNaN(next) && Math.Abs(error) <= Math.Abs(next) && (Math.Abs(error) < 1.6 || Math.Abs(error) < 5 && (Math.Sign(error) != Math.Sign(next) || Math.Sign(error) != Math.Sign(Wrap(last - degrees))))) {
				Tap();
				return;
			}
			last = angle;
			Engine.Frame();
		}
		throw new Exception("the ball never pointed at its target");
	}

	/// Shoots at what comes next (the reflector where a wall stands, else the next planet), off-centre unless told,
	/// and waits until the ball sits on a planet again.
	protected static void Land(float degrees = 8) {
		PlanetController planet = Ball.parent.GetComponent<PlanetController>();
		GameObject wall = planet.assignedReflector1;
		// On level 1 the start planet keeps the ball aimed at the next planet.
		if (planet.startPlanet && Game.GetHighestLevel() == 1) degrees = 0;
		bool reflect = wall != null && wall.activeInHierarchy;
		AimAndTap(reflect ? 0 : degrees, reflect ? wall.transform : null);
		for (int f = 0; f < 300 && (Ball.parent == null || Find<PlayerController>().portaling); f++) Engine.Frame();
		Assert.NotNull(Ball.parent);
	}

	/// Shoots sideways past every planet and waits until the Continue offer is due.
	protected static void Miss() {
		AimAndTap(90);
		Wait(2.5f);
		Assert.Equal(GameState.Continue, Game.currentState);
	}

	protected static void GoHome() {
		Click("Pause");
		Click("Home");
	}

	protected static GameObject Active(string name) { return Engine.Objects(name).FirstOrDefault(o => o.activeInHierarchy); }

	protected static void StartLevel(int level = 1) {
		if (level > 1) Game.SetHighestLevel(level, 0);
		Click("Play");
		Wait(0.6f);
		Assert.Equal(GameState.Gameplay, Game.currentState);
	}
}

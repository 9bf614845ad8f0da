// The start: does the host's part of Unity. It builds the game's two scenes in code, then runs frames and typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Cinemachine;
using com.adjust.sdk;
using SpitfireApi.Runtime;
using TemplateUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of both scenes in code and wires their fields directly. Start registers the
/// two builders and loads the first one, and the helpers below keep each object to about one
/// builder line.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Parent of the template objects that the pools and menus copy from. BuildGame creates it
	/// inactive, so every template under it is inactive in the hierarchy. BuildUI also puts its
	/// menu templates here, so the Game builder has to run before the UI one.
	/// </summary>
	static Transform prefabs;

	/// Unloads everything, then loads "Game" (which loads "UI_Scene") and runs its first frame.
	public static void Start(string dataPath) {
		// Reset has to come first because it replaces the engine's state and restores the game
		// assembly's static fields, so a second Start begins from the same values. The scene
		// builders are stored outside that state and survive the reset, and the two calls below
		// overwrite them by name.
		Engine.Reset(typeof(GameManager).Assembly);
		// This is set before any scene is built, so a component that reads it while waking already
		// sees the given folder.
		Application.persistentDataPath = dataPath;
		Engine.RegisterScene("Game", BuildGame);
		Engine.RegisterScene("UI_Scene", BuildUI);
		// Builds Game and wakes its root objects. If Game asks for UI_Scene while it builds or
		// wakes, that request is queued and UI_Scene is built inside this same call, after Game.
		Engine.LoadScene("Game");
		// Loading only builds and wakes objects. Start and the first Update reach them in this
		// frame.
		Engine.Frame();
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values, so it starts at its parent's
	/// origin and takes on the parent's scale. With a null parent it stays a root, and LoadScene
	/// wakes roots together with their children.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] types) {
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// RectTransform goes first in the type list so that the object's transform is a RectTransform,
	/// which the cast below and Engine's Visible test rely on. Every UI object starts screen-sized,
	/// and Describe reports an image's size only when it is smaller than that.
	/// </summary>
	static GameObject UI(string name, Transform parent, params Type[] types) {
		GameObject go = Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
		((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return go;
	}

	static Text Label(string name, Transform parent, string text) {
		Text t = UI(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// The object gets RectTransform, Image, Button and then any extra types, in that order. A null
	/// onClick adds no listener; callers use this when the listener belongs to a component that
	/// exists only after this returns, as with the shop item and the audio toggles.
	/// </summary>
	static Button ButtonObj(string name, Transform parent, UnityAction onClick, params Type[] more) {
		Button b = UI(name, parent, more.Prepend(typeof(Button)).Prepend(typeof(Image)).ToArray()).GetComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static GameObject Inactive(GameObject go) {
		go.SetActive(false);
		return go;
	}

	/// Sets a private [SerializeField] field, as the scene file would.
	static void Set(object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Alpha is fixed at 1, so every colour made here is opaque.
	/// </summary>
	static Color C(float r, float g, float b) { return new Color(r, g, b, 1); }

	/// <summary>
	/// The light colours are variadic, so a theme can have any number of them; the boss theme below
	/// has just one.
	/// </summary>
	static ColorTheme Theme(string name, Color background, params Color[] lights) {
		return new ColorTheme { name = name, BackgroundColor = background, LightColors = lights };
	}

	/// <summary>
	/// Makes one planet with its glow, inner-glow, perfect-circle and final-effect children. It is
	/// used both for the start planet in the scene and for the pooled planet template.
	/// </summary>
	static GameObject Planet(string name, Transform parent, bool start) {
		GameObject go = Obj(name, parent, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PlanetController));
		go.tag = "Planet";
		PlanetController pc = go.GetComponent<PlanetController>();
		pc.startPlanet = start;
		pc.glow = Obj("Glow", go.transform, typeof(SpriteRenderer)).transform;
		pc.innerGlow = Obj("InnerGlow", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		pc.perfectCircle = Obj("PerfectCircle", go.transform, typeof(SpriteRenderer));
		// FinalFX starts inactive and shows only once something activates it.
		pc.FinalFX = Inactive(Obj("FinalFX", go.transform, typeof(SpriteRenderer)));
		// The grow curve overshoots: 0 at time 0, 1.1 at 0.7, then back to 1 at 1. The glow curve
		// below peaks at 1.2 halfway before settling at 1.
		pc.growCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.1f), new Keyframe(1, 1));
		pc.glowCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
		pc.growSpeed = 2;
		pc.glowSpeed = 2;
		pc.disabledColor = C(0.4f, 0.4f, 0.4f);
		return go;
	}

	/// A pooled effect that returns to its pool when its particles end; made on a new object unless a root is given.
	static GameObject Effect(string name, GameObject root = null) {
		// A given root keeps its own name and parent; this is how the two text effects turn their
		// Label objects into pooled effects. Otherwise a new object is made under prefabs.
		root = root ?? Obj(name, prefabs);
		root.AddComponent<DisableGameObjectAfterParticles>();
		// The ParticleSystem sits on a child named after the effect, not on the root itself.
		Obj(name + "Particles", root.transform, typeof(ParticleSystem));
		return root;
	}

	static GameObject Portal(string name, bool mini) {
		GameObject go = Obj(name, prefabs, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PortalController));
		// The lowercase tag is one of the world tags that Describe lists. Tag comparisons in
		// Engine are exact, so any other spelling would not match.
		go.tag = "portal";
		go.GetComponent<PortalController>().isMini = mini;
		Obj("Ring", go.transform, typeof(SpriteRenderer));
		Obj("Swirl", go.transform, typeof(SpriteRenderer));
		return go;
	}

	static ObjectPooler.PooledObject Pool(string tag, GameObject prefab, int count, bool expandable = true, bool notCleared = false) {
		// Expandable defaults to true and notCleared to false, so most calls give only the tag,
		// template and numToPool.
		return new ObjectPooler.PooledObject { tag = tag, prefab = prefab, numToPool = count, isExpandable = expandable, notCleared = notCleared };
	}

	static void BuildGame() {
		// Created first, and inactive, because the planet, portal, effect and other templates
		// below are parented to it.
		prefabs = Inactive(Obj("Prefabs", null)).transform;

		GameObject cameraTarget = Obj("CameraTarget", null, typeof(CameraTargetController));
		GameObject mainCamera = Obj("Main Camera", cameraTarget.transform, typeof(Camera));
		mainCamera.tag = "MainCamera";
		// The camera sits ten units behind its target along z, the distance that the size two
		// lines down assumes. 10 × tan(30°) gives about 5.77 units of half-height.
		mainCamera.transform.localPosition = new Vector3(0, 0, -10);
		// The view of the play plane 10 units ahead that a 60 degree field of view gives.
		mainCamera.GetComponent<Camera>().orthographicSize = 10 * (float)Math.Tan(Math.PI / 6);
		// The spikes start inactive and move with the camera target, 5.5 units below it. Engine
		// gathers colliders only from objects that are active in the hierarchy, so this 20 by 0.6
		// box joins contacts only once something activates it.
		GameObject spikes = Inactive(Obj("Spikes", cameraTarget.transform, typeof(BoxCollider2D)));
		spikes.tag = "laser";
		spikes.transform.localPosition = new Vector3(0, -5.5f, 0);
		spikes.GetComponent<BoxCollider2D>().size = new Vector2(20, 0.6f);

		Obj("Core", null, typeof(Core));
		Obj("AnalyticsManager", null, typeof(AnalyticsManager));
		Obj("Spitfire", null, typeof(SpitfireRuntime), typeof(SpitfireAutoRegister));
		Obj("FacebookManager", null, typeof(FacebookManager));
		GameObject adjust = Obj("AdjustManager", null, typeof(Adjust), typeof(AdjustManager));
		// Both components share this object, so the private field gets its sibling component. The
		// two token strings below go into private fields the same way.
		Set(adjust.GetComponent<AdjustManager>(), "adjust", adjust.GetComponent<Adjust>());
		Set(adjust.GetComponent<AdjustManager>(), "androidAppToken", "ANDROID_APP_TOKEN");
		Set(adjust.GetComponent<AdjustManager>(), "iOSAppToken", "IOS_APP_TOKEN");

		GameManager gameManager = Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
		gameManager.spikes = spikes;

		GameObject startPlanet = Planet("StartPlanet", null, true);
		// The 1.5 scale also applies to the ball, its child. Its local offset of 0.65 lands 0.975
		// above the planet's centre, and its world size becomes about 0.523.
		startPlanet.transform.localScale = Vector3.one * 1.5f;
		// The trail is a root object, not a child of the ball; the player controller receives only
		// its transform.
		GameObject trail = Obj("Trail", null, typeof(TrailRenderer));
		// The ball carries a Rigidbody2D. Engine skips any pair of colliders where neither has a
		// body, so only pairs with a body, such as the ball, produce contacts.
		GameObject ball = Obj("Ball", startPlanet.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(PlayerController));
		ball.tag = "Player";
		ball.transform.localPosition = new Vector3(0, 0.65f, 0);
		ball.transform.localScale = Vector3.one * 0.3487454f;
		ball.GetComponent<PlayerController>().TrailObj = trail.transform;
		cameraTarget.GetComponent<CameraTargetController>().target = ball.transform;

		PlanetManager planetManager = Obj("PlanetManager", null, typeof(PlanetManager)).GetComponent<PlanetManager>();
		planetManager.startPlanet = startPlanet.transform;
		planetManager.player = ball.transform;
		planetManager.vCam = Obj("CM vcam", null, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
		planetManager.shakeyCam = Obj("CM shakeyCam", null, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
		planetManager.shakeyCam.Priority = 9;

		// The wall root has no components. The collider, tag and controller sit on its child,
		// whose box is 0.6 by 0.6.
		GameObject reflector = Obj("ReflectorWall", prefabs);
		GameObject reflectorChild = Obj("Reflector", reflector.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ReflectorController));
		reflectorChild.tag = "reflector";
		reflectorChild.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
		GameObject uiGem = Obj("UIGem", prefabs, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(UIGemController));
		uiGem.GetComponent<CircleCollider2D>().radius = 0.2f;
		// Each tag is the key the game asks the pooler for, so it must match those calls exactly.
		// Planets and cubes pass false for expandable, and only cubes are marked notCleared.
		Obj("ObjectPooler", null, typeof(ObjectPooler)).GetComponent<ObjectPooler>().pooledObjects = new[] {
			Pool("planet", Planet("Planet", prefabs, false), 19, false),
			Pool("portal", Portal("Portal", false), 2),
			Pool("miniPortal", Portal("MiniPortal", true), 2),
			Pool("reflector", reflector, 3),
			Pool("Cube", Obj("Cube", prefabs, typeof(SpriteRenderer)), 40, false, true),
			Pool("explosion", Effect("Explosion"), 2),
			Pool("fx_hit", Effect("FxHit"), 3),
			Pool("fx_perfecthit", Effect("FxPerfectHit"), 3),
			Pool("fx_perfecthit02", Effect("FxPerfectHit02"), 2),
			Pool("fx_perfecthit03", Effect("FxPerfectHit03"), 2),
			Pool("fx_levelend", Effect("FxLevelEnd"), 2),
			Pool("fx_portal", Effect("FxPortal"), 3),
			Pool("fx_portalMissed", Effect("FxPortalMissed"), 2),
			Pool("gemPop", Effect("GemPop"), 10),
			Pool("collectableGem", Obj("CollectableGem", prefabs, typeof(SpriteRenderer)), 8),
			Pool("fx_perfecthit_text", Effect("PerfectText", Label("PerfectText", prefabs, "Perfect!").gameObject), 2),
			Pool("fx_perfecthit_text_combo", Effect("ComboText", Label("ComboText", prefabs, "Combo!").gameObject), 2),
			Pool("uiGem", uiGem, 10),
		};

		ThemeManager themes = Obj("ThemeManager", null, typeof(ThemeManager)).GetComponent<ThemeManager>();
		themes.defaultThemes = new[] {
			Theme("Night", C(0.1f, 0.1f, 0.3f), C(1, 0.8f, 0.2f), C(0.2f, 1, 0.8f)),
			Theme("Dawn", C(0.9f, 0.6f, 0.4f), C(1, 1, 1), C(0.6f, 0.2f, 0.6f)),
		};
		themes.shopThemes = new[] {
			Theme("Lava", C(0.3f, 0.05f, 0), C(1, 0.3f, 0), C(1, 0.7f, 0)),
			Theme("Neon", C(0.05f, 0, 0.1f), C(1, 0, 1), C(0, 1, 1)),
			Theme("Ocean", C(0, 0.2f, 0.4f), C(0, 0.6f, 1), C(0.6f, 1, 1)),
		};
		themes.bossTheme = Theme("Boss", C(0.5f, 0, 0), C(1, 0, 0));
		// Starts on the first default theme, Night.
		themes.currentTheme = themes.defaultThemes[0];
		themes.cam = mainCamera.GetComponent<Camera>();
		themes.cubeMat = new Material();

		AudioManager audio = Obj("AudioManager", null, typeof(AudioManager)).GetComponent<AudioManager>();
		audio.sfxMixer = new AudioMixer { name = "SFX" };
		audio.musicMixer = new AudioMixer { name = "Music" };
		Audio_SFX sfx = Obj("Audio_SFX", null, typeof(Audio_SFX)).GetComponent<Audio_SFX>();
		// Each call makes a new AudioSource object with the given name under Audio_SFX.
		Func<string, AudioSource> source = n => Obj(n, sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		// ToList runs the lambda now, once per name, so exactly three bell objects exist. A bare
		// Select would be lazy and create new objects each time it was enumerated. The field must
		// accept a List of AudioSource, or SetValue throws an ArgumentException.
		Set(sfx, "bells", new[] { "Bell1", "Bell2", "Bell3" }.Select(source).ToList());
		Set(sfx, "explode", source("Explode"));
		Set(sfx, "perfect", source("Perfect"));
		Set(sfx, "portal", source("Portal"));
		Obj("Audio_Music", null, typeof(Audio_Music), typeof(AudioSource));

		Obj("SaveLoad", null, typeof(SaveLoad));
		// All three ad-unit components sit on the Ads_Manager's own object, which is where its
		// Initialise looks them up with GetComponent.
		Obj("Ads_Manager", null, typeof(Ads_Manager), typeof(IronSource_Banners), typeof(IronSource_Interstitials), typeof(IronSource_Rewarded)).GetComponent<Ads_Manager>().appKey = "IRONSOURCE_APP_KEY";
		Obj("EnduranceManager", null, typeof(EnduranceManager));
		Obj("BackgroundCubeManager", null, typeof(BackgroundCubeManager)).GetComponent<BackgroundCubeManager>().cam = mainCamera.GetComponent<Camera>();
		Obj("FPSDisplay", null, typeof(FPSDisplay));
	}

	static void BuildUI() {
		GameObject canvas = UI("Canvas", null, typeof(ScreenManager));
		// The canvas is centred on the screen, so a child at local x 0 lies at screen x width/2,
		// inside Engine's visible range of -1 to width+1. A menu screen slid one full width to
		// either side lands at -width/2 or 1.5 × width and counts as hidden.
		canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		ScreenManager screens = canvas.GetComponent<ScreenManager>();

		// Menu screens and the nav bar, made from prefabs by MenuManager.
		GameObject home = UI("Home", prefabs, typeof(ScreenController));
		// Both buttons go to gameplay: Play passes null as the second argument and Endless passes
		// "endurance".
		ButtonObj("Play", home.transform, () => ScreenManager.Instance.ChangeScreen(UIScreen.gamePlay, null));
		ButtonObj("Endless", home.transform, () => ScreenManager.Instance.ChangeScreen(UIScreen.gamePlay, "endurance"));

		GameObject shopScreen = UI("Shop", prefabs, typeof(ScreenController), typeof(ShopManager));
		ShopManager shop = shopScreen.GetComponent<ShopManager>();
		shop.ContentScroller = UI("Content", shopScreen.transform).transform;
		shop.freeGemButton = ButtonObj("FreeGems", shopScreen.transform, shop.FreeGemsPressed);
		// These item names match the shop themes built in BuildGame; the costs are 100, 250 and
		// 50.
		shop.items = new[] {
			new ShopItem { itemName = "Neon", itemCost = 100, itemImage = new Sprite("Neon") },
			new ShopItem { itemName = "Ocean", itemCost = 250, itemImage = new Sprite("Ocean") },
			new ShopItem { itemName = "Lava", itemCost = 50, itemImage = new Sprite("Lava") },
		};
		// No listener is passed because OnClick belongs to the ShopItemController, which exists
		// only once the object is made; the next line adds it.
		ShopItemController item = ButtonObj("ShopItem", prefabs, null, typeof(ShopItemController)).GetComponent<ShopItemController>();
		item.GetComponent<Button>().onClick.AddListener(item.OnClick);
		item.highLight = Label("Selected", item.transform, "Selected").gameObject;
		item.priceParent = UI("Price", item.transform);
		item.costText = Label("Cost", item.priceParent.transform, "");
		item.purchasedBackground = Label("Bought", item.transform, "Bought").gameObject;
		item.magnetImage = UI("Theme", item.transform, typeof(Image)).GetComponent<Image>();
		shop.shopItemPrefab = item.gameObject;

		GameObject settings = UI("Settings", prefabs, typeof(ScreenController));
		foreach (string name in new[] { "Music", "SFX" }) {
			// This follows the shop item's pattern: the listener is added once the toggle exists,
			// and image is the Image the button object already carries.
			AudioButtonToggle toggle = ButtonObj(name, settings.transform, null, typeof(AudioButtonToggle)).GetComponent<AudioButtonToggle>();
			toggle.GetComponent<Button>().onClick.AddListener(toggle.OnClick);
			toggle.image = toggle.GetComponent<Image>();
			toggle.Enabled = new Sprite(name + "On");
			toggle.Disabled = new Sprite(name + "Off");
			// True only for the Music toggle; the SFX toggle gets false.
			toggle.isMusic = name == "Music";
		}

		// Unlike the screen templates above, MainMenu is placed on the canvas itself.
		GameObject mainMenu = UI("MainMenu", canvas.transform, typeof(MenuManager));
		MenuManager menu = mainMenu.GetComponent<MenuManager>();
		menu.navBarTransform = UI("NavBar", mainMenu.transform).transform;
		NavbarButtonController nav = ButtonObj("NavButton", prefabs, null, typeof(NavbarButtonController)).GetComponent<NavbarButtonController>();
		nav.button = nav.GetComponent<Button>();
		nav.icon = nav.GetComponent<Image>();
		menu.navBarButton = nav.gameObject;
		menu.StartScreenName = "Home";
		// Screen names come from the object names, so "Home" matches StartScreenName. The order is
		// settings, home, shop, and each icon sprite is named after its screen plus "Icon".
		menu.screens = new[] { settings, home, shopScreen }.Select(s => new MenuScreen {
			ScreenName = s.name, screenPrefab = s, screenIcon = new Sprite(s.name + "Icon"), shownInNavBar = true }).ToList();
		screens.mainMenu = mainMenu;
		screens.mainMenuManager = menu;

		screens.GemContainer = UI("GemContainer", canvas.transform);
		screens.gemText = Label("Gems", screens.GemContainer.transform, "0");
		// The gems of the free-gem reward pop where they hit this; the stand-in has no force to pull them, so it covers the view.
		GameObject attractor = Obj("GemAttractor", screens.GemContainer.transform, typeof(BoxCollider2D));
		attractor.tag = "gemAttractor";
		attractor.GetComponent<BoxCollider2D>().size = new Vector2(100000, 100000);

		GameObject gamePlay = UI("GamePlay", canvas.transform, typeof(GameUIController));
		GameUIController hud = gamePlay.GetComponent<GameUIController>();
		hud.progressBar = (RectTransform)UI("ProgressBar", gamePlay.transform, typeof(Image)).transform;
		// Starts zero wide and 20 high, so Describe lists it with its size while it is smaller
		// than the screen.
		hud.progressBar.sizeDelta = new Vector2(0, 20);
		hud.levelCompleteObj = Label("LevelComplete", gamePlay.transform, "Level complete!").gameObject;
		hud.levelCompleteNextLevelText = Label("LevelCompleteNextLevel", hud.levelCompleteObj.transform, "");
		hud.levelCompleteCircle = UI("LevelCompleteCircle", gamePlay.transform, typeof(Image));
		// Starts inactive, like PauseMenu below; the other HUD parts made here start active.
		hud.bossLevelObj = Inactive(Label("BossLevel", gamePlay.transform, "Boss level!").gameObject);
		hud.TapTutorial = Label("TapTutorial", gamePlay.transform, "Tap to shoot").gameObject;
		hud.levelUI = UI("LevelUI", gamePlay.transform);
		hud.currentLevelText = Label("CurrentLevel", hud.levelUI.transform, "");
		hud.nextLevelText = Label("NextLevel", hud.levelUI.transform, "");
		hud.enduranceUI = UI("EnduranceUI", gamePlay.transform);
		hud.enduranceScore = Label("Score", hud.enduranceUI.transform, "");
		hud.enduranceHighscore = Label("Highscore", hud.enduranceUI.transform, "");
		// Pause sits outside PauseMenu, so it stays visible while the menu is inactive; Resume and
		// Home live inside the menu.
		ButtonObj("Pause", gamePlay.transform, hud.PauseTheGame);
		hud.PauseMenu = Inactive(UI("PauseMenu", gamePlay.transform));
		ButtonObj("Resume", hud.PauseMenu.transform, hud.ResumeTheGame);
		ButtonObj("Home", hud.PauseMenu.transform, hud.GoHome);
		screens.gamePlay = gamePlay;

		GameObject continueScreen = UI("ContinueScreen", canvas.transform, typeof(ContinueTimerController));
		ContinueTimerController timer = continueScreen.GetComponent<ContinueTimerController>();
		timer.continueObj = UI("ContinuePart", continueScreen.transform);
		timer.timeText = Label("Time", timer.continueObj.transform, "");
		timer.continuesText = Label("Continues", timer.continueObj.transform, "Continue?");
		timer.radial = UI("Radial", timer.continueObj.transform, typeof(Image)).GetComponent<Image>();
		ButtonObj("Continue", timer.continueObj.transform, timer.ContinueClicked);
		ButtonObj("NoThanks", timer.continueObj.transform, timer.CloseButtonClicked);
		timer.gameOverObj = UI("GameOverPart", continueScreen.transform);
		timer.NewRecordObj = Label("NewRecord", timer.gameOverObj.transform, "New record!").gameObject;
		ButtonObj("Restart", timer.gameOverObj.transform, timer.RestartClicked);
		ButtonObj("Home", timer.gameOverObj.transform, timer.HomeClicked);
		screens.continueScreen = continueScreen;

		screens.gameOver = UI("GameOver", canvas.transform);
		Label("GameOverTitle", screens.gameOver.transform, "Game over");

		LoadingScreenManager loading = UI("LoadingScreenManager", canvas.transform, typeof(LoadingScreenManager)).GetComponent<LoadingScreenManager>();
		// The loading screen starts inactive, and the spinner under it is hidden along with it.
		loading.loadingScreen = Inactive(Label("LoadingScreen", loading.transform, "Loading...").gameObject);
		loading.spinner = UI("Spinner", loading.loadingScreen.transform, typeof(Image)).transform;

		PopupManager popups = UI("PopupManager", canvas.transform, typeof(PopupManager)).GetComponent<PopupManager>();
		// The whole popup starts inactive, and none of its buttons gets a listener here.
		popups.popupParent = Inactive(UI("Popup", popups.transform));
		popups.overlayButton = ButtonObj("Overlay", popups.popupParent.transform, null);
		popups.popupTitle = Label("PopupTitle", popups.popupParent.transform, "");
		popups.popupText = Label("PopupText", popups.popupParent.transform, "");
		popups.singleButtonParent = UI("SingleButton", popups.popupParent.transform);
		popups.singleButton = ButtonObj("PopupButton", popups.singleButtonParent.transform, null);
		popups.singleButtonText = Label("PopupButtonText", popups.singleButton.transform, "");
		popups.doubleButtonParent = UI("DoubleButtons", popups.popupParent.transform);
		popups.doubleButtonOK = ButtonObj("OK", popups.doubleButtonParent.transform, null);
		popups.doubleButtonCancel = ButtonObj("Cancel", popups.doubleButtonParent.transform, null);
	}
}

/// <summary>
/// Reads commands from standard input, one per line, and drives the engine with them after
/// Scenes.Start has built the game.
/// </summary>
public static class Program {
	public static int Main(string[] args) {
		// The first argument, if given, is the save folder; otherwise a "save" folder beside the
		// program's files is used.
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save");
		Directory.CreateDirectory(dataPath);
		Engine.Output = Console.WriteLine;
		Scenes.Start(dataPath);
		string line;
		// ReadLine returns null at the end of input, which ends the loop just as "quit" does.
		while ((line = Console.ReadLine()) != null) {
			// RemoveEmptyEntries lets repeated spaces through, and a blank line gives no words and
			// is skipped.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			// Only FormatException, which comes from Number, is caught and reported before the
			// next line is read; any other exception leaves Main.
			try {
				Console.WriteLine(Run(words));
			} catch (FormatException) {
				Console.WriteLine("bad number in: " + line);
			}
		}
		return 0;
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same under any machine locale. Text that is not
	/// a number throws FormatException.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	static string Run(string[] words) {
		switch (words[0]) {
			case "tap":
				// Both coordinates are needed; with only one, as in "tap 100", the tap goes to the
				// screen centre.
				float x = words.Length > 2 ? Number(words[1]) : Screen.width / 2, y = words.Length > 2 ? Number(words[2]) : Screen.height / 2;
				// The tap is queued and this Frame consumes it, so GetMouseButtonDown(0) is true
				// during exactly that frame.
				Engine.Tap(x, y);
				Engine.Frame();
				return "tapped at " + x + ", " + y;
			case "click":
				if (words.Length < 2) return "usage: click NAME [N]";
				// N defaults to 1 and is parsed as a float and then truncated, so "click Home 2.9"
				// presses the second visible Home button. Click runs its own frame.
				return Engine.Click(words[1], words.Length > 2 ? (int)Number(words[2]) : 1);
			case "wait":
				if (words.Length < 2) return "usage: wait SECONDS";
				// Runs seconds × 60 frames, rounded, so "wait 0.5" gives 30 frames. The reply
				// repeats the number as it was typed.
				Engine.RunSeconds(Number(words[1]));
				return "waited " + words[1] + " s";
			case "screen":
				// TrimEnd drops the line break after the last line, since WriteLine adds its own.
				return Engine.Describe().TrimEnd();
			default:
				return "unknown command " + words[0] + " (tap [x y], click NAME [N], wait SECONDS, screen, quit)";
		}
	}
}

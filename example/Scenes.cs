// The host's two scenes (not part of the game): what the game's scene files held, built in code. "init" shows the
// curtain and loads "main"; "main" holds the camera, the canvases, GameControl and every panel, popup and
// controller the scripts reach, the round of play (Cooking) and, under an inactive root, the prefabs.
// Each scene is built under an inactive root object named after it, then activated, as a scene load does.
using Belnoren;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static class Scenes
{
	// Canvas units (the 1080x1920 reference) to world units (a camera of size 5 shows 10 units of height).
	const float canvasScale = 10f / 1920f;

	public static void Register()
	{
		Host.RegisterScene("init", BuildInit);
		Host.RegisterScene("main", BuildMain);
	}

	// ---------------------------------------------------------------- init
	static void BuildInit()
	{
		// Make with a null parent leaves the root inactive, so no component built under it runs
		// Awake until the root is activated at the end of this method; every field below is
		// therefore set before any of the scene's scripts first runs.
		GameObject root = Make("init", null);
		Transform r = root.transform;

		Camera cam = MakeCamera(r);

		Canvas canvas = MakeCanvas("loadingCanvas", r, cam);
		Text tex = Label("tex", canvas.transform);

		Curtain curtain = Add<Curtain>("Curtain", r);
		curtain.tex = tex;
		curtain.loadingCanvas = canvas;
		// Two curtain parts as children of the curtain, with linear curves, so start and end
		// animations each run in one second.
		curtain.spriteRenderers = Many<SpriteRenderer>("curtainPart", curtain.transform, 2);
		curtain.startCurve = Curve(0, 0, 1, 1);
		curtain.endCurve = Curve(0, 0, 1, 1);
		curtain.startAnimTime = 1f;
		curtain.endAnimTime = 1f;

		InitEntry entry = Add<InitEntry>("InitEntry", r);
		entry.curtain = curtain;
		entry.tex = tex;

		Add<Will_GameManager>("Will_GameManager", r);

		// Built inactive and kept inactive: when the scene root is activated, this object stays
		// off, so the GameAnalytics object and the consent popup under it never wake up as scene
		// objects.
		Transform prefabs = Make("prefabs", r).transform;
		prefabs.gameObject.SetActive(false);
		Beacon beacon = Add<Beacon>("Beacon", r);
		beacon.gameAnalyticsPrefab = Make("GameAnalytics", prefabs);
		beacon.consentPrefab = Prefabs.ConsentPopup(prefabs);

		// Activation comes last, so the Awake and OnEnable of the curtain, InitEntry and Beacon
		// see every reference assigned above.
		root.SetActive(true);
	}

	static Camera MakeCamera(Transform parent)
	{
		Camera cam = Add<Camera>("Main Camera", parent);
		// Unity's Camera.main looks the camera up by this tag, so without it code reading
		// Camera.main would get null.
		cam.gameObject.tag = "MainCamera";
		cam.orthographicSize = 5f;
		cam.transform.localPosition = new Vector3(0, 0, -10);
		return cam;
	}

	// A screen-space-camera canvas with its aspect fix: one canvas unit is a reference pixel.
	static Canvas MakeCanvas(string name, Transform parent, Camera cam)
	{
		GameObject go = Make(name, parent, typeof(Canvas), typeof(CanvasScaler));
		// With canvasScale the canvas spans 1080 x 1920 units, so it is 1080 * 10 / 1920 = 5.625
		// world units wide and 1920 * 10 / 1920 = 10 tall, which is exactly the height the camera
		// of size 5 shows.
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
		go.transform.localScale = Vector3.one * canvasScale;
		Canvas canvas = go.GetComponent<Canvas>();
		canvas.worldCamera = cam;
		go.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		// A match of 1 makes the CanvasScaler scale by the screen's height only, so the 1920
		// reference height always fills the screen and the width follows the aspect.
		go.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
		CanvasFix f = go.AddComponent<CanvasFix>();
		f.canvas = canvas;
		f.camer = cam;
		f.canvasScaler = go.GetComponent<CanvasScaler>();
		f.safeContent = new RectTransform[0];
		return canvas;
	}

	/// <summary>
	/// A full reference-size page at x, y inside its parent's canvas units; the pages of a
	/// container sit side by side at multiples of 1080.
	/// </summary>
	static RectTransform Page(string name, Transform parent, float x, float y = 0)
	{
		RectTransform rt = Add<RectTransform>(name, parent);
		rt.sizeDelta = new Vector2(1080, 1920);
		rt.localPosition = new Vector3(x, y, 0);
		return rt;
	}

	/// <summary>
	/// Sets the local position in the parent's units (canvas units under a canvas, world units in
	/// the world) and returns the same component, so it can wrap an Add or a Tap inline.
	/// </summary>
	static T At<T>(T c, float x, float y) where T : Component
	{
		c.transform.localPosition = new Vector3(x, y, 0);
		return c;
	}

	// ---------------------------------------------------------------- main
	static void BuildMain()
	{
		GameObject root = Make("main", null);
		Transform r = root.transform;

		// Camera, event system, services.
		Camera cam = MakeCamera(r);
		CameraController cc = cam.gameObject.AddComponent<CameraController>();
		cc.main = true;
		cc.cam = cam;
		// The one EventSystem, handed to Testling and to GameControl below.
		GameObject eventSystem = Make("EventSystem", r, typeof(EventSystem));

		Add<MelvovexAudio>("MelvovexAudio", r);
		Add<Purchases>("Purchases", r);
		Add<Analytics>("Analytics", r);
		Add<DebugMenu>("DebugMenu", r);
		Add<Testling>("Testling", r).system = eventSystem.GetComponent<EventSystem>();
		Add<Tabulizer>("Tabulizer", r);
		Add<AddMoney>("AddMoney", r);

		// The prefab root is made inactive before Prefabs.Build so the chefs, scenarios and exit
		// popup built under it never run Awake as scene objects.
		Transform prefabs = Make("prefabs", r).transform;
		prefabs.gameObject.SetActive(false);
		// Build fills the static arrays Prefabs.chefs, Prefabs.scenarios and Prefabs.exitPopup;
		// the lines below read them, so this call must come first or they would be null.
		Prefabs.Build(prefabs);

		// The editor tool ChefMerger with its target and template chef, as the inspector sets them; ticking phase1
		// (`set ChefMerger phase1 true`) runs its copy pass.
		ChefMerger merger = Add<ChefMerger>("ChefMerger", r);
		// Index 4 * restaurant + slot: 4 is restaurant 1, slot 0, and 0 is restaurant 0, slot 0.
		merger.target = Prefabs.chefs[4];
		merger.stubChef = Prefabs.chefs[0].GetComponent<ChefController>();

		// GameControl receives its references across the Build methods below; what stays null is
		// filled just before activation.
		GameControl gc = Add<GameControl>("GameControl", r);
		gc.scenarios = Prefabs.scenarios;
		gc.characterPrefs = Prefabs.chefs;
		gc.exitPopup = Prefabs.exitPopup;
		gc.eventSystem = eventSystem;
		gc.harcodeMaskMaterial = new Material();
		gc.menuButtonBackgroundNormal = new Sprite("menuButton");
		gc.menuButtonBackgroundSelected = new Sprite("menuButtonSelected");
		gc.menuButtonsIconColorNormal = new Color(0.5f, 0.5f, 0.5f, 1f);
		gc.menuButtonsIconColorSelected = Color.white;

		// World: the carousel of chefs, the coins' flight, the curtain over the panels, the share scene.
		Transform world = Make("world", r).transform;
		Transform chefsContainer = Make("chefsContainer", world).transform;
		Transform positions = Make("characterPositions", world).transform;
		// Five carousel slots, symmetric about the centre: index 2 at x 0 with scale 1, indexes 1
		// and 3 at x ±2.2, raised 0.2, scale 0.8, and the outer ones at x ±4.4, raised 0.4, scale
		// 0.6.
		Transform[] characterPositions = Many<Transform>("pos", positions, 5);
		float[] px = { -4.4f, -2.2f, 0f, 2.2f, 4.4f }, py = { 0.4f, 0.2f, 0f, 0.2f, 0.4f }, ps = { 0.6f, 0.8f, 1f, 0.8f, 0.6f };
		for (int i = 0; i < 5; i++)
		{
			characterPositions[i].localPosition = new Vector3(px[i], py[i], 0);
			characterPositions[i].localScale = Vector3.one * ps[i];
		}

		CoinsPool pool = Add<CoinsPool>("CoinsPool", world);
		pool.randomOriginRadius = 0.3f;
		pool.coinTypeSprites = Sprites("coinType", 3);
		pool.coinScale = 0.3f;
		// The sideways deviation rises from 0 to 0.5 at half the flight and falls back to 0, so a
		// coin's path bows out and lands on the line; the speed curve is linear.
		pool.orthogonalDeviation = Curve(0, 0, 0.5f, 0.5f, 1, 0);
		pool.speedChange = Curve(0, 0, 1, 1);
		pool.speed = 1.5f;

		// Fill runs before the lines below because it is what creates endPos (a child Transform
		// named after the field); setting endPos.localPosition first would hit a null.
		IngameCurtainController curtain = Fill(Add<IngameCurtainController>("IngameCurtain", world));
		curtain.startCurve = Curve(0, 0, 1, 1);
		curtain.endAnimTime = 1f;
		curtain.endPos.localPosition = new Vector3(0, 10.32f, 0);
		gc.curtain = curtain;
		// Two horizontal world markers 3 units above and below the centre.
		gc.topLine = At(Add<Transform>("topLine", world), 0, 3);
		gc.bottomLine = At(Add<Transform>("bottomLine", world), 0, -3);

		AlternateShare share = Add<AlternateShare>("AlternateShare", world);
		share.all = Make("all", share.transform);
		// The share scene's content stays hidden until AlternateShare turns it on.
		share.all.SetActive(false);
		share.background = Add<SpriteRenderer>("background", share.all.transform);
		share.catContainer = Make("catContainer", share.all.transform).transform;
		share.paternCats = Many<SpriteRenderer>("paternCat", share.all.transform, 3);
		share.backgroundColors = new[] { Color.red, Color.yellow, Color.cyan };
		share.paternColors = new[] { Color.white, Color.white, Color.white };
		Fill(Add<HShare>("HShare", world));
		Fill(Add<ConfetiController>("Confeti", world));
		AnimationsController anims = Add<AnimationsController>("AnimationsController", world);
		anims.angryHands = Curve(0, 0, 0.5f, 1, 1, 0);
		anims.angryHandsScaler = 0.1f;
		anims.angryHandsTimeScaler = 2f;
		anims.veryAngryHandsTimeScaler = 4f;

		// The canvases.
		Canvas canvas = MakeCanvas("Canvas", r, cam);
		Transform c = canvas.transform;
		// The popup canvas starts inactive; GameControl holds it as a GameObject so it can switch
		// it on and off.
		Canvas popupCanvas = MakeCanvas("PopupCanvas", r, cam);
		popupCanvas.gameObject.SetActive(false);
		gc.popupCanvas = popupCanvas.gameObject;

		// The order matters: BuildMenu sets gc.mainHUD, which BuildPanels uses as its parent, and
		// BuildStoreAndOptions sets gc.optionsMenu, which Options reads below.
		BuildMenu(gc, c, chefsContainer, characterPositions);
		QuestController quests = BuildPanels(gc, c);
		BuildIngame(gc, c, r);
		BuildGameOver(gc, c);
		BuildStoreAndOptions(gc, c);
		// BuildPanels left the quest popups null on purpose; BuildPopups assigns the real ones,
		// made under the popup canvas, to the returned QuestController.
		BuildPopups(gc, popupCanvas.transform, quests);

		SpecialEventController special = Add<SpecialEventController>("specialEvent", c);
		special.gameObject.SetActive(false);
		special.hands = Many<SpriteRenderer>("hand", special.transform, 2);
		special.panels = Many<SpecialEventDayPanel>("day", special.transform, 4);
		// Each day panel gets its own references filled before the controller is filled.
		foreach (var p in special.panels) Fill(p);
		special.secondPanelCurrencies = Many<Image>("secondPanelCurrency", special.transform, 4);
		special.secondPanelQtys = Many<Text>("secondPanelQty", special.transform, 4);
		// Fill skips fields that are already set and all arrays, so the hands, panels and
		// second-panel arrays above are kept; it creates the remaining objects such as
		// collectAllButton.
		Fill(special);
		Tap("collect", special.transform, special.Collect);
		// collectAllButton only exists after the Fill above, so its Tap must follow it.
		Tap(special.collectAllButton, special.CollectAll);
		Tap("first", special.transform, special.FirstPanel);
		Tap("second", special.transform, special.SecondPanel);
		Tap("close", special.transform, special.Close);
		gc.specialEvent = special;
		gc.sailorCatsPopup = Make("sailorCatsPopup", c);
		// The menu's event button shows the panel and starts it through GameControl, as its inspector OnClick list would.
		At(Tap("event", gc.mainHUD, () => { special.gameObject.SetActive(true); gc.SailorCatsBack(); }), -400, 450);
		// The popup is made under the main canvas and then hidden; its download and back buttons
		// call GameControl.
		gc.sailorCatsPopup.SetActive(false);
		Tap("download", gc.sailorCatsPopup.transform, gc.SailorCatsDownload);
		Tap("back", gc.sailorCatsPopup.transform, gc.SailorCatsBack);

		// An empty RectTransform on the main canvas, the parent the exit popup is placed under.
		gc.exitPopupContainer = Add<RectTransform>("exitPopupContainer", c);
		gc.logGO = Make("logGO", c);
		// The log and debug objects are hidden, but their Texts exist so GameControl's references
		// are never null.
		gc.logGO.SetActive(false);
		gc.logText = Label("logText", gc.logGO.transform);
		GameObject debug = Make("debug", c);
		debug.SetActive(false);
		gc.debugTotal = Label("debugTotal", debug.transform);
		gc.debugRest = Label("debugRest", debug.transform);
		gc.debugRound = Label("debugRound", debug.transform);
		gc.debugIngredients = Label("debugIngredients", debug.transform);
		gc.puntuacionText = Label("puntuacionText", debug.transform);

		Veil veil = Fill(Add<Veil>("Veil", c));
		// veilImage is created by the Fill on the line above, so disabling it has to come after.
		veil.veilImage.enabled = false;

		Options options = Add<Options>("Options", r);
		// gc.optionsMenu was assigned in BuildStoreAndOptions, so Options gets the built panel
		// rather than null.
		options.board = gc.optionsMenu;

		// Runs last so every field assigned above is kept, since Fill skips non-null fields; every
		// other GameObject or Component field of GameControl still null gets a child object named
		// after it, except actualScenario, which stays null.
		Fill(gc, "actualScenario");
		// Activating the root wakes every component of the scene at once, with all references
		// already set.
		root.SetActive(true);
	}

	// The menu: coins, record, level, the carousel and its buttons, the store and options buttons, the tabs.
	static void BuildMenu(GameControl gc, Transform c, Transform chefsContainer, Transform[] characterPositions)
	{
		// The menu page at the canvas centre; every menu control below is positioned in its canvas
		// units.
		RectTransform main = Page("mainHUD", c, 0);
		gc.mainHUD = main;

		CoinsController coins = Counter<CoinsController>("coinsController", main);
		At(coins, 0, 880);
		gc.coinsController = coins;
		gc.record = At(Label("record", main), 0, 780);

		gc.xpBar = At(Add<CanvasGroup>("xpBar", main), 0, 700);
		// The XP bar starts fully transparent and at its end position; the init position lies 60
		// units higher.
		gc.xpBar.alpha = 0f;
		gc.xpBarInitPos = At(Add<RectTransform>("xpBarInitPos", main), 0, 760);
		gc.xpBarEndPos = At(Add<RectTransform>("xpBarEndPos", main), 0, 700);
		gc.lvlBarObject = Make("lvlBarObject", gc.xpBar.transform);
		gc.lvl = Label("lvl", gc.lvlBarObject.transform);
		gc.lvlBar = Add<Image>("lvlBar", gc.lvlBarObject.transform);

		// The carousel: taps on the neighbour chefs ("prev", "next") and drags reach its handlers.
		MainMenuController menu = Add<MainMenuController>("carousel", main);
		// Add gave the carousel a RectTransform because its parent main is one, so this
		// GetComponent finds it and the same rect serves as the swipe area.
		RectTransform area = menu.GetComponent<RectTransform>();
		area.sizeDelta = new Vector2(1080, 1000);
		menu.swipeArea = area;
		menu.characterPositions = characterPositions;
		menu.chefsContainer = chefsContainer;
		menu.animStartPos = -6f;
		menu.scenarioDelay = 0.3f;
		menu.skipScreen = false;
		// prev and next are put in world space 0.75 units above the neighbour slots at x -2.2 and
		// 2.2, so taps on them fall on the chefs shown there.
		Transform prev = Add<RectTransform>("prev", area), next = Add<RectTransform>("next", area);
		prev.position = characterPositions[1].position + Vector3.up * 0.75f;
		next.position = characterPositions[3].position + Vector3.up * 0.75f;

		// The play, unlock and first-time play buttons share the spot (0, -350) and all call
		// PlayButton; the game decides which of them is active.
		menu.playButton = At(Tap("play", main, gc.PlayButton), 0, -350).gameObject;
		Localized("label", menu.playButton.transform, "main_menu", 0);
		menu.unlockButton = At(Tap("unlock", main, gc.PlayButton), 0, -350).gameObject;
		menu.unlockButtonText = Label("unlockButtonText", menu.unlockButton.transform);
		menu.shareButton = At(Tap("share", main, gc.Share), -400, 600).gameObject;
		menu.shareGem = Add<Image>("shareGem", menu.shareButton.transform);
		menu.shareIcon = Add<Image>("shareIcon", menu.shareButton.transform);
		menu.leaderboardButton = At(Tap("leaderboard", main, gc.Leaderboard), 400, 600).gameObject;

		gc.storeButton = At(Tap("store", main, gc.Store), -400, 880).gameObject;
		gc.storeNotification = Add<Image>("storeNotification", gc.storeButton.transform);
		GameObject optionsButton = At(Tap("options", main, gc.OptionsMenu), 400, 880).gameObject;
		gc.firstTimePlayButton = At(Tap("firstTimePlay", main, gc.PlayButton), 0, -350).gameObject;
		gc.firstTimePlayButton.SetActive(false);

		// The tabs, left to right: skins, chefs, quests, upgrades, achievements (panels -2 to 2).
		RectTransform bar = At(Add<RectTransform>("menu", main), 0, -880);
		string[] tabs = { "skins", "chefs", "quests", "upgrades", "achievements" };
		UnityEngine.Events.UnityAction[] actions = { gc.Skins, gc.Chefs, () => gc.Quests(), gc.Upgrades, gc.Achievements };
		gc.menuButtonsBackground = new Image[5];
		gc.menuButtonsIcons = new Image[5];
		gc.menuNotifications = new Image[5];
		for (int i = 0; i < 5; i++)
		{
			// Five tabs spaced 216 units apart: x is -432, -216, 0, 216 and 432.
			Button b = At(Tap(tabs[i], bar, actions[i]), -432 + 216 * i, 0);
			gc.menuButtonsBackground[i] = b.GetComponent<Image>();
			gc.menuButtonsIcons[i] = Add<Image>("icon", b.transform);
			gc.menuNotifications[i] = Add<Image>("notification", b.transform);
		}
		// The tab buttons are the bar's children in creation order, so children 2, 3 and 4 are
		// quests, upgrades and achievements, labelled with main_menu entries 1, 3 and 2; skins and
		// chefs get no label.
		Localized("label", bar.GetChild(2), "main_menu", 1);
		Localized("label", bar.GetChild(3), "main_menu", 3);
		Localized("label", bar.GetChild(4), "main_menu", 2);
		// The objects hidden on the first play: the tab bar, the store button and the options
		// button.
		gc.firstTimeDisable = new[] { bar.gameObject, gc.storeButton, optionsButton };
	}

	// The sliding panels: chefs, quests, upgrades, achievements (and skins, empty), the veil of a locked restaurant.
	static QuestController BuildPanels(GameControl gc, Transform c)
	{
		// The panels area lies 500 units below the menu's centre, 700 tall, and the container
		// inside it is what slides.
		RectTransform area = Page("panelsArea", gc.mainHUD, 0, -500);
		area.sizeDelta = new Vector2(1080, 700);
		RectTransform container = Add<RectTransform>("panelsContainer", area);
		gc.panelsContainer = container;
		// Panel index times 1080 gives each x: skins -2 at -2160, chefs -1 at -1080, quests 0 at
		// 0, upgrades 1 at 1080, achievements 2 at 2160.
		gc.skinsPanelRect = Page("skinsPanel", container, -2160);
		RectTransform chefsPanel = Page("chefsPanel", container, -1080);
		RectTransform questsPanel = Page("questsPanel", container, 0);
		RectTransform upgradesPanel = Page("upgradesPanel", container, 1080);
		RectTransform achievementsPanel = Page("achievementsPanel", container, 2160);
		gc.chefsPanel = chefsPanel.gameObject;
		gc.questsPanel = questsPanel.gameObject;
		gc.questsPanelRect = questsPanel;
		gc.upgradesPanel = upgradesPanel.gameObject;
		// The same upgrades panel object serves as both upgradesPanel and newUpgradesPanel.
		gc.newUpgradesPanel = upgradesPanel.gameObject;
		gc.achievementsPanel = achievementsPanel.gameObject;
		gc.achievementsPanelRect = achievementsPanel;
		RectTransform veil = Add<RectTransform>("lockedPanelVeil", area);
		veil.sizeDelta = new Vector2(1080, 700);
		gc.lockedPanelVeils = new[] { veil };
		DragController drag = area.gameObject.AddComponent<DragController>();
		drag.content = container;
		// The drag controller knows only four panels; the skins panel is left out of its list.
		drag.panels = new[] { chefsPanel, questsPanel, upgradesPanel, achievementsPanel };

		// Chefs: the restaurant's four chefs.
		for (int i = 0; i < 4; i++)
		{
			// Four chef cards 270 units apart: x is -405, -135, 135 and 405.
			ChefsUI ui = At(Add<ChefsUI>("chef" + i, chefsPanel), -405 + 270 * i, 0);
			ui.index = i;
			ui.normalBackground = new Sprite("chefNormal");
			ui.lockedBackground = new Sprite("chefLocked");
			ui.selectedBackground = new Sprite("chefSelected");
			Fill(ui);
			// Both the card itself and its select button, which Fill made, call Click.
			Tap(ui.gameObject, ui.Click);
			Tap(ui.selectButton, ui.Click);
		}

		// Quests: three missions and the chest; the reset panel once all are claimed.
		QuestController q = questsPanel.gameObject.AddComponent<QuestController>();
		q.questAnimTime = 1f;
		q.auxSprites = Sprites("questIcon", 10);
		q.claimedBackgroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		// A wiggle for the chest: 0, up to 10 at a quarter, down to -10 at three quarters, back to
		// 0.
		q.chestAnim = Curve(0, 0, 0.25f, 10, 0.75f, -10, 1, 0);
		q.questsPanel = Make("quests", questsPanel);
		q.missionPanels = new MissionPanel[3];
		for (int i = 0; i < 3; i++)
		{
			// Three missions stacked at y 200, 0 and -200.
			MissionPanel m = At(Add<MissionPanel>("mission" + i, q.questsPanel.transform), 0, 200 - 200 * i);
			m.shake = MakeShake("shake", m.transform);
			m.progressionBarObject = Make("progressionBarObject", m.transform);
			m.progressionBar = Add<Image>("progressionBar", m.progressionBarObject.transform);
			Fill(m);
			// A copy per pass: a C# for loop shares one i across iterations, so without it every
			// mission button would call MissionButton(3).
			int index = i;
			Tap(m.claimButton.gameObject, () => q.MissionButton(index));
			q.missionPanels[i] = m;
		}
		q.claimButton = Tap("claimButton", q.questsPanel.transform, q.ClaimChest).gameObject;
		q.chestIcon = Add<Image>("chestIcon", q.claimButton.transform);
		q.completeQuestsText = Localized("completeQuestsText", q.questsPanel.transform, "quests_panel", 0).gameObject;
		q.resetPanel = Make("resetPanel", questsPanel);
		q.resetQuestsPrice = Label("resetQuestsPrice", q.resetPanel.transform);
		q.resetTextClaimed = Label("resetTextClaimed", q.resetPanel.transform);
		q.hardCoinResetButton = Tap("hardCoinResetButton", q.resetPanel.transform, q.HardCoinsResetQuestsButton).gameObject;
		q.videoResetButton = Tap("videoResetButton", q.resetPanel.transform, q.VideoResestQuestsButton).gameObject;
		// The three popups are left out so Fill does not create placeholders for them; BuildPopups
		// assigns the real ones.
		Fill(q, "ingredientPopup", "skinPopup", "coinsPopup");

		// Achievements: a panel for each achievement, in a scroll view.
		gc.achievementsScrollRect = Add<ScrollRect>("scroll", achievementsPanel);
		gc.achievementsScroller = Add<RectTransform>("achievementsScroller", gc.achievementsScrollRect.transform);
		// One achievement panel for each entry of QuestController.achievements, 150 units apart
		// down the scroller.
		q.achievementPanels = new AchievementPanel[QuestController.achievements.Count];
		for (int i = 0; i < q.achievementPanels.Length; i++)
		{
			AchievementPanel a = At(Add<AchievementPanel>("achievement" + i, gc.achievementsScroller), 0, -150 * i);
			a.logoBackgrounds = Sprites("achievementLogo", 4);
			a.logoNumbers = Sprites("achievementNumber", 3);
			Fill(a);
			// claimButton is a component created by Fill, so the Button goes on its GameObject.
			Tap(a.claimButton.gameObject, a.Button);
			q.achievementPanels[i] = a;
		}

		// Upgrades: time, tips, gems.
		UpgradesPanelController upc = upgradesPanel.gameObject.AddComponent<UpgradesPanelController>();
		upc.panels = new NewUpgradePanel[3];
		for (int i = 0; i < 3; i++)
		{
			// Three upgrade panels at y 300, 0 and -300, each pointing back at the one controller.
			NewUpgradePanel p = At(Add<NewUpgradePanel>("upgrade" + i, upgradesPanel), 0, 300 - 300 * i);
			p.controller = upc;
			p.progressBar = Make("progressBar", p.transform);
			p.progress = Add<Image>("progress", p.progressBar.transform);
			Fill(p);
			Tap(p.button, p.Button);
			upc.panels[i] = p;
		}
		return q;
	}

	// The round: the in-game HUD with the tap buttons and the pause overlay, and Cooking with its objects.
	static void BuildIngame(GameControl gc, Transform c, Transform r)
	{
		// The in-game HUD page; the round's world objects live under Cooking on the scene root,
		// not on the canvas.
		RectTransform hud = Page("ingameHUD", c, 0);
		gc.ingameHUD = hud;
		gc.gameTimeText = At(Label("gameTimeText", hud), 0, 880);
		gc.timeAddedText = At(Label("timeAddedText", hud), 150, 880);
		gc.sequenceIndicator = At(Label("sequenceIndicator", hud), 0, 500);
		gc.sequenceDone = At(Label("sequenceDone", hud), 0, 440);
		gc.interfaceOrderPosition = At(Add<RectTransform>("interfaceOrderPosition", hud), 0, 600);

		Cooking cooking = Add<Cooking>("Cooking", r);
		cooking.game = Make("game", cooking.transform);
		Transform game = cooking.game.transform;
		cooking.burgerParent = At(Add<Transform>("burgerParent", game), -1f, -2.5f);
		cooking.shake = At(MakeShake("shake", game), 1f, -2.5f);
		cooking.extraRenderer = At(Add<SpriteRenderer>("extraRenderer", game), 0f, -3f);
		cooking.clientPositions = Many<Transform>("clientPosition", game, 3);
		// Three client spots at x -1.6, 0 and 1.6, one unit above the game's origin.
		for (int i = 0; i < 3; i++) cooking.clientPositions[i].localPosition = new Vector3(-1.6f + 1.6f * i, 1f, 0);
		gc.interfaceOrderObject = Add<Transform>("interfaceOrderObject", game);

		cooking.patienceBar = At(Add<Image>("patienceBar", hud), 0, 700);
		cooking.ingameCoins = At(Counter<IngameCoinsController>("ingameCoins", hud), 0, 800);

		ShakeAdditionController sa = At(Add<ShakeAdditionController>("shakeAddition", hud), 300, 600);
		// Six slots and check icons but five add icons.
		sa.slots = Many<Image>("slot", sa.transform, 6);
		sa.checkIcons = Many<Image>("check", sa.transform, 6);
		sa.addIcons = Objects("add", sa.transform, 5);
		sa.colors = Sprites("shakeColor", 4);
		sa.topping = new Sprite("topping");
		sa.sirup = new Sprite("sirup");
		cooking.shakeAddition = sa;

		// The player's taps: burger layers, shake colours, syrup, cream, extras, pause.
		RectTransform taps = At(Add<RectTransform>("buttons", hud), 0, -600);
		string[] layers = { "egg", "cheese", "lettuce", "bacon", "tomato", "meat", "onion" };
		for (int i = 0; i < layers.Length; i++)
		{
			// The offset of 2 skips bunBottom and bunTop in Prefabs' ingredient list, so egg (i 0)
			// adds prefab 2 and onion (i 6) adds prefab 8; it is a per-pass copy for the same
			// closure reason as the missions.
			int prefab = i + 2;
			At(Tap(layers[i], taps, () => cooking.AddIngredient(prefab)), -450 + 150 * i, 0);
		}
		string[] colors = { "red", "blue", "yellow", "milk" };
		for (int i = 0; i < colors.Length; i++)
		{
			// Colour indexes 0 to 3 are red, blue, yellow and milk, at x -450, -300, -150 and 0.
			int color = i;
			At(Tap(colors[i], taps, () => cooking.AddColor(color)), -450 + 150 * i, -150);
		}
		// Syrup and cream sit on the colours' row at x 150 and 300, right after milk.
		At(Tap("syrup", taps, () => cooking.AddSirup(0)), 150, -150);
		At(Tap("cream", taps, () => cooking.AddTopping(0)), 300, -150);
		string[] extras = { "nuggets", "icecream", "muffin" };
		for (int i = 0; i < extras.Length; i++)
		{
			int extra = i;
			// Extras 0 to 2 are in the order of Prefabs' extra sprites: nuggets, ice cream,
			// muffin.
			At(Tap(extras[i], taps, () => cooking.AddExtra(extra)), -450 + 150 * i, -300);
		}
		At(Tap("pauseButton", hud, cooking.Pause), 450, 880);

		// The pause overlay starts hidden; resume and the shake menu's back both call Back.
		Pause pause = Add<Pause>("pause", hud);
		pause.gameObject.SetActive(false);
		pause.pauseMenu = Make("pauseMenu", pause.transform);
		pause.shakeMenu = Make("shakeMenu", pause.transform);
		Tap("resume", pause.pauseMenu.transform, pause.Back);
		Tap("shakes", pause.pauseMenu.transform, pause.ShakeButton);
		Tap("quit", pause.pauseMenu.transform, pause.Quit);
		Tap("back", pause.shakeMenu.transform, pause.Back);
		cooking.pause = pause;
	}

	// The receipt (GameOverUI) and the clients panel (ClienchefsGameOverController).
	static void BuildGameOver(GameControl gc, Transform c)
	{
		GameOverUI over = Add<GameOverUI>("gameOver", c);
		over.numbers = Many<Image>("number", over.transform, 4);
		over.numberSprites = Sprites("digit", 10);
		over.starsSpriteComplete = new Sprite("starComplete");
		over.starsSpriteEmpty = new Sprite("starEmpty");
		over.animPositions = Many<Transform>("animPosition", over.transform, 5);
		// Five animation positions at y 1600, 1200, 800, 400 and 0.
		for (int i = 0; i < 5; i++) over.animPositions[i].localPosition = new Vector3(0, 1600 - 400 * i, 0);
		over.rectTransform = over.GetComponent<RectTransform>();
		over.inAnimationTime = 0.2f;
		over.maxScaleVariation = 0.3f;
		over.outAnimationTime = 0.3f;
		over.delayNumberAnimation = 0.2f;
		over.numberEase = iTween.EaseType.easeOutBack;
		Fill(over);
		// totalUpPosition is made by the Fill on the line above, as are the three buttons wired
		// below.
		over.totalUpPosition.localPosition = new Vector3(0, 100, 0);
		Tap(over.multiplyButton, over.MultiplyButton);
		Tap(over.continueButton, over.Back);
		Tap(over.rankingButton, gc.Leaderboard);
		gc.gameOverPanel = over;

		ClienchefsGameOverController cl = Add<ClienchefsGameOverController>("clienchefs", c);
		cl.gameObject.SetActive(false);
		cl.clientsContainers = Many<Transform>("clientsContainer", cl.transform, 3);
		cl.clientsExp = Many<Text>("clientsExp", cl.transform, 3);
		cl.clientsDoubleIcon = Many<Image>("clientsDoubleIcon", cl.transform, 3);
		// heartsController is left out because it is built next with its target and bar set to
		// levelBar, which this Fill has just created.
		Fill(cl, "heartsController");
		HeartsController hearts = Add<HeartsController>("hearts", cl.transform);
		hearts.targetTransform = cl.levelBar.transform;
		hearts.lvlBar = cl.levelBar;
		cl.heartsController = hearts;
		Tap(cl.videoButton, cl.Video);
		Tap(cl.continueButton, cl.Back);
		gc.clienchefsPanel = cl;
	}

	static void BuildStoreAndOptions(GameControl gc, Transform c)
	{
		StoreController store = Add<StoreController>("storePanel", c);
		store.gameObject.SetActive(false);
		store.storeRect = store.GetComponent<RectTransform>();
		store.storeRect.sizeDelta = new Vector2(1000, 1700);
		store.coinsController = Counter<CoinsController>("coinsController", store.transform);
		store.coinsQty = new Text[3];
		store.coinsPrice = new Text[3];
		store.hardCoinsQty = new Text[3];
		store.hardCoinsPrice = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			int pack = i;
			// Each pack button calls the purchase with its own copied index, and holds the four
			// labels of that pack.
			Transform b = Tap("pack" + i, store.transform, () => store.BuyHardCoinsPack(pack)).transform;
			store.coinsQty[i] = Label("coinsQty", b);
			store.coinsPrice[i] = Label("coinsPrice", b);
			store.hardCoinsQty[i] = Label("hardCoinsQty", b);
			store.hardCoinsPrice[i] = Label("hardCoinsPrice", b);
		}
		store.hands = Many<SpriteRenderer>("hand", store.transform, 2);
		store.offerObjects = Objects("offer", store.transform, 2);
		// Fill creates the free pack buttons, the banner and the skin button, so their Taps follow
		// it.
		Fill(store);
		Tap(store.freePackAButton, store.PackA);
		Tap(store.freePackBButton, store.PackB);
		Tap(store.banner, store.BuyScenarioPack);
		Tap(store.skinBuyButton, store.SkinButton);
		Tap("close", store.transform, store.Close);
		gc.store = store;

		OptionsPanel options = Add<OptionsPanel>("optionsPanel", c);
		options.gameObject.SetActive(false);
		options.sfxSlider = Objects("sfx", options.transform, 2);
		options.musicSlider = Objects("music", options.transform, 2);
		options.notificationsSlider = Objects("notifications", options.transform, 2);
		options.gPASliderButton = Objects("gpa", options.transform, 2);
		// Each toggle is a pair of objects, and a tap on either one calls the same toggle method.
		for (int i = 0; i < 2; i++)
		{
			Tap(options.sfxSlider[i], options.ToggleSFXVolume);
			Tap(options.musicSlider[i], options.ToggleMusicVolume);
			Tap(options.notificationsSlider[i], options.ToggleNotifications);
			Tap(options.gPASliderButton[i], options.ToggleGPALog);
		}
		Fill(options);
		// The restore panel, made by Fill, starts hidden.
		options.iosRestorePanel.SetActive(false);
		Tap("restore", options.iosRestorePanel.transform, options.Restoress);
		// The version text's tap goes through the static Options.instance rather than the panel
		// itself.
		Tap(options.versionText.gameObject, () => Options.instance.ClickVersion());
		Tap("nextLanguage", options.transform, options.LerpToNextLanguage);
		Tap("previousLanguage", options.transform, options.LerpToPreviousLanguage);
		Tap("ranking", options.transform, options.OpenRanking);
		Tap("moreGames", options.transform, options.OpenMoreGamesURL);
		Tap("rate", options.transform, options.RateApp);
		Tap("twitter", options.transform, options.LikeTwitter);
		Tap("facebook", options.transform, options.LikeFacebook);
		Tap("instagram", options.transform, options.LikeInstagram);
		Tap("web", options.transform, options.LikeWeb);
		Tap("close", options.transform, options.Close);
		Localized("title", options.transform, "options_menu", 0);
		gc.optionsMenu = options;
	}

	// The popups, each on its own object under the popup canvas (inactive until shown).
	static void BuildPopups(GameControl gc, Transform pc, QuestController q)
	{
		CoinsPopup coins = Add<CoinsPopup>("coinsPopup", pc);
		coins.gameObject.SetActive(false);
		// Each popup's popup field is its own object, which the lines above made inactive.
		coins.popup = coins.gameObject;
		coins.coinsController = Counter<CoinsController>("coinsController", coins.transform);
		coins.normalCoinSprite = new Sprite("coin");
		coins.hardCoinSprite = new Sprite("gem");
		Fill(coins);
		Tap(coins.videoButton, coins.VideoButton);
		Tap(coins.niceButton, coins.Close);
		// The QuestController that BuildPanels returned gets the coins, skin and ingredient popups
		// here.
		q.coinsPopup = coins;

		NewSkinPopupController skin = Add<NewSkinPopupController>("skinPopup", pc);
		skin.gameObject.SetActive(false);
		skin.popup = skin.gameObject;
		skin.coinsController = Counter<CoinsController>("coinsController", skin.transform);
		Fill(skin);
		Tap("share", skin.transform, skin.Share);
		Tap("close", skin.transform, skin.Close);
		q.skinPopup = skin;

		IngredientPopup ingredient = Add<IngredientPopup>("ingredientPopup", pc);
		ingredient.gameObject.SetActive(false);
		ingredient.popup = ingredient.gameObject;
		ingredient.shake = MakeShake("shake", ingredient.transform);
		Fill(ingredient);
		Tap("close", ingredient.transform, ingredient.Close);
		q.ingredientPopup = ingredient;

		ChefPopup chef = Add<ChefPopup>("chefPopup", pc);
		chef.gameObject.SetActive(false);
		chef.popup = chef.gameObject;
		Fill(chef);
		Tap("close", chef.transform, chef.Close);
		gc.chefPopup = chef;
	}

	// A coins counter (CoinsController or IngameCoinsController): the two texts, and the two targets the coins
	// fly to, each inside the icon that pops when a coin lands.
	static T Counter<T>(string name, Transform parent) where T : Component
	{
		T counter = Add<T>(name, parent);
		Transform t = counter.transform;
		// Two fly targets in fixed order, coin first, then gem, each a child of its icon.
		Transform[] targets = { Add<Transform>("target", Make("coinIcon", t).transform), Add<Transform>("target", Make("gemIcon", t).transform) };
		Text coinsText = Label("coinsText", t), hardCoinsText = Label("hardCoinsText", t);
		// Only one of these two matches a given counter; both types receive the same texts and
		// targets.
		if (counter is CoinsController cc) { cc.coinsText = coinsText; cc.hardCoinsText = hardCoinsText; cc.coinsTransform = targets; }
		if (counter is IngameCoinsController ic) { ic.coinsText = coinsText; ic.hardCoinsText = hardCoinsText; ic.coinsTransform = targets; }
		return counter;
	}

	// A milkshake glass: its layers, one topping, and the sprites DoColor and DoSirup pick.
	static Shake MakeShake(string name, Transform parent)
	{
		Shake s = Add<Shake>(name, parent);
		// One topping renderer and seven sprites for each shake kind; Fill then creates the
		// remaining references and the Shake is returned.
		s.toppings = Many<SpriteRenderer>("topping", s.transform, 1);
		s.normalShakeSprites = Sprites("shake", 7);
		s.milkShakeSprites = Sprites("milkShake", 7);
		s.bottomSirupSprites = Sprites("sirupBottom", 1);
		s.topSirupSprites = Sprites("sirupTop", 1);
		s.milkSprite = new Sprite("milk");
		return Fill(s);
	}
}

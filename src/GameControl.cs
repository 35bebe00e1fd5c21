/*
 * Runs the game's top-level flow from one scene object. Start sets up the save, config, analytics,
 * localisation, ad and audio services in order, loads the saved scenario and shows the main menu.
 * Status goes from main to playing through GoPlay and StartGame, and back to main through
 * HardLeave or the game-over and clienchefs panels, all ending in EnterMain. The main menu is a
 * horizontal strip of panels slid by iTween. The static activePanel records which panel is shown
 * and decides which menu buttons get notification dots. Update fades the XP bar, handles Escape,
 * reloads after a save merge and adapts in-game layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameControl : MonoBehaviour {

	/// <summary>
	/// main is the menu screen and playing is an active cooking round; the Escape handling in
	/// Update and the deferred refresh both branch on it.
	/// </summary>
	public enum GameStatus { main, playing, gameOver };

	#region Singleton
	public static GameControl instance = null;
	/// <summary>
	/// Each Awake overwrites the static instance, so the most recently awakened GameControl is the
	/// one other code reaches.
	/// </summary>
	void Awake() {
		instance = this;
	}
	#endregion

	#region Static functions
	/// <summary>
	/// Gives a number between range [from, to], excluding excluded, throwing the dice with the according probabilities
	/// </summary>
	/// <param name="from"></param>
	/// <param name="to"></param>
	/// <param name="excluded"></param>
	/// <param name="_probs"></param>
	/// <returns></returns>
	public static int GiveMeANumber(int from, int to, HashSet<int> excluded, float[] _probs = null) {
		// Builds parallel lists of the allowed numbers and their weights, then picks one by
		// walking the cumulative weights. Example: from 1, to 4, excluded {2}, weights [1,2,3,4]
		// keeps numbers [1,3,4] with weights [1,3,4], total 8; a roll of 3.5 passes cumulative 1,
		// then reaches 4 at index 1, so 3 is returned.
		List<int> numbers = new List<int>(32);
		List<float> probs = new List<float>(32);
		// The weight array must have exactly one entry per number in the range, excluded ones
		// included, because it is indexed by i - from; otherwise an error is logged and
		// int.MinValue is returned.
		if (_probs != null && _probs.Length != to - from + 1) {
			Debug.LogError("mismatch between pobabilities and numbers qty");
			return int.MinValue;
		}
		for (int i = from; i <= to; i++) {
			if (!excluded.Contains(i)) {
				numbers.Add(i);
				// Without a weight array every allowed number gets weight 1, which makes the draw
				// uniform.
				if (_probs != null)
					probs.Add(_probs[i - from]);
				else
					probs.Add(1f);
			}
		}
		// If every number in the range is excluded there is nothing to draw, so int.MinValue is
		// returned as the failure value, the same as for a weight mismatch.
		if (numbers.Count <= 0)
			return int.MinValue;

		float totalProb = 0;
		for (int i = 0; i < probs.Count; i++) {
			totalProb += probs[i];
		}


		// The result stays -1 until the cumulative weight reaches the roll; the loop condition
		// stops at the first index that does.
		int result = -1;
		//throw a dice
		float prob = UnityEngine.Random.Range(0, totalProb);

		float total = 0f;
		for (int i = 0; i < probs.Count && result < 0; i++) {
			total += probs[i];
			if (prob <= total)
				result = i;
		}

		return numbers[result];
	}
	#endregion
	//ingame
	public Text sequenceIndicator, sequenceDone;
	public Transform extraPos;
	public GameObject ingredient;

	//HUD
	public float separation;
	public RectTransform ingameHUD;
	public RectTransform mainHUD;

	public Text puntuacionText;
	/// <summary>
	/// Starts at main and is switched by EnterMain and StartGame, so it is hidden from the
	/// inspector.
	/// </summary>
	[HideInInspector]
	public GameStatus status = GameStatus.main;


	public GameObject[] scenarios;
	 
	public RectTransform panelsContainer;
	public Material harcodeMaskMaterial;
	public Transform topLine, bottomLine;

	public StoreController store;
	public OptionsPanel optionsMenu;
	public GameObject eventSystem, popupCanvas, storeButton;

	public Image storeNotification;

	public IngameCurtainController curtain;
	public Text lvl;
	public Image lvlBar;
	public GameObject lvlBarObject;

	public Text record;

	public Sprite shareIconIOS;

	private GUIStyle customButton;
	private PrefInt debug_m_size;
	/// <summary>
	/// Created lazily on first access with key "debug_size", merge type Greater and 16 as the
	/// starting value, so the PrefInt object exists only once something reads it.
	/// </summary>
	public PrefInt debug_size {
		get {
			if (debug_m_size == null)
				debug_m_size = new PrefInt("debug_size", Pref.MergeType.Greater, 16, true);
			return debug_m_size;
		}
	}
	GameObject blocker;
	bool active;
	int pagina;
	float tuner;
	bool explanation;
	string explanationText = "";

	public GameObject exitPopup;
	public Transform exitPopupContainer;
	private ExitPopup exitPopupInstance;

	public ChefPopup chefPopup;

	public GameObject[] firstTimeDisable;
	public GameObject firstTimePlayButton;
	private bool firstTimeActive;

	public ClienchefsGameOverController clienchefsPanel;

	bool debugForceRepeat;

	bool refreshed = false;

	private ChefController chef_p;
	/// <summary>
	/// Returns a cached chef but asks MainMenuController for the selected chef again when none is
	/// cached or when its unknownChef flag is set. Most unlock, price and level lookups in this
	/// class index the GeneralStats arrays with chef.index.
	/// </summary>
	public ChefController chef {
		get {
			if (chef_p == null || MainMenuController.unknownChef) {
				chef_p = MainMenuController.instance.ActualSelectedChef();
			}

			return chef_p;
		}

		set {
			chef_p = value;
		}
	}

	[HideInInspector]
	public ScenarioContoller actualScenario;

	public Text debugTotal;
	public Text debugRest;
	public Text debugRound;
	public Text debugIngredients;
	public CoinsController coinsController;

	public Image[] menuNotifications;
	public Image[] menuButtonsBackground;
	public Image[] menuButtonsIcons;
	public Sprite menuButtonBackgroundNormal, menuButtonBackgroundSelected;
	public Color menuButtonsIconColorNormal, menuButtonsIconColorSelected;
	public static bool upgradeNotified = false;

	public GameOverUI gameOverPanel;

	public SpecialEventController specialEvent;

	public GameObject sailorCatsPopup;

	/// <summary>
	/// Hides every firstTimeDisable object, blocks dragging and shows the pulsing first-time play
	/// button; ResetFirstTime undoes each of these steps.
	/// </summary>
	private void PrepareForFirstTime() {
		firstTimeActive = true;
		foreach (GameObject g in firstTimeDisable) {
			g.SetActive(false);
		}
		MainMenuController.instance.SetFirstTime();
		DragController.blockInteraction = true;
		firstTimePlayButton.SetActive(true);
	}

	private void ResetFirstTime() {
		// Guarded by firstTimeActive so EnterMain can call this on every return to the menu
		// without touching objects or MainMenuController when first-time mode was never entered.
		if (firstTimeActive) {
			firstTimeActive = false;
			foreach (GameObject g in firstTimeDisable) {
				g.SetActive(true);
			}
			MainMenuController.instance.CancelFirstTime();
			DragController.blockInteraction = false;
			firstTimePlayButton.SetActive(false);
		}
	}

	private void RefreshRecord() {
		record.text = Localization.GetText("main_menu", 4) + " " + GeneralStats.totalRecord.content;
	}

	/// <summary>
	/// Resets the menu to its top-level state and refreshes records, texts, locks and level. With
	/// avoidMenu the panel strip snaps to 0 instead of running the quests panel animation, which
	/// Start uses on launch.
	/// </summary>
	private void EnterMain(bool avoidMenu = false) {
		mainHUD.anchoredPosition = Vector2.zero;
		achievementsScroller.localPosition = new Vector3(achievementsScroller.localPosition.x, 0, achievementsScroller.localPosition.z);
		RefreshNotified();
		MainMenuController.instance.ResetPos();
		MainMenuController.instance.RefreshLocked();
		instance.RefreshTexts();
		RefreshRecord();
		ResetFirstTime();
		RefreshLvl();
		if (!avoidMenu) {
			Quests(true);
		} else {
			activePanel = 0;
			iTween.Stop(gameObject);
			SetPanelContainerAnchoredPosition(0f);
		}

		status = GameStatus.main;
	}

	/// <summary>
	/// Same sequence as EnterMain, except it opens the quests panel through QuestsAD, which skips
	/// the hasUnfixed ad request made by Quests.
	/// </summary>
	private void EnterMainAD(bool avoidMenu = false) {
		mainHUD.anchoredPosition = Vector2.zero;
		achievementsScroller.localPosition = new Vector3(achievementsScroller.localPosition.x, 0, achievementsScroller.localPosition.z);
		RefreshNotified();
		MainMenuController.instance.ResetPos();
		MainMenuController.instance.RefreshLocked();
		instance.RefreshTexts();
		RefreshRecord();
		ResetFirstTime();
		RefreshLvl();
		if (!avoidMenu) {
			QuestsAD(true);
		} else {
			activePanel = 0;
			iTween.Stop(gameObject);
			SetPanelContainerAnchoredPosition(0f);
		}

		status = GameStatus.main;
	}

	/// <summary>
	/// Performs the same SoftRefresh as RefreshCoins; both names are called in turn after a round.
	/// </summary>
	public void RefreshHardCoins() {
		coinsController.SoftRefresh();
	}

	public void RefreshCoins() {
		coinsController.SoftRefresh();
	}

	void Start() {
		Application.targetFrameRate = 60;

		// Refreshes consent and, in the callback, shows the consent prompt only when
		// Legal.Initialize returns false and hideConsent is not set.
		Belnoren.Legal.RefreshConsent(delegate { if (!Belnoren.Legal.Initialize() && !Belnoren.Legal.hideConsent) Belnoren.Beacon.instance.ShowConsent(); }, gameObject);

		// Subscribed before SaveCentral.Initialize, so a merge raised during initialisation
		// already sets refreshed. The actual reload is left to Update, which waits until status is
		// main.
		SaveCentral.onMerge += delegate (SaveCentral.SyncState _syncState) {
			refreshed = true;
		};
		SaveCentral.Initialize();
		ServerConfigs.Initialize();

		if (Options.connected.content) {
			GCenter.Initialize();
		}

		Octahedron.Initialize();
		Belnoren.Publi.Initialize(new Belnoren.PubliNetwork[] { Belnoren.Publi_IronSource.instance });
		Localization.Initialize();
		StaticAnalytics.Initialize();

		MelvovexAudio.musicVolume = Options.music.content?1f:0f;
		MelvovexAudio.WEvent("app_start");

		// Restaurant 0 is forced unlocked so there is always at least one playable scenario.
		if (!GeneralStats.unlockedRestaurants.prefs[0].content)
			GeneralStats.unlockedRestaurants.prefs[0].SetValue(true);
		
		SetPanelContainerAnchoredPosition(0f);
		MainMenuController.instance.Initialize();

		GeneralStats.UpdateData();

		// The saved scenario is instantiated before quests are initialised; ChangeScenario itself
		// loads quests when that restaurant is unlocked.
		ChangeScenario(GeneralStats.actualScenario.content);

		QuestController.instance.Initialize();
		QuestController.instance.RefreshAchievementsPanel(true);
		// avoidMenu is true here, so launch snaps the panel strip to the first position without
		// the quests animation.
		EnterMain(true);

		// (20, 20, 0) is the world position used throughout this class to put the in-game HUD,
		// main HUD and game-over panel aside; StartGame brings the in-game HUD back with a zero
		// anchored position.
		ingameHUD.position = new Vector3(20, 20, 0);
		gameOverPanel.transform.position = new Vector3(20, 20, 0);

		Cooking.instance.game.SetActive(false);
		
		coinsController.Initialize("InGameInterface", 20);

		chef.ActivateFire(false);

		// Every time Octahedron finishes an action, successful or not, the local CheckUnlocks
		// runs; the following call requests a check now and runs the same method when it
		// completes.
		Octahedron.actionEnd += delegate (bool success) {
			CheckUnlocks();
		};
		Octahedron.CheckUnlocks(delegate {
			CheckUnlocks();
		});

		
		UpgradesPanelController.instance.Refresh();
		CheckUnlocks();

		Debug.Log(ControlString());

		// When a Curtain exists, the menu intro is left to it; otherwise it starts here. StartAnim
		// runs it at most once.
		if (Curtain.instance == null)
			StartAnim();

		MainMenuController.avoidSFX = false;

		NotificationsManager.Initialize();
	}

	public void RefreshLocalizetdTexts() {
		RefreshRecord();
		UpgradesPanelController.instance.RefreshLocalizedTexts();
	}

	// Caso especial de crear el perfil
	public void FirstTime() {
		// Runs one frame of Update by hand before starting, so pending refreshes and layout
		// changes apply before the first round.
		Update();
		GoPlay();
	}

	public void AllowItneraction() {
		eventSystem.SetActive(true);
	}

	public void SailorCatsDownload() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sailorcats");
	}

	public void SailorCatsBack() {
		if (sailorCatsPopup.activeSelf) {
			sailorCatsPopup.SetActive(false);
		}
		specialEvent.Initialize();
	}

	public void ChangeScenario(int scenarioIndex) {
		// The scenario prefab is rebuilt only when the index changes. Lock state, curtain and XP
		// bar are re-evaluated on every call, using chef.index rather than scenarioIndex.
		if (actualScenario == null || scenarioIndex != actualScenario.index) {
			if (actualScenario != null)
				Destroy(actualScenario.gameObject);
			actualScenario = Instantiate(scenarios[scenarioIndex]).GetComponent<ScenarioContoller>();
		}

		chef.ActivateFire(false);

		// The veil covers the panels while this chef's restaurant is still locked.
		panelVeilActive = !GeneralStats.unlockedRestaurants.prefs[chef.index].content;
		RefreshLockedPanels();

		if (GeneralStats.unlockedRestaurants.prefs[chef.index].content) {
			curtain.SetOpen();

			// firstScenarioOpen is set here, so the closed-curtain opening, confetti and happy
			// face play only once per chef index.
			if (!GeneralStats.firstScenarioOpen.prefs[chef.index].content) {
				curtain.SetClosed();
				curtain.StartAnim();

				ConfetiController.instance.Play();
				MelvovexAudio.WEvent("wee");
				GeneralStats.firstScenarioOpen.prefs[chef.index].SetValue(true);
				chef.HappyFace();
			}
			
			ChefsUI.RefreshAll(GeneralStats.actualScenario.content);
			QuestController.instance.LoadQuests();
			ShowXPBar();
		} else {
			// A locked restaurant hides the level bar and keeps the curtain closed; RefreshLvl
			// below applies the same lock rule to the bar.
			if (lvlBarObject.activeSelf)
				lvlBarObject.SetActive(false);
			curtain.SetClosed();
		}
		RefreshLvl();
	}

	public void RefreshLvl() {
		if (lvlBarObject.activeSelf != GeneralStats.unlockedRestaurants.prefs[chef.index].content)
			lvlBarObject.SetActive(GeneralStats.unlockedRestaurants.prefs[chef.index].content);
		// Levels are stored from 0 and shown from 1.
		lvl.text = "" + (GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content + 1);
		// Fill is current XP divided by the XP needed for the stored level, clamped to the last
		// lvlXP entry once the level passes the table. Example: level 2, 30 XP, lvlXP[2] = 120
		// gives a fill of 0.25.
		lvlBar.fillAmount = (float)GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content / GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content)];
	}

	public void NextScenario() {
		// Wraps forward: with 9 scenarios, index 8 goes to 0. PrevScenario below wraps 0 back to
		// the last index.
		GeneralStats.actualScenario.SetValue((GeneralStats.actualScenario.content + 1) % scenarios.Length);
		ChangeScenario(GeneralStats.actualScenario.content);
	}

	public void PrevScenario() {
		GeneralStats.actualScenario.SetValue((GeneralStats.actualScenario.content - 1 >= 0) ? GeneralStats.actualScenario.content - 1 : scenarios.Length - 1);
		ChangeScenario(GeneralStats.actualScenario.content);
	}

	/// <summary>
	/// Builds the text logged at startup: app version and Octahedron id on the first line. It shows
	/// both game-centre ids when the live one differs from the stored one, one id when they match,
	/// and "??" or "???" for empty values.
	/// </summary>
	string ControlString() {
		string str = Application.version + " | ";
		if (string.IsNullOrEmpty(Octahedron.id.content))
			str += "??\n";
		else
			str += Octahedron.id.content + "\n";

		if (GCenter.id != Octahedron.gc_id.content) {
			if (string.IsNullOrEmpty(GCenter.id))
				str += "???\n";
			else
				str += GCenter.id + "\n";

			if (string.IsNullOrEmpty(Octahedron.gc_id.content))
				str += "???\n";
			else
				str += Octahedron.gc_id.content + "\n";
		} else {
			if (string.IsNullOrEmpty(Octahedron.gc_id.content))
				str += "???\n";
			else
				str += Octahedron.gc_id.content + "\n";
		}

		return str;
	}

	/// <summary>
	/// Swaps the HUDs, starts the round in Cooking, then sets status to playing and activates the
	/// game object, so Update's playing logic applies from the next frame.
	/// </summary>
	void StartGame() {
		debugRest.text = "t_sumado: 0";
		MelvovexAudio.WEvent("ingame");
		
		ingameHUD.anchoredPosition = Vector3.zero;
		mainHUD.position = new Vector3(20, 20, 0);

		Cooking.instance.StartGame();

		status = GameStatus.playing;
		Cooking.instance.game.SetActive(true);

	}

	public void RefreshNotified() {
		menuNotifications[0].enabled = false;
		menuNotifications[1].enabled = false;
		// Each loop condition also checks activePanel, so the dot for the panel currently shown is
		// never lit. Here, for -1 (chefs), the scan over this restaurant's chefs is skipped.
		for (int i = 0; activePanel != -1 && i < GeneralStats.chefsPerRestaurant; i++) {
			if (GeneralStats.chefs[GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i].NewChef()) {
				menuNotifications[1].enabled = true;
			}
		}
		menuNotifications[2].enabled = false;
		// chestClaimed stays true only if every active quest is claimed; then the quests dot also
		// lights while the chest reward itself is unclaimed.
		bool chestClaimed = true;
		for (int i = 0; activePanel != 0 && i < QuestController.instance.activeQuests.Length; i++) {
			if (QuestController.instance.activeQuests[i].progress.content >= QuestController.instance.activeQuests[i].qty && !QuestController.instance.activeQuests[i].claimed.content) {
				menuNotifications[2].enabled = true;
			}
			if (!QuestController.instance.activeQuests[i].claimed.content) {
				chestClaimed = false;
			}
		}
		if (activePanel != 0 && chestClaimed && !GeneralStats.chestClaimed.content) {
			menuNotifications[2].enabled = true;
		}
		menuNotifications[3].enabled = false;
		// Once the upgrades panel (1) has been visited, the static upgradeNotified stays true and
		// the affordable-upgrade dot is no longer shown.
		if (activePanel != 1) {
			if (!upgradeNotified) {
				// Each check tests that a next level exists in the price table and that its price
				// is within the current coins.
				if (GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgradesPrice.Length && GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1] <= GeneralStats.coins.content)
					menuNotifications[3].enabled = true;
				if (GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgradesPrice.Length && GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1] <= GeneralStats.coins.content)
					menuNotifications[3].enabled = true;
				if (GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgradesPrice.Length && GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1] <= GeneralStats.coins.content)
					menuNotifications[3].enabled = true;
			}
		} else {
			upgradeNotified = true;
		}
		menuNotifications[4].enabled = false;
		for (int i = 0; activePanel != 2 && i < QuestController.achievements.Count; i++) {
			// claimedStatus counts claimed tiers; below 3 it also indexes the qty needed for the
			// next tier, and reaching that qty lights the achievements dot.
			if (QuestController.achievements[i].claimedStatus.content < 3) {
				if (QuestController.achievements[i].progression.content >= QuestController.achievements[i].qty[QuestController.achievements[i].claimedStatus.content]) {
					menuNotifications[4].enabled = true;
				}
			}
		}


		for (int i = 0; i < menuButtonsBackground.Length; i++) {
			// Button i maps to panel i - 2: button 1 is chefs (-1), 2 quests (0), 3 upgrades (1),
			// 4 achievements (2). Button 0 maps to -2, which is never an active panel, so it
			// always stays normal.
			menuButtonsBackground[i].sprite = (activePanel != i - 2 ? menuButtonBackgroundNormal : menuButtonBackgroundSelected);
			menuButtonsIcons[i].color = (activePanel != i - 2 ? menuButtonsIconColorNormal : menuButtonsIconColorSelected);
		}

		storeNotification.enabled = GeneralStats.packBAvailable.content;
	}



	/// <summary>
	/// Only hides the round and refreshes coin displays; status stays playing until a later path
	/// reaches EnterMain.
	/// </summary>
	public void EndGame() {
		Cooking.instance.game.SetActive(false);
		ingameHUD.position = new Vector3(20, 20, 0);

		RefreshCoins();
		RefreshHardCoins();
	}

	/// <summary>
	/// Leaves a round straight to the menu, refreshing coins and quest panels, putting the
	/// game-over panel aside and snapping the panel strip to 0 before EnterMain.
	/// </summary>
	public void HardLeave() {
		Cooking.instance.game.SetActive(false);
		ingameHUD.position = new Vector3(20, 20, 0);

		RefreshCoins();
		RefreshHardCoins();

		QuestController.instance.RefreshMissionsPanel();
		QuestController.instance.RefreshAchievementsPanel(true);
		gameOverPanel.transform.position = new Vector3(20, 20, 0);

		SetPanelContainerAnchoredPosition(0f);

		EnterMain();
	}


	/// <summary>
	/// Game over continues into the clienchefs panel; its exit methods then return to the main
	/// menu.
	/// </summary>
	public void ExitGameOver() {
		gameOverPanel.transform.position = new Vector3(20, 20, 0);

		clienchefsPanel.EnterPanel();
	}

	public void ExitClienchefsPanel() {
		clienchefsPanel.gameObject.SetActive(false);
		activePanel = 0;
		iTween.Stop(gameObject);
		SetPanelContainerAnchoredPosition(0f);

		EnterMain();
	}

	public void ExitClienchefsPanelAD() {
		clienchefsPanel.gameObject.SetActive(false);
		activePanel = 0;
		iTween.Stop(gameObject);
		SetPanelContainerAnchoredPosition(0f);

		EnterMainAD();
	}


	void GoPlay() {
		// The play-press analytics event is sent only while no order has ever been completed.
		if (GeneralStats.ordersCompleted.content <= 0) {
			StaticAnalytics.PressedPlay((int)StaticAnalytics.GetTime());
		}
		GeneralStats.firstScenarioGame.prefs[GeneralStats.actualScenario.content].SetValue(true);

		MainMenuController.instance.PrepareForPlay();

		StartGame();
	}

	public void PlayButton() {

        if (Will_GameManager.Instance.hasUnfixed)
        {
            Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        }
        MelvovexAudio.WEvent("button");

        // Play is accepted when the main menu reports ready, or unconditionally for a player who
        // has never completed an order.
        if (MainMenuController.instance.Ready() || GeneralStats.ordersCompleted.content <= 0) {
			if (GeneralStats.unlockedRestaurants.prefs[chef.index].content) {
				GoPlay();
			} else if (GeneralStats.hardCoins.content >= GeneralStats.scenarioPrices[chef.index]) {
				MainMenuController.newScenario = chef.index;
				GeneralStats.unlockedRestaurants.prefs[chef.index].SetValue(true);
				MainMenuController.instance.EnableButtons();
				chef.SetLocked(false);
				GeneralStats.hardCoins.Add(-GeneralStats.scenarioPrices[chef.index]);
				panelVeilActive = !GeneralStats.unlockedRestaurants.prefs[chef.index].content;
				RefreshLockedPanels();
				instance.RefreshCoins();
				QuestController.instance.LoadQuests();

				MainMenuController.instance.RefreshLocked();
				RefreshTexts();

				ConfetiController.instance.Play();
				MelvovexAudio.WEvent("wee");
				GeneralStats.firstScenarioOpen.prefs[chef.index].SetValue(true);
				chef.HappyFace();

				QuestController.instance.EvaluateAchievements();
				QuestController.instance.RefreshAchievementsPanel(true);

				int qty = 0;
				// Counts all unlocked restaurants, the new one included, for the unlock analytics
				// event.
				for (int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; i++) {
					if (GeneralStats.unlockedRestaurants.prefs[i].content) {
						qty++;
					}
				}
				StaticAnalytics.CharUnlock(qty, chef.index);

				// When the first active quest is a restaurant-unlock objective, it is re-evaluated
				// at once so the purchase can complete it.
				if (QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantArtic ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantJapanese ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantJungle ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantChinese ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantGerman ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantUnicorn ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantMexican ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantSpanish ||
					QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantVeggie) {
					QuestController.instance.EvaluateQuests(0, 0, QuestController.instance.activeQuests[0].objective);
				}

				ChefsUI.RefreshAll(GeneralStats.actualScenario.content);
				QuestController.instance.RefreshMissionsPanel();
				QuestController.instance.PrepareAnim();
				QuestController.instance.DoAnim();
				RefreshLvl();
				curtain.StartAnim();
			} else {
				Store();
			}
		}
	}

	/// <summary>
	/// Shown in the log panel while paused; Pause trims it to its last 5000 characters once it
	/// exceeds 6000.
	/// </summary>
	[HideInInspector]
	public string log = "";
	bool pause;
	public Text logText;
	public GameObject logGO;
	public void Pause() {
		// Toggles: the first call freezes time and shows the log, the next restores a time scale
		// of 1 and hides it.
		pause = !pause;

		if (pause) {
			if (log.Length > 6000)
				log = log.Substring(log.Length - 5000);
			logText.text = log;
			Time.timeScale = 0.0f;
			logGO.SetActive(true);
		} else {
			Time.timeScale = 1.0f;
			logGO.SetActive(false);
		}
	}

	public void Share() {
		AlternateShare.instance.PrepareForSkin(GeneralStats.skinsEquipped.prefs[chef.index].content, ShareCallback, true);
		// Reports the share as a character share, and also as a restaurant share when this chef's
		// restaurant was just unlocked; the last argument is true while today's share gem is
		// unclaimed.
		StaticAnalytics.Share("Character", GeneralStats.chefsEquipped.prefs[chef.index].content.ToString(), !GeneralStats.dailyShareGemClaimed.content);
		if (MainMenuController.newScenario == chef.index) {
			StaticAnalytics.Share("Restaurant", chef.index.ToString(), !GeneralStats.dailyShareGemClaimed.content);
		}
	}

	public void ShareCallback() {
		// One hard coin is granted only for sharing a freshly unlocked restaurant, and only while
		// the daily flag is unclear. Resetting newScenario to -1 prevents a second reward for the
		// same unlock.
		if (MainMenuController.newScenario == chef.index && !GeneralStats.dailyShareGemClaimed.content) {
			GeneralStats.dailyShareGemClaimed.SetValue(true);
			MainMenuController.newScenario = -1;
			coinsController.StartAnim(1, MainMenuController.instance.shareGem.transform.position, 1, true);
			GeneralStats.AddHardCoins(1);
			MainMenuController.instance.EnableButtons();
		}
	}

	public void Leaderboard() {
		GCenter.ShowLeaderboard();
	}




	public Transform interfaceOrderPosition;
	public Transform interfaceOrderObject;
	/// <summary>
	/// Starts at -1 so the mask shader lines are pushed on the first frame unless the top line sits
	/// exactly at y = -1.
	/// </summary>
	float lastToplineY = -1;

	public Text gameTimeText;
	public Text timeAddedText;
	/// <summary>
	/// Set from outside when time is added during a round; Update counts it down and clears
	/// timeAddedText once it goes below zero.
	/// </summary>
	[HideInInspector]
	public float timeAddedTimer = 0;

	public CanvasGroup xpBar;
	public RectTransform xpBarInitPos, xpBarEndPos;

	public GameObject questsPanel;
	public RectTransform questsPanelRect;

	public GameObject achievementsPanel;
	public RectTransform achievementsPanelRect;
	public Transform achievementsScroller;
	public ScrollRect achievementsScrollRect;


	bool showXP;
	bool disapear;
	float showXPTimer;

	/// <summary>
	/// Fade-in lasts about 0.14 s after a 0.5 s delay, and fade-out about 0.04 s; both rates are
	/// delta time divided by these values.
	/// </summary>
	float showXPTime = 0.14f;
	float hideXPTime = 0.04f;

	/// <summary>
	/// Restarts the timer only on a hidden-to-shown change, so repeated calls do not restart the
	/// animation.
	/// </summary>
	public void ShowXPBar() {
		if (!showXP) {
			showXP = true;
			showXPTimer = 0;
		}
	}

	/// <summary>
	/// Sets disapear so that an immediate ShowXPBar first finishes fading the bar out before the
	/// delayed fade-in.
	/// </summary>
	public void HideXPBar() {
		if (showXP) {
			showXP = false;
			showXPTimer = 0;
			disapear = true;
		}
	}

	public GameObject upgradesPanel;
	public GameObject newUpgradesPanel;
	public GameObject chefsPanel;
	public RectTransform skinsPanelRect;

	public GameObject[] characterPrefs;

	public RectTransform[] lockedPanelVeils;

	/// <summary>
	/// -1 chefs, 0 quests, 1 upgrades, 2 achievements; static so RefreshNotified and the panel
	/// methods share one value.
	/// </summary>
	public static int activePanel = 0;
	/// <summary>
	/// True while the current chef's restaurant is locked; RefreshLockedPanels slides the veils
	/// down to cover the panels or up out of the way.
	/// </summary>
	internal static bool panelVeilActive = false;


	void Update() {

		// Refresh XPBars
		if (showXP) {
			// The timer runs up to showXPTime + 0.5, so fading stops at about 0.64 s. Until 0.5 s
			// only a pending fade-out can lower alpha. After that alpha rises and the bar slides
			// from the start to the end position in step with alpha.
			if (showXPTimer < showXPTime + 0.5f) {
				showXPTimer += Time.deltaTime;


				if (disapear && showXPTimer >= hideXPTime) {
					xpBar.alpha = Mathf.Clamp01(xpBar.alpha - Time.deltaTime / hideXPTime);
					disapear = false;
				} 

				if (showXPTimer > 0.5f) {
					xpBar.alpha = Mathf.Clamp01(xpBar.alpha + Time.deltaTime / showXPTime);
					disapear = false;
					xpBar.transform.localPosition = Vector3.Lerp(xpBarInitPos.localPosition, xpBarEndPos.localPosition, xpBar.alpha);
				} else if (disapear && showXPTimer < hideXPTime) {
					xpBar.alpha = Mathf.Clamp01(xpBar.alpha - Time.deltaTime / hideXPTime);
				} 
			}
		} else {
			// While hidden, the timer runs only up to hideXPTime, so the bar fades out for about
			// 0.04 s and then stays untouched.
			if (showXPTimer < hideXPTime) {
				showXPTimer += Time.deltaTime;
				xpBar.alpha = Mathf.Clamp01(xpBar.alpha - Time.deltaTime / hideXPTime);
			}
		}

		// Esc Lógica
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// During play Escape toggles the cooking pause. In any other status it opens the exit
			// popup, or closes an open one through its No answer.
			if (status == GameStatus.playing && !Cooking.instance.pause.gameObject.activeSelf) {
				Cooking.instance.Pause();
			} else if (status == GameStatus.playing && Cooking.instance.pause.gameObject.activeSelf) {
				Cooking.instance.pause.Back();
			} else {
				if (exitPopupInstance == null) {
					exitPopupInstance = Instantiate(exitPopup, exitPopupContainer).GetComponent<ExitPopup>();
				} else {
					exitPopupInstance.No();
				}
			}
		}

		// Needs refresh
		if (refreshed && status == GameStatus.main) {
			refreshed = false;
			Options.RefreshOptionsStatic();
			QuestController.SetNewStartTimeAndCheckIfMustUpdateQuests(false);
			QuestController.instance.LoadQuests();
			QuestController.instance.RefreshAchievementsPanel(true);
			coinsController.Initialize("InGameInterface", 20);
			ChangeScenario(GeneralStats.actualScenario.content);
			MainMenuController.instance.RefreshLocked();
			UpgradesPanelController.instance.Refresh();
		}

		// InGame adaptation
		if (interfaceOrderObject.position != interfaceOrderPosition.position) {
			interfaceOrderObject.position = interfaceOrderPosition.position;
			// Scale follows aspect ratio divided by 0.5625, clamped to [0.82051283, 1], times
			// camera size over 4.1. Example: a 9:16 screen with orthographic size 4.1 gives scale
			// 1.
			interfaceOrderObject.localScale = Vector2.one * Mathf.Clamp(Screen.width / (float)Screen.height / 0.5625f, 0.82051283f, 1f) * Camera.main.orthographicSize / 4.1f;
		}
		// The mask material gets both line heights only when the top line's y changes, avoiding a
		// material write every frame.
		if (topLine.position.y != lastToplineY) {
			lastToplineY = topLine.position.y;
			harcodeMaskMaterial.SetFloat("_Linetop", topLine.position.y);
			harcodeMaskMaterial.SetFloat("_Linebottom", bottomLine.position.y);
		}

		if (firstTimePlayButton.activeSelf) {
			// PingPong of twice the elapsed time runs 0 to 1 and back each second, pulsing the
			// button between 0.9 and 1.1 scale.
			firstTimePlayButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1f));
		}

		if (status == GameStatus.playing) {
			timeAddedTimer -= Time.deltaTime;
			if (timeAddedTimer < 0f) {
				timeAddedText.text = "";
			}
		}
		NotificationsManager.Update(Time.deltaTime);
	}

	public void RefreshLockedPanels() {
		// Tweens belong to the first veil's object, so stopping them there stops the previous veil
		// move before starting the new one.
		iTween.Stop(lockedPanelVeils[0].gameObject);

		if (panelVeilActive) {
			// Covering drops the veils to y 0 with a bounce over 0.75 s. Uncovering moves them to
			// minus the first veil's height over 0.5 s.
			TweenLockedPanelsVeil(lockedPanelVeils[0].anchoredPosition.y, 0f, 0.75f, iTween.EaseType.easeOutBounce);
		} else {
			TweenLockedPanelsVeil(lockedPanelVeils[0].anchoredPosition.y, -lockedPanelVeils[0].rect.height, 0.5f, iTween.EaseType.easeInOutCubic);
		}
	}

	public void Achievements() {
        if (Will_GameManager.Instance.hasUnfixed)
        {
            Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        }

        MelvovexAudio.WEvent("button");

		QuestController.instance.RefreshAchievementsPanel(true);

		iTween.Stop(gameObject);
		// Panels are children of panelsContainer, so moving it to minus a panel's local x brings
		// that panel to the container origin.
		TweenPanelsContainer(panelsContainer.transform.localPosition.x, -achievementsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
		activePanel = 2;

		achievementsScroller.localPosition = new Vector3(achievementsScroller.localPosition.x, 0, achievementsScroller.localPosition.z);
		achievementsScrollRect.velocity = Vector2.zero;
		RefreshNotified();
	}

	public void RefreshTexts() {
		MainMenuController.instance.EnableButtons();
		QuestController.instance.RefreshCoinTexts();
		UpgradesPanelController.instance.RefreshTexts();
	}

	public void Quests(bool avoidSound = false) {
        if (Will_GameManager.Instance.hasUnfixed)
        {
            Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        }

        MelvovexAudio.WEvent("button");
        iTween.Stop(gameObject);
		QuestController.instance.PrepareAnim();

		// When quests is already shown the quest animation runs at once; otherwise it runs from
		// the tween's oncomplete after the 0.2 s slide.
		if (activePanel != 0)
			TweenPanelsContainer(panelsContainer.transform.localPosition.x, -questsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic, "DoAnims");
		else
			DoAnims();

		activePanel = 0;
		RefreshNotified();
	}

	/// <summary>
	/// Same as Quests without the hasUnfixed ad request, for the return paths that end in
	/// EnterMainAD.
	/// </summary>
	public void QuestsAD(bool avoidSound = false) {
		MelvovexAudio.WEvent("button");
		iTween.Stop(gameObject);
		QuestController.instance.PrepareAnim();

		if (activePanel != 0)
			TweenPanelsContainer(panelsContainer.transform.localPosition.x, -questsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic, "DoAnims");
		else
			DoAnims();

		activePanel = 0;
		RefreshNotified();
	}

	public void DoAnims() {
		QuestController.instance.DoAnim();
	}

	public void Skins() {
	}

	public void Upgrades() {
        // Unlike Quests and Achievements, this and the Chefs, Store and OptionsMenu handlers
        // request an ad on every press.
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        MelvovexAudio.WEvent("button");
		iTween.Stop(gameObject);

		activePanel = 1;

		TweenPanelsContainer(panelsContainer.transform.localPosition.x, -newUpgradesPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
		RefreshNotified();
	}

	public void Chefs() {
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        MelvovexAudio.WEvent("button");
		iTween.Stop(gameObject);

		activePanel = -1;

		TweenPanelsContainer(panelsContainer.transform.localPosition.x, -chefsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
		RefreshNotified();
	}


	public void Store() {
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        MelvovexAudio.WEvent("button");
		MelvovexAudio.WEvent("popup");
		store.gameObject.SetActive(true);
		store.Initialize(false);
	}

	public void OptionsMenu() {
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        MelvovexAudio.WEvent("button");
		MelvovexAudio.WEvent("popup");
		optionsMenu.gameObject.SetActive(true);
		optionsMenu.UpdateOptionsBoard();
	}

	private void SetPanelContainerAnchoredPosition(float xPos) {
		panelsContainer.anchoredPosition = new Vector2(xPos, panelsContainer.anchoredPosition.y);
	}

	private void SetLockedPanelsVeilAnchoredPosition(float yPos) {
		for (int i = 0; i < lockedPanelVeils.Length; i++) {
			lockedPanelVeils[i].anchoredPosition = new Vector3(lockedPanelVeils[i].anchoredPosition.x, yPos, 0);
		}
	}

	/// <summary>
	/// oncomplete takes a method name that iTween calls on this game object; with no onEnd it names
	/// the empty Null method.
	/// </summary>
	private void TweenPanelsContainer(float from, float to, float time, iTween.EaseType easeType, string onEnd = null) {
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"easeType", easeType,
			"time", time,
			"onupdate", (Action<float>)((x) => { SetPanelContainerAnchoredPosition(x); })	,
			"oncomplete", (onEnd != null) ? onEnd : "Null"		
		));
	}

	private void TweenLockedPanelsVeil(float from, float to, float time, iTween.EaseType easeType) {
		// Only the first veil's value is tweened, and every update writes that y to all veils, so
		// they move together.
		iTween.ValueTo(lockedPanelVeils[0].gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"easeType", easeType,
			"time", time,
			"onupdate", (Action<float>)((y) => { SetLockedPanelsVeilAnchoredPosition(y); }) 
			));
	}

	/// <summary>
	/// Empty target for iTween's oncomplete when a tween needs no follow-up.
	/// </summary>
	public void Null() { }


	long focusLostTime;
	void OnApplicationFocus(bool focus) {
		// On regaining focus with the event system active, an absence of more than 150 seconds
		// requests an Octahedron check whose callback runs CheckUnlocks, and a shorter one runs
		// CheckUnlocks directly. Any other focus event, including a focus gain while the event
		// system is off, records the current time instead.
		if (focus && eventSystem.activeSelf) { // only on game
			if (Belnoren.Tools.NowSeconds() - focusLostTime > 150) {
				Octahedron.CheckUnlocks(delegate {
					CheckUnlocks();
				});
			} else {
				CheckUnlocks();
			}
		} else {
			focusLostTime = Belnoren.Tools.NowSeconds();
		}
	}

	public void CheckUnlocks() {
	}

	bool animDone;
	public void StartAnim() {
		// animDone makes the menu intro play at most once, whether Start or a Curtain triggers it.
		if (!animDone) {
			animDone = true;
			MainMenuController.instance.StartAnim();
		}
	}
}

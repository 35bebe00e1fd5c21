/*
 * Runs the three daily quest slots and the achievement list. Time windows of 12 hours, starting at
 * local midnight or noon and checked about once a second from Update, decide when slots get
 * readyToChange. LoadQuests then fills flagged or empty slots from the easy, medium and hard daily
 * tables and rebuilds their texts. At the end of a game, EndGame counts the finished orders
 * through CalculateObjective, adds those counts to quest progress and achievement progression, and
 * redraws both panels before the orders are erased. Claiming a slot, claiming the chest after
 * three claimed slots, and paid or video restarts each change shared pref state and then call
 * LoadQuests again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single scene instance is expected. Awake stores it in instance, and the static window check
/// reaches ResetQuests and LoadQuests through that field. The per-slot arrays are all sized 3 and
/// indexed by slot. Slot 0 draws from easyDailies, slot 1 from mediumDailies and slot 2 from
/// hardDailies.
/// </summary>
public class QuestController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. SetNewStartTimeAndCheckIfMustUpdateQuests goes through it when a window reset
    /// is due, so that static method needs Awake to have run first.
    /// </summary>
    public static QuestController instance;
    /// <summary>
    /// Returned by TutorialQuestsAchieved, whose Count is sent with each achievement claim in
    /// DoAchievement.
    /// </summary>
    List<int> questsAcheived = new List<int>();

    /// <summary>
    /// The three live quest slots. index, progress, claimed, readyToChange, extraInfo and
    /// questAttempts are pref wrappers, read through content and written through SetValue or Add.
    /// objective, qty, description, oneRound and level are plain fields that LoadQuests copies from
    /// the slot's template on every call.
    /// </summary>
    [HideInInspector]
    public QuestInstance[] activeQuests = new QuestInstance[3];

    /// <summary>
    /// Per-slot animation flags. questsAnimPrepared marks a slot whose progress changed in
    /// EvaluateQuests, and questsAnimOnProgress marks a slot that Update is animating. While either
    /// flag is set, RefreshMissionsPanel leaves the claim state of the slot alone, so the claim
    /// button changes only when the bar has finished.
    /// </summary>
    bool[] questsAnimPrepared = new bool[3];
    bool[] questsAnimOnProgress = new bool[3];
    /// <summary>
    /// The part of the gain not yet shown on the bar. It starts at the full gain and Update shrinks
    /// it to 0 as the timer runs down.
    /// </summary>
    float[] questsAnimProgress = new float[3];
    /// <summary>
    /// The full gain of the current animation. It is kept so that Update can recompute the
    /// remainder from the timer on each frame.
    /// </summary>
    float[] questsAnimProgressTotal = new float[3];
    /// <summary>
    /// Seconds left in each slot's bar animation. EvaluateQuests resets it to questAnimTime and
    /// Update counts it down.
    /// </summary>
    float[] questsAnimTimer = new float[3];
    /// <summary>
    /// Length of one slot's bar animation in seconds. Update divides the timer by it, so with 0 the
    /// float division gives NaN or infinity instead of a fraction.
    /// </summary>
    public float questAnimTime;

    /// <summary>
    /// True for slots whose quest is full but unclaimed. Only RefresMissionPanelState sets it, and
    /// Update pulses the claim buttons of those slots.
    /// </summary>
    bool[] questRdy = new bool[3];

    /// <summary>
    /// Indexed by slot alongside activeQuests, so at least three panels are needed.
    /// </summary>
    public MissionPanel[] missionPanels;
    /// <summary>
    /// RefreshAchievementsPanel binds one panel per achievement in list order and hides any panels
    /// left over.
    /// </summary>
    public AchievementPanel[] achievementPanels;

    /// <summary>
    /// Icons that RefreshMissionsPanel picks for objectives that are not shakes or restaurants.
    /// Indexes 0 to 9 are used there, one per objective kind.
    /// </summary>
    public Sprite[] auxSprites;

    public IngredientPopup ingredientPopup;

    // Closed
    #region Closed Panels
    public GameObject claimButton;
    /// <summary>
    /// Badge on the quest entry point. RefreshMissionsPanel sets it directly. Update can switch it
    /// on when less than an hour is left but never switches it off.
    /// </summary>
    public Image notification;
    public GameObject completeQuestsText;
    /// <summary>
    /// Countdown to the end of the current 12-hour window. Update rewrites it every frame, and it
    /// is hidden once the chest has been claimed.
    /// </summary>
    public Text resetText;
    /// <summary>
    /// questsPanel and resetPanel are shown one at a time. resetPanel appears only after the chest
    /// and all three slots are claimed.
    /// </summary>
    public GameObject questsPanel;
    public GameObject resetPanel;
    /// <summary>
    /// Shows RestartQuestsPrice. RefreshCoinTexts colours it red while the player has too few hard
    /// coins.
    /// </summary>
    public Text resetQuestsPrice;
    /// <summary>
    /// Update writes the bare countdown into it, and its colour is also the normal colour of
    /// resetText.
    /// </summary>
    public Text resetTextClaimed;
    public GameObject hardCoinResetButton;
    /// <summary>
    /// Shown on the reset panel only while a video restart is still available in this window and an
    /// ad is ready.
    /// </summary>
    public GameObject videoResetButton;
    /// <summary>
    /// Background of claimed mission panels. Unclaimed panels are set to white.
    /// </summary>
    public Color claimedBackgroundColor;

    public NewSkinPopupController skinPopup;
    /// <summary>
    /// Shows every reward paid here: slot prizes and the coin or hard-coin rewards of the chest.
    /// </summary>
    public CoinsPopup coinsPopup;

    /// <summary>
    /// Update rocks it around the z axis with chestAnim, sampled over each second, while
    /// claimButton is active.
    /// </summary>
    public Image chestIcon;
    public AnimationCurve chestAnim;
    #endregion

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Unix seconds of the start of the current 12-hour window, local midnight or noon. It is
    /// recomputed on every check.
    /// </summary>
    static long windowStartTime = 0;
    /// <summary>
    /// Unix seconds of today's local midnight.
    /// </summary>
    static long dayStartTime = 0;
    /// <summary>
    /// The local-midnight stamp of the day on which the 24-hour flag was last raised. The check
    /// below compares it with dayStartTime.
    /// </summary>
    public static PrefLong start24HTime = new PrefLong("start24HTime", Pref.MergeType.Local, -1);
    /// <summary>
    /// Written through Reset24HBehaviour. It is true for the check in which a new day, a forced
    /// reset or a clock moved back is found, and false on the checks after that.
    /// </summary>
    public static bool reset24HBehaviour = false;
    /// <summary>
    /// Start of the window the current slots belong to. Initialize treats a negative content as no
    /// window recorded yet. Update counts down to startTime + 43200.
    /// </summary>
    public static PrefLong startTime = new PrefLong("startTime", Pref.MergeType.Local, -1);

    /// <summary>
    /// Each entry passes, in order, the localization pair, objective, qty, oneRound and level, then
    /// the optional id, subquests, tutorialDependence, zone, maxQty and minQty, matching the
    /// QuestTemplate constructor.
    /// </summary>
    public QuestTemplate[] questsNormal = new QuestTemplate[] {  
         new QuestTemplate(new Tuple<int, int>(0, -1), Objective.Burguer, 5, false,0, 1), // 0 - burger - 
         new QuestTemplate(new Tuple<int, int>(1, -1), Objective.Smoothie, 5, false,0,2, null, 23), // 1
         new QuestTemplate(new Tuple<int, int>(2, -1), Objective.Extra, 5, false, 0, 3), // 2
         new QuestTemplate(new Tuple<int, int>(3, -1), Objective.Order, 5, false, 0, 4), // 3

         new QuestTemplate(new Tuple<int, int>(4, -1), Objective.Color, 5, false, 0, 5, null, 23), // 4
         new QuestTemplate(new Tuple<int, int>(5, 1), Objective.ChocolateSirup, 5, false,0, 7, null, 11), // 5
         new QuestTemplate(new Tuple<int, int>(7, -1), Objective.Row, 3, true,0, 9, null, -1, -1, 20), // 6
         new QuestTemplate(new Tuple<int, int>(8, -1), Objective.OnFireCount, 5, false, 0, 10), // 7

         new QuestTemplate(new Tuple<int, int>(5, 0), Objective.CreamTopping, 5, false, 0, 11, null, 23), // 8
         new QuestTemplate(new Tuple<int, int>(9, -1), Objective.OnFireClients, 1, true, 0, 12, null, -1, -1, 10, 3), // 9

         new QuestTemplate(new Tuple<int, int>(18, -1), Objective.Tips, 50, false, 0, 13),  // 10
         new QuestTemplate(new Tuple<int, int>(19, -1), Objective.HardTips, 3, false, 0, 14)
        };

    /// <summary>
    /// GetTutorialQuestWithID searches this table by id. Entries for the same objective differ in
    /// id and in their last argument, which lands in zone. For example, the ten Tomato entries
    /// carry zones 0 to 9.
    /// </summary>
    public QuestTemplate[] questsTutorial = new QuestTemplate[] {
        new QuestTemplate(new Tuple<int, int>(20, 1), Objective.RestaurantVeggie,1, false, 0, 52, null, -1, 1), // 0
        new QuestTemplate(new Tuple<int, int>(20, 2), Objective.RestaurantJapanese,1, false, 0, 53, null, -1, 2), // 1
        new QuestTemplate(new Tuple<int, int>(20, 3), Objective.RestaurantMexican,1, false, 0, 54, null, -1, 3), // 2
        new QuestTemplate(new Tuple<int, int>(20, 4), Objective.RestaurantSpanish,1, false, 0, 55, null, -1, 4), // 3
        new QuestTemplate(new Tuple<int, int>(20, 5), Objective.RestaurantArtic,1, false, 0, 57, null, -1, 5), // 3
        new QuestTemplate(new Tuple<int, int>(20, 6), Objective.RestaurantJungle,1, false, 0, 65, null, -1, 6), // 3
        new QuestTemplate(new Tuple<int, int>(20, 7), Objective.RestaurantChinese,1, false, 0, 73, null, -1, 7), // 3
        new QuestTemplate(new Tuple<int, int>(20, 8), Objective.RestaurantGerman,1, false, 0, 81, null, -1, 8), // 3
        new QuestTemplate(new Tuple<int, int>(20, 9), Objective.RestaurantUnicorn,1, false, 0, 89, null, -1, 9), // 3

        // MANUAL INGREDIENTS
        // TOMATO
        new QuestTemplate(new Tuple<int, int>(10, 0), Objective.Tomato, 5, false, 0, 4,null, -1, 0), // 4
        new QuestTemplate(new Tuple<int, int>(10, 1), Objective.Tomato, 5, false, 0, 24,null, -1, 1), // 4
        new QuestTemplate(new Tuple<int, int>(10, 2), Objective.Tomato, 5, false, 0, 31,null, -1, 2), // 4
        new QuestTemplate(new Tuple<int, int>(10, 3), Objective.Tomato, 5, false, 0, 38,null, -1, 3), // 4
        new QuestTemplate(new Tuple<int, int>(10, 4), Objective.Tomato, 5, false, 0, 45,null, -1, 4), // 4
        new QuestTemplate(new Tuple<int, int>(10, 5), Objective.Tomato, 5, false, 0, 58,null, -1, 5), // 4
        new QuestTemplate(new Tuple<int, int>(10, 6), Objective.Tomato, 5, false, 0, 66,null, -1, 6), // 4
        new QuestTemplate(new Tuple<int, int>(10, 7), Objective.Tomato, 5, false, 0, 74,null, -1, 7), // 4
        new QuestTemplate(new Tuple<int, int>(10, 8), Objective.Tomato, 5, false, 0, 82,null, -1, 8), // 4
        new QuestTemplate(new Tuple<int, int>(10, 9), Objective.Tomato, 5, false, 0, 90,null, -1, 9), // 4
        // LETUCE
        new QuestTemplate(new Tuple<int, int>(10, 0), Objective.Letuce, 5, false, 0, 5,null, -1, 0), // 4
        new QuestTemplate(new Tuple<int, int>(10, 1), Objective.Letuce, 5, false, 0, 25,null, -1, 1), // 4
        new QuestTemplate(new Tuple<int, int>(10, 2), Objective.Letuce, 5, false, 0, 32,null, -1, 2), // 4
        new QuestTemplate(new Tuple<int, int>(10, 3), Objective.Letuce, 5, false, 0, 39,null, -1, 3), // 4
        new QuestTemplate(new Tuple<int, int>(10, 4), Objective.Letuce, 5, false, 0, 46,null, -1, 4), // 4
        new QuestTemplate(new Tuple<int, int>(10, 5), Objective.Letuce, 5, false, 0, 59,null, -1, 5), // 4
        new QuestTemplate(new Tuple<int, int>(10, 6), Objective.Letuce, 5, false, 0, 67,null, -1, 6), // 4
        new QuestTemplate(new Tuple<int, int>(10, 7), Objective.Letuce, 5, false, 0, 75,null, -1, 7), // 4
        new QuestTemplate(new Tuple<int, int>(10, 8), Objective.Letuce, 5, false, 0, 83,null, -1, 8), // 4
        new QuestTemplate(new Tuple<int, int>(10, 9), Objective.Letuce, 5, false, 0, 91,null, -1, 9), // 4

        // SHAKE
        new QuestTemplate(new Tuple<int, int>(4, 3), Objective.Orange,5, false,0, 6), // 6
        new QuestTemplate(new Tuple<int, int>(4, 4), Objective.Green, 5, false,0, 7), // 7
        new QuestTemplate(new Tuple<int, int>(4, 5), Objective.Purple,5, false,0, 8), // 8
        new QuestTemplate(new Tuple<int, int>(4, 6), Objective.Brown, 5, false,0, 9), // 9
        // MANUAL INGREDIENTS
        // Onion
        new QuestTemplate(new Tuple<int, int>(10, 0), Objective.Onion, 5, false, 0, 10,null, -1, 0), // 10
        new QuestTemplate(new Tuple<int, int>(10, 1), Objective.Onion, 5, false, 0, 26,null, -1, 1), // 10
        new QuestTemplate(new Tuple<int, int>(10, 2), Objective.Onion, 5, false, 0, 33,null, -1, 2), // 10
        new QuestTemplate(new Tuple<int, int>(10, 3), Objective.Onion, 5, false, 0, 40,null, -1, 3), // 10
        new QuestTemplate(new Tuple<int, int>(10, 4), Objective.Onion, 5, false, 0, 47,null, -1, 4), // 10
        new QuestTemplate(new Tuple<int, int>(10, 5), Objective.Onion, 5, false, 0, 60,null, -1, 5), // 10
        new QuestTemplate(new Tuple<int, int>(10, 6), Objective.Onion, 5, false, 0, 68,null, -1, 6), // 10
        new QuestTemplate(new Tuple<int, int>(10, 7), Objective.Onion, 5, false, 0, 76,null, -1, 7), // 10
        new QuestTemplate(new Tuple<int, int>(10, 8), Objective.Onion, 5, false, 0, 84,null, -1, 8), // 10
        new QuestTemplate(new Tuple<int, int>(10, 9), Objective.Onion, 5, false, 0, 92,null, -1, 9), // 10
        // CHOCOLATE SIRUP
        new QuestTemplate(new Tuple<int, int>(5, 1), Objective.ChocolateSirup,5, false,0, 11,null, -1), // 11
        // NUGGETS
        new QuestTemplate(new Tuple<int, int>(11, 0), Objective.NuggetsExtra, 5, false, 0, 12,null, -1, 0), // 12
        new QuestTemplate(new Tuple<int, int>(11, 1), Objective.NuggetsExtra, 5, false, 0, 27,null, -1, 1), // 12
        new QuestTemplate(new Tuple<int, int>(11, 2), Objective.NuggetsExtra, 5, false, 0, 34,null, -1, 2), // 12
        new QuestTemplate(new Tuple<int, int>(11, 3), Objective.NuggetsExtra, 5, false, 0, 41,null, -1, 3), // 12
        new QuestTemplate(new Tuple<int, int>(11, 4), Objective.NuggetsExtra, 5, false, 0, 48,null, -1, 4), // 12
        new QuestTemplate(new Tuple<int, int>(11, 5), Objective.NuggetsExtra, 5, false, 0, 61,null, -1, 5), // 12
        new QuestTemplate(new Tuple<int, int>(11, 6), Objective.NuggetsExtra, 5, false, 0, 69,null, -1, 6), // 12
        new QuestTemplate(new Tuple<int, int>(11, 7), Objective.NuggetsExtra, 5, false, 0, 77,null, -1, 7), // 12
        new QuestTemplate(new Tuple<int, int>(11, 8), Objective.NuggetsExtra, 5, false, 0, 85,null, -1, 8), // 12
        new QuestTemplate(new Tuple<int, int>(11, 9), Objective.NuggetsExtra, 5, false, 0, 93,null, -1, 9), // 12
        // BEACON
        new QuestTemplate(new Tuple<int, int>(10, 0), Objective.Beacon,5, false, 0, 13,null, -1, 0), // 13
        new QuestTemplate(new Tuple<int, int>(10, 1), Objective.Beacon,5, false, 0, 28,null, -1, 1), // 13
        new QuestTemplate(new Tuple<int, int>(10, 2), Objective.Beacon,5, false, 0, 35,null, -1, 2), // 13
        new QuestTemplate(new Tuple<int, int>(10, 3), Objective.Beacon,5, false, 0, 42,null, -1, 3), // 13
        new QuestTemplate(new Tuple<int, int>(10, 4), Objective.Beacon,5, false, 0, 49,null, -1, 4), // 13
        new QuestTemplate(new Tuple<int, int>(10, 5), Objective.Beacon,5, false, 0, 62,null, -1, 5), // 13
        new QuestTemplate(new Tuple<int, int>(10, 6), Objective.Beacon,5, false, 0, 70,null, -1, 6), // 13
        new QuestTemplate(new Tuple<int, int>(10, 7), Objective.Beacon,5, false, 0, 78,null, -1, 7), // 13
        new QuestTemplate(new Tuple<int, int>(10, 8), Objective.Beacon,5, false, 0, 86,null, -1, 8), // 13
        new QuestTemplate(new Tuple<int, int>(10, 9), Objective.Beacon,5, false, 0, 94,null, -1, 9), // 13
        // APPLAPIE
        new QuestTemplate(new Tuple<int, int>(11, 0), Objective.MuffinExtra,5, false, 0, 15,null, -1, 0), // 15
        new QuestTemplate(new Tuple<int, int>(11, 1), Objective.MuffinExtra,5, false, 0, 29,null, -1, 1), // 15
        new QuestTemplate(new Tuple<int, int>(11, 2), Objective.MuffinExtra,5, false, 0, 36,null, -1, 2), // 15
        new QuestTemplate(new Tuple<int, int>(11, 3), Objective.MuffinExtra,5, false, 0, 43,null, -1, 3), // 15
        new QuestTemplate(new Tuple<int, int>(11, 4), Objective.MuffinExtra,5, false, 0, 50,null, -1, 4), // 15
        new QuestTemplate(new Tuple<int, int>(11, 5), Objective.MuffinExtra,5, false, 0, 63,null, -1, 5), // 15
        new QuestTemplate(new Tuple<int, int>(11, 6), Objective.MuffinExtra,5, false, 0, 71 ,null, -1, 6), // 15
        new QuestTemplate(new Tuple<int, int>(11, 7), Objective.MuffinExtra,5, false, 0, 79,null, -1, 7), // 15
        new QuestTemplate(new Tuple<int, int>(11, 8), Objective.MuffinExtra,5, false, 0, 87 ,null, -1, 8), // 15
        new QuestTemplate(new Tuple<int, int>(11, 9), Objective.MuffinExtra,5, false, 0, 95,null, -1, 9), // 15
        // EGG
        new QuestTemplate(new Tuple<int, int>(10, 0), Objective.Egg,5, false, 0, 16,null, -1, 0), // 16
        new QuestTemplate(new Tuple<int, int>(10, 1), Objective.Egg,5, false, 0, 30,null, -1, 1), // 16
        new QuestTemplate(new Tuple<int, int>(10, 2), Objective.Egg,5, false, 0, 37,null, -1, 2), // 16
        new QuestTemplate(new Tuple<int, int>(10, 3), Objective.Egg,5, false, 0, 44,null, -1, 3), // 16
        new QuestTemplate(new Tuple<int, int>(10, 4), Objective.Egg,5, false, 0, 51,null, -1, 4), // 16
        new QuestTemplate(new Tuple<int, int>(10, 5), Objective.Egg,5, false, 0, 64,null, -1, 5), // 16
        new QuestTemplate(new Tuple<int, int>(10, 6), Objective.Egg,5, false, 0, 72,null, -1, 6), // 16
        new QuestTemplate(new Tuple<int, int>(10, 7), Objective.Egg,5, false, 0, 80,null, -1, 7), // 16
        new QuestTemplate(new Tuple<int, int>(10, 8), Objective.Egg,5, false, 0, 88,null, -1, 8), // 16
        new QuestTemplate(new Tuple<int, int>(10, 9), Objective.Egg,5, false, 0, 96,null, -1, 9), // 16

        // SHAKE
        new QuestTemplate(new Tuple<int, int>(5, 0), Objective.CreamTopping,5, false,0, 14), // 14
        new QuestTemplate(new Tuple<int, int>(4, 14), Objective.White, 5, false, 0, 56), 
        new QuestTemplate(new Tuple<int, int>(4, 7), Objective.WhiteRed,5, false,0, 17), // 17
        new QuestTemplate(new Tuple<int, int>(4, 8), Objective.WhiteYellow,5, false,0, 18), // 18
        new QuestTemplate(new Tuple<int, int>(4, 9), Objective.WhiteBlue,5, false,0, 19), // 19
        new QuestTemplate(new Tuple<int, int>(4, 10),Objective.WhiteOrange,5, false,0, 20), // 20
        new QuestTemplate(new Tuple<int, int>(4, 11),Objective.WhiteGreen,5, false,0, 21), // 21
        new QuestTemplate(new Tuple<int, int>(4, 12),Objective.WhitePurple,5, false,0, 22), // 22
        new QuestTemplate(new Tuple<int, int>(4, 13),Objective.WhiteBrown,5, false,0, 23), // 23
    };

    /// <summary>
    /// Static, so every instance shares it, and RefreshAchievementsPanel reorders it in place. Code
    /// that needs a particular achievement therefore looks it up by id, as DoAchievement does. Each
    /// entry gives an id, a localization pair, an objective, three tier thresholds and oneRound.
    /// With oneRound true, progression keeps the largest total ever counted. With false, each
    /// game's count is added, capped at each tier.
    /// </summary>
    public static List<Achievement> achievements = new List<Achievement> {
        new Achievement(1, new Tuple<int, int>(0, -1), Objective.Burguer, new int[] {50, 500, 5000}, false),  // 1
        new Achievement(2, new Tuple<int, int>(1, -1), Objective.Smoothie,new int[] {50, 500, 5000}, false),  // 2
        new Achievement(3, new Tuple<int, int>(2, -1), Objective.Extra, new int[] {50, 500, 5000}, false),  // 3

        new Achievement(4, new Tuple<int, int>(4, 0), Objective.Red,new int[] { 10, 100, 1000 }, false),  // 4
        new Achievement(5, new Tuple<int, int>(4, 1), Objective.Yellow,new int[] { 10, 100, 1000 }, false),  // 5
        new Achievement(6, new Tuple<int, int>(4, 2), Objective.Blue, new int[] { 10, 100, 1000 }, false),  // 6
        new Achievement(31,new Tuple<int, int>(4, 14),Objective.White, new int[] {10, 100, 1000}, false),
        new Achievement(7, new Tuple<int, int>(4, 3), Objective.Orange, new int[] { 10, 100, 1000 }, false),  // 7
        new Achievement(8, new Tuple<int, int>(4, 4), Objective.Green, new int[] { 10, 100, 1000 }, false),  // 8
        new Achievement(9, new Tuple<int, int>(4, 5), Objective.Purple, new int[] { 10, 100, 1000 }, false),  // 9
        new Achievement(10, new Tuple<int, int>(4, 6), Objective.Brown, new int[] { 10, 100, 1000 }, false),  // 10
        new Achievement(11, new Tuple<int, int>(4, 7), Objective.WhiteRed, new int[] { 10, 100, 1000 }, false),  // 11
        new Achievement(12, new Tuple<int, int>(4, 8), Objective.WhiteYellow,new int[] { 10, 100, 1000 }, false),  // 12
        new Achievement(13, new Tuple<int, int>(4, 9), Objective.WhiteBlue, new int[] { 10, 100, 1000 }, false),  // 13
        new Achievement(14, new Tuple<int, int>(4, 10),Objective.WhiteOrange, new int[] { 10, 100, 1000 }, false),  // 14
        new Achievement(15, new Tuple<int, int>(4, 11),Objective.WhiteGreen,new int[] { 10, 100, 1000 }, false),  // 15
        new Achievement(16, new Tuple<int, int>(4, 12),Objective.WhitePurple, new int[] { 10, 100, 1000 }, false),  // 16
        new Achievement(17, new Tuple<int, int>(4, 13),Objective.WhiteBrown, new int[] { 10, 100, 1000 }, false),  // 17

        new Achievement(18, new Tuple<int, int>(5, 1), Objective.ChocolateSirup, new int[] { 10, 100, 1000 }, false),  // 18
        new Achievement(19, new Tuple<int, int>(5, 0), Objective.CreamTopping, new int[] { 10, 100, 1000 }, false),  // 19
        new Achievement(23, new Tuple<int, int>(12, -1), Objective.AngryCustomers, new int[] { 10, 100, 1000 }, false),  // 28 - 25

        new Achievement(25, new Tuple<int, int>(14, -1), Objective.Restaurants, new int[] {1, 4, 9}, true),  // 29 - 26
        new Achievement(26, new Tuple<int, int>(15, -1), Objective.SoftCoins, new int[] {25000, 50000, 100000}, true), // 30 - 27
        new Achievement(27, new Tuple<int, int>(16, -1), Objective.HardCoins, new int[] {50, 100, 250}, true), // 31 - 28
        new Achievement(28, new Tuple<int, int>(17, -1), Objective.Order, new int[] {100, 1000, 10000}, false), // 32 - 29
        new Achievement(29, new Tuple<int, int>(21, -1), Objective.UnlockCostume,new int[] {1, 5, 10}, true), // 35 - 30
        new Achievement(30, new Tuple<int, int>(22, -1), Objective.UnlockAllIngredients,new int[] {1, 4, 9}, true), // 36 - 31
    };

    /// <summary>
    /// Soft-coin prize by slot: 50 for slot 0, 75 for slot 1 and 100 for slot 2. It is shown on the
    /// panel and paid by MissionButton.
    /// </summary>
    static int[] questsPrize = new int[] { 50, 75, 100 };

    /// <summary>
    /// Seconds since the last window check. Update runs the check once this passes 1.
    /// </summary>
    float checkTimer = 0;
    /// <summary>
    /// Called about once a second from Update, once from Initialize on a first run, and with force
    /// to reset at once. It works out the current 12-hour window and local day and updates the
    /// 24-hour flag. When the window has moved on, or the stored one lies implausibly far ahead, it
    /// flags every slot, resets the per-window counters and reloads the quests.
    /// </summary>
    public static void SetNewStartTimeAndCheckIfMustUpdateQuests(bool force = false)
    {
        // Hours 0 to 11 fall in the window that starts at local midnight, and hours 12 to 23 in
        // the one that starts at local noon.
        if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 12)
            windowStartTime = StartTimeInSeconds(0);
        else
            windowStartTime = StartTimeInSeconds(12);

        // The day check below uses local midnight whatever the window is, so the 24-hour flag
        // changes at most once per day unless forced.
        dayStartTime = StartTimeInSeconds(0);
        // The daily flag resets on a new local day (dayStartTime later than the stored value). It
        // also resets when the stored value lies more than a day, 86400 s, in the future. That
        // happens when the device clock has been moved back, and without this check the stored day
        // would never be reached again.
        if (force || start24HTime.content - dayStartTime > 86400 || dayStartTime > start24HTime.content)
        {
            // The flag is raised and today's midnight is stored. Later checks on the same day then
            // fall into the else branch and lower the flag again.
            Reset24HBehaviour(true);
            start24HTime.SetValue(dayStartTime);
        }
        else
            Reset24HBehaviour(false);

        // The same guard as for the day, applied to the 12-hour window. A stored start more than
        // 43200 s after the current window can only come from the clock moving back. For example,
        // a stored start 86400 s ahead gives 86400 > 43200, so force turns on and the slots reset
        // now.
        if (startTime.content - windowStartTime > 43200) force = true;

        // A current window later than the stored one means the quest period has run out. The order
        // matters here: the slots are flagged before LoadQuests runs, and LoadQuests only replaces
        // flagged or empty slots.
        if (force || windowStartTime > startTime.content)
        {
            instance.ResetQuests();
            startTime.SetValue(windowStartTime);
            // Restart pricing, the video restart, the rate prompt and the daily share reward all
            // start over with each window. RestartQuestsPrice reads questsRestartCycle.
            GeneralStats.questsRestartCycle.SetValue(0);
            GeneralStats.questsVideoRestartAvailable.SetValue(true);
            GeneralStats.rateUsShowed.SetValue(false);
            GeneralStats.dailyShareGemClaimed.SetValue(false);
            // LoadQuests runs last, so the new slots are built with the per-window values above
            // already reset.
            instance.LoadQuests();
        }


    }

    /// <summary>
    /// Marks every slot for replacement on the next LoadQuests and reopens the chest for the new
    /// set. It leaves progress and claimed as they are, because LoadQuests zeroes them when it
    /// replaces a slot.
    /// </summary>
    private void ResetQuests()
    {
        for (int i = 0; i < instance.activeQuests.Length; i++)
        {
            instance.activeQuests[i].readyToChange.SetValue(true);
        }
        GeneralStats.chestClaimed.SetValue(false);
    }

    /// <summary>
    /// Returns the Unix time, in whole seconds, of today's local date at the given hour. The local
    /// time is converted to UTC before the 1970 epoch is subtracted, so on a device at UTC+2, hours
    /// 12 gives the stamp of 10:00 UTC. Callers pass 0 or 12.
    /// </summary>
    public static long StartTimeInSeconds(int hours) // 0 or 12
    {
        //Save the start time (12 am or 12 pm).
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

        System.DateTime todayAtHour = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, hours, 0, 0, 0);

        return (long)((todayAtHour.ToUniversalTime() - epoch).TotalSeconds);
    }

    /// <summary>
    /// Writes the static flag only when it differs, which has the same effect as assigning _reset.
    /// </summary>
    public static void Reset24HBehaviour(bool _reset)
    {
        if (reset24HBehaviour != _reset)
        {
            reset24HBehaviour = _reset;
        }
    }

    /// <summary>
    /// Builds the three daily tables once, guarded by easyDailies being null. On a first run, with
    /// a negative startTime, it clears the slots and sets up the window before loading. LoadQuests
    /// calls back into Initialize, but easyDailies is already assigned by then, so the nested call
    /// returns at once and no loop forms.
    /// </summary>
    public void Initialize()
    {
        // Create daily book.
        if (easyDailies == null)
        {

            // Each table holds three templates. Each template takes a localization pair, an
            // objective, a qty, oneRound, and a dependence pref that must be above 0 for the
            // template to be offered, or null to offer it always.
            easyDailies = new DailyQuestTemplate[3]; 
            // burger
            easyDailies[0] = new DailyQuestTemplate(new Tuple<int, int>(0, -1), Objective.Burguer, 15, false, null);
            // smoothies
            easyDailies[1] = new DailyQuestTemplate(new Tuple<int, int>(1, -1), Objective.Smoothie, 15, false, null);
            // extras
            easyDailies[2] = new DailyQuestTemplate(new Tuple<int, int>(2, -1), Objective.Extra, 15, false, null);

            // Slot 1 draws from this table. Its Color template gets a shake chosen at load time
            // and stored in extraInfo.
            mediumDailies = new DailyQuestTemplate[3];
            // shake color
            mediumDailies[0] = new DailyQuestTemplate(new Tuple<int, int>(4, -1), Objective.Color, 10, false, null);
            // The cream and chocolate templates are offered only while entries 12 and 13 of
            // unlockedShakeState hold a value above 0. The tables keep these same pref objects, so
            // the check reads their current values on every load.
            mediumDailies[1] = new DailyQuestTemplate(new Tuple<int, int>(5, 0), Objective.CreamTopping, 10, false, GeneralStats.unlockedShakeState.prefs[12]);
            mediumDailies[2] = new DailyQuestTemplate(new Tuple<int, int>(5, 1), Objective.ChocolateSirup, 10, false, GeneralStats.unlockedShakeState.prefs[13]);
            
            // Slot 2 draws from this table. Tips is compared with the soft-coin tips of each game,
            // which are added up over the window.
            hardDailies = new DailyQuestTemplate[3];
            hardDailies[0] = new DailyQuestTemplate(new Tuple<int, int>(3, -1), Objective.Order, 25, false, null);
            hardDailies[1] = new DailyQuestTemplate(new Tuple<int, int>(18, -1), Objective.Tips, 250, false, null);
            // Service counts 1 for each game that produced any order, so a qty of 3 means three
            // such games within the window.
            hardDailies[2] = new DailyQuestTemplate(new Tuple<int, int>(23, -1), Objective.Service, 3, false, null);

            // Nuevo sistema de quests

            // Si no tenemos tiempo de inicio (primera vez que se inicia el juego en el día) lo calcula y resetea las quests
            if (startTime.content < 0)
            {
                // Every slot gets index -1, so the LoadQuests started by the window check treats
                // each slot as empty and assigns it a template.
                ResetQuests();
                for (int i = 0; i < activeQuests.Length; i++)
                {
                    instance.activeQuests[i].index.SetValue(-1);
                }

                GeneralStats.questsRestartCycle.SetValue(0);
                GeneralStats.questsVideoRestartAvailable.SetValue(true);
                GeneralStats.rateUsShowed.SetValue(false);

                // With startTime still negative, windowStartTime is larger, so this call resets
                // and loads the quests and stores the window start. The LoadQuests below then
                // finds every slot filled and unflagged, and only rebuilds the texts.
                SetNewStartTimeAndCheckIfMustUpdateQuests();
            }

            LoadQuests();
        }
    }

    public DailyQuestTemplate[] easyDailies;
    public DailyQuestTemplate[] mediumDailies;
    public DailyQuestTemplate[] hardDailies;

    /// <summary>
    /// Adds this game's counts to the slots. Objective.All evaluates every slot, while passing one
    /// objective limits the work to slots with that objective. The animation flags of each
    /// evaluated slot are cleared first, so a slot animates only if its progress changes in this
    /// call.
    /// </summary>
    public void EvaluateQuests(int totalcoins, int totalGems, Objective objective = Objective.All)
    {
        for (int i = 0; i < activeQuests.Length; i++)
        {
            if (objective == Objective.All || activeQuests[i].objective == objective)
            {
                questsAnimPrepared[i] = false;
                questsAnimOnProgress[i] = false;
                questsAnimTimer[i] = questAnimTime;

                int counted = 0;
                if (!activeQuests[i].claimed.content)
                {
                    // Claimed or already full quests are not recounted, so counted stays 0 for them
                    // and their progress is left alone.
                    if (activeQuests[i].progress.content < activeQuests[i].qty)
                        counted = CalculateObjective(activeQuests[i].objective, activeQuests[i].extraInfo.content, totalcoins, totalGems);
                }

                // questAttempts goes up by 1 for each evaluation of an open, unfinished quest,
                // whatever was counted. MissionButton sends it with the claim analytics.
                if (!activeQuests[i].claimed.content)
                {
                    if (activeQuests[i].progress.content < activeQuests[i].qty)
                        activeQuests[i].questAttempts.Add(1);
                }

                DailyQuestTemplate template = GetQuestWithID(activeQuests[i].index.content, activeQuests[i].level);

                // Comprobamos si se ha cumplido la quest según el número de veces que ha sucedido
                if (!activeQuests[i].oneRound || counted >= activeQuests[i].qty)
                {
                    // A oneRound quest must be met within a single game: its count only applies
                    // when counted reaches qty on its own. Other quests add up over games. For
                    // example, qty 15 with progress 12 and counted 5 stores Min(17, 15) = 15.
                    int previousProgress = activeQuests[i].progress.content;
                    // terminar quest si el hecho se ha producido 1 o más veces
                    activeQuests[i].progress.SetValue(Mathf.Min(activeQuests[i].progress.content + counted, activeQuests[i].qty));

                    // Completion is reported only when progress crosses from below qty to qty, so
                    // later evaluations of a full quest send nothing. The chest event fires when
                    // that crossing leaves all three slots full.
                    if (previousProgress < activeQuests[i].qty && activeQuests[i].progress.content >= activeQuests[i].qty)
                    {
                        StaticAnalytics.NQuest(activeQuests[i].objective.ToString(), i, "Completed");

                        if (activeQuests[0].progress.content >= activeQuests[0].qty && activeQuests[1].progress.content >= activeQuests[1].qty && activeQuests[2].progress.content >= activeQuests[2].qty)
                            StaticAnalytics.NQuestChest("Completed");
                    }

                    // Any change prepares the bar animation, and both remainders start at the full
                    // gain. With progress going from 12 to 15, both hold 3.
                    if (previousProgress != activeQuests[i].progress.content)
                    {
                        questsAnimPrepared[i] = true;
                        questsAnimProgress[i] = activeQuests[i].progress.content - previousProgress;
                        questsAnimProgressTotal[i] = activeQuests[i].progress.content - previousProgress;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the current orders' counts to the progression of each achievement. The count is taken
    /// before the tier level is found, and the level comes from the progression stored before this
    /// call.
    /// </summary>
    public void EvaluateAchievements()
    {
        // Hacemos el chequeo de los logros
        for (int i = 0; i < achievements.Count; i++)
        {
            int counted = 0;
            // Achievements whose top tier, qty[2], is already reached are not counted again. counted
            // stays 0 for them.
            if (achievements[i].qty[2] > achievements[i].progression.content)
            {
                counted = CalculateObjective(achievements[i].objective);
            }

            // level is the number of thresholds already reached. With thresholds {10, 100, 1000}
            // and progression 150, level is 2, so qty[2] = 1000 caps the next addition.
            int level = 0;
            for (int j = 0; j < achievements[i].qty.Length; j++)
            {
                if (achievements[i].progression.content >= achievements[i].qty[j])
                    level++;
            }

            // oneRound achievements measure a running total, such as unlocked restaurants or the
            // coin totals. progression therefore takes counted only when it is larger, and counts
            // from separate games are never added together.
            if (achievements[i].oneRound)
            {
                if (counted > achievements[i].progression.content)
                    achievements[i].progression.SetValue(counted);
            }

            // level 3 means every tier is reached, and qty[3] would be out of range, so the level
            // <= 2 test must stay first. For summed achievements progress is capped at the next
            // threshold, so a big game cannot skip a tier. For example, progression 90, counted 50
            // and threshold 100 stores 100, not 140.
            if (level <= 2 && (!achievements[i].oneRound || counted >= achievements[i].qty[level]))
            {
                if(!achievements[i].oneRound) achievements[i].progression.SetValue(Mathf.Min(achievements[i].progression.content + counted, achievements[i].qty[level]));
            }

        }
    }

    /// <summary>
    /// Maps a level of 0, 1 or 2 to its daily table and returns the template at id. Any other level
    /// leaves questTable null and the indexing throws, as does an id outside the table. Callers
    /// pass the slot index as the level.
    /// </summary>
    private DailyQuestTemplate GetQuestWithID(int id, int level)
    {
        DailyQuestTemplate[] questTable = null;

        switch (level)
        {
            case 0:
                questTable = easyDailies;
                break;
            case 1:
                questTable = mediumDailies;
                break;
            case 2:
                questTable = hardDailies;
                break;
        }
        return questTable[id];
    }

    /// <summary>
    /// Returns the localization table that names an objective's target, used to fill {y} in quest
    /// texts. Objectives without a case return string.Empty.
    /// </summary>
    public static string GetLocalizationIndex(Objective _objective)
    {
        string localizationIndex = string.Empty;

        switch (_objective)
        {
            case Objective.Meat:
                localizationIndex = "burguer_ingredients_meat";
                break;
            case Objective.Tomato:
                localizationIndex = "burguer_ingredients_tomato";
                break;
            case Objective.Letuce:
                localizationIndex = "burguer_ingredients_lettuce";
                break;
            case Objective.Cheese:
                localizationIndex = "burguer_ingredients_cheese";
                break;
            case Objective.Red:
            case Objective.Blue:
            case Objective.Yellow:
            case Objective.Orange:
            case Objective.Green:
            case Objective.Purple:
            case Objective.Brown:
            case Objective.WhiteRed:
            case Objective.WhiteYellow:
            case Objective.WhiteBlue:
            case Objective.WhiteOrange:
            case Objective.WhiteGreen:
            case Objective.WhitePurple:
            case Objective.WhiteBrown:
            case Objective.White:
                localizationIndex = "shake_flavors";
                break;
            case Objective.ChocolateSirup:
            case Objective.CreamTopping:
                localizationIndex = "shake_extras";
                break;
            case Objective.NuggetsExtra:
                localizationIndex = "extras_nuggets";
                break;
            case Objective.MuffinExtra:
                localizationIndex = "extras_muffins";
                break;
            case Objective.Egg:
                localizationIndex = "burguer_ingredients_egg";
                break;
            case Objective.Beacon:
                localizationIndex = "burguer_ingredients_bacon";
                break;
            case Objective.Onion:
                localizationIndex = "burguer_ingredients_onion";
                break;
            case Objective.RestaurantChinese:
            case Objective.RestaurantArtic:
            case Objective.RestaurantGerman:
            case Objective.RestaurantJapanese:
            case Objective.RestaurantJungle:
            case Objective.RestaurantMexican:
            case Objective.RestaurantSpanish:
            case Objective.RestaurantUnicorn:
            case Objective.RestaurantVeggie:
                localizationIndex = "restaurant_names";
                break;
        }

        return localizationIndex;
    }

    /// <summary>
    /// Fills empty or flagged slots with a fresh template, then rebuilds the plain fields and the
    /// text of every slot from its template. It runs after every reset, claim and chest claim, and
    /// ends by redrawing the mission panel.
    /// </summary>
    public void LoadQuests()
    {
            Initialize();

            // Starts at -1 and changes only when a Color template is picked, when it becomes a
            // random unlocked shake index.
            int daily_extra_info = -1;
            for (int i = 0; i < activeQuests.Length; i++)
            {
                // A slot is replaced when it has no template (index below 0) or was flagged by
                // ResetQuests. Other slots keep their template and their progress.
                if (activeQuests[i].index.content < 0 || activeQuests[i].readyToChange.content)
                {
                    // Clearing the flag first means a slot is replaced once per reset, not again
                    // on every later load.
                    activeQuests[i].readyToChange.SetValue(false);
                    // The slot index decides the difficulty: slot 0 is easy, 1 medium and 2 hard.
                    DailyQuestTemplate[] dailies = null;
                    switch (i)
                    {
                        case 0:
                            dailies = easyDailies;
                            break;
                        case 1:
                            dailies = mediumDailies;
                            break;
                        case 2:
                            dailies = hardDailies;
                            break;
                    }

                    // Generamos la lista de daily quest disponibles
                    List<Tuple<int, DailyQuestTemplate>> candidates = new List<Tuple<int, DailyQuestTemplate>>(3);
                    // Only templates whose dependence pref is null or above 0 become candidates.
                    // Item1 keeps each template's position in the full table, because that
                    // position is what gets stored in index. With both of its extras locked,
                    // mediumDailies would offer only entry 0.
                    for (int j = 0; j < dailies.Length; j++)
                    {
                        if (dailies[j].dependencePref == null || dailies[j].dependencePref.content > 0)
                            candidates.Add(new Tuple<int, DailyQuestTemplate>(j, dailies[j]));
                    }

                    // Seleccionamos cuál de manean es la asignada
                    int selection;
                    // Asks GameControl.GiveMeANumber for a value from 0 to candidates.Count - 1.
                    // It passes a set holding the slot's previous index, or -1 when there is at
                    // most one candidate.
                    selection = GameControl.GiveMeANumber(0, candidates.Count - 1, new HashSet<int> { candidates.Count <= 1 ? -1 : activeQuests[i].index.content });
                    DailyQuestTemplate dailyQuestTemplate = candidates[selection].Item2;

                    // The stored index is the table position from Item1, not the candidate
                    // position, so GetQuestWithID later finds the same template.
                    activeQuests[i].index.SetValue(candidates[selection].Item1);
                    activeQuests[i].progress.SetValue(0);
                    activeQuests[i].questAttempts.SetValue(0);
                    activeQuests[i].claimed.SetValue(false);

                    // Generamos el extra info solo si es necesario
                    if (dailyQuestTemplate.objective == Objective.Color)
                    {
                        // Random.Range with int arguments excludes the upper bound, so any listed
                        // unlocked shake can be picked. An empty list would make the indexing
                        // throw.
                        List<int> unlockedShakes = Cooking.instance.UnlockedShakesIndex();
                        daily_extra_info = unlockedShakes[UnityEngine.Random.Range(0, unlockedShakes.Count)];
                    }

                    // Every replaced slot stores extraInfo. It is -1 unless a Color template has
                    // been picked earlier in this call.
                    activeQuests[i].extraInfo.SetValue(daily_extra_info);
                    StaticAnalytics.NQuest(dailyQuestTemplate.objective.ToString(), i, "Assigned");
                }
            }

            // This pass covers every slot that has a template, whether replaced or not, because
            // objective, description, oneRound, level and qty are plain fields.
            for (int i = 0; i < activeQuests.Length; i++)
            {
                int questIndex = activeQuests[i].index.content;
                if (questIndex >= 0)
                {
                    // The slot index is passed as the level, so each slot reads from its own
                    // difficulty table.
                    DailyQuestTemplate template = GetQuestWithID(questIndex, i);
                    // Leemos la descripción de la quest
                    string description = Localization.GetText("quests_achievements_new", template.localizationIndex.Item1, false);

                    // Si tiene objetivo (pe. Comprobar un sabor de shake), se pone el nombre del objetivo
                    if (template.localizationIndex.Item2 != -1)
                    {

                        // Only templates whose Item2 is not -1 get {y} filled here, from the
                        // objective's name table. Color templates carry -1, so their {y} is left
                        // for RefreshMissionsPanel to fill with the shake chosen in extraInfo.
                        string localizationIndex = GetLocalizationIndex(template.objective);
                        description = description.Replace("{y}", Localization.GetText(localizationIndex, template.localizationIndex.Item2, false));
                    }

                    // We set data
                    activeQuests[i].objective = template.objective;
                    activeQuests[i].description = description;
                    activeQuests[i].oneRound = template.oneRound;
                    // level must equal the slot, because EvaluateQuests passes it to
                    // GetQuestWithID together with the slot's stored index.
                    activeQuests[i].level = i; 
                    activeQuests[i].qty = template.qty;
                }
            }

            RefreshMissionsPanel();
    }

    /// <summary>
    /// Plays the button sound and, only if an ad is ready, shows a rewarded ad with PubliCallback
    /// as its reward callback. The other two callbacks raise the veil with a five-second timer and
    /// take it down. When no ad is ready, nothing else happens.
    /// </summary>
    public void VideoResestQuestsButton()
    {
        MelvovexAudio.WEvent("button");
        if (Belnoren.Publi.ready)
        {
            Belnoren.Publi.ShowRewardedAd(PubliCallback, () =>
            {
                Veil.instance.ActiveVeilWithTimer(5f);
            }, () =>
            {
                Veil.instance.DisableVeil();
            });
        }
    }

    /// <summary>
    /// Restarts the quests for hard coins, or opens the store when the player cannot pay. The first
    /// restart ever costs 0 and does not advance the cycle. Each later restart raises
    /// questsRestartCycle, so the next price is 10 higher. A paid restart also uses up the video
    /// restart of this window.
    /// </summary>
    public void HardCoinsResetQuestsButton()
    {
        MelvovexAudio.WEvent("button");
        if (GeneralStats.hardCoins.content >= RestartQuestsPrice())
        {
            // The price is read again here, before the counters change, so the amount taken equals
            // the amount checked above.
            GeneralStats.hardCoins.Add(-RestartQuestsPrice());

            GameControl.instance.RefreshHardCoins();

            // First time is free the first cycle
            if (GeneralStats.timesQuestsRestarted.content > 0) 
                GeneralStats.questsRestartCycle.Add(1);

            // Traced from zero: the first restart costs 0, the cycle stays 0 and the restart count
            // becomes 1. The second costs (0 + 1) * 10 = 10 and the cycle becomes 1. The third
            // costs 20. A new window sets the cycle back to 0, so the next restart costs 10 again,
            // never 0.
            GeneralStats.timesQuestsRestarted.Add(1);
            GeneralStats.questsVideoRestartAvailable.SetValue(false);

            // ResetQuests also clears chestClaimed, so the new set of quests can earn another
            // chest.
            ResetQuests();

            LoadQuests();
        }
        else
            GameControl.instance.Store();
    }

    /// <summary>
    /// Red when the player cannot afford the next restart, white otherwise.
    /// </summary>
    public void RefreshCoinTexts()
    {
        resetQuestsPrice.color = GeneralStats.hardCoins.content < RestartQuestsPrice() ? Color.red : Color.white;
    }

    /// <summary>
    /// 0 until a first restart has been bought, then (cycle + 1) * 10 hard coins.
    /// </summary>
    int RestartQuestsPrice()
    {
        if (GeneralStats.timesQuestsRestarted.content <= 0) return 0;

        return (GeneralStats.questsRestartCycle.content + 1) * 10;
    }

    /// <summary>
    /// Reward callback of the rewarded ad. It logs the view, flags every slot, closes the video
    /// option until the next window and loads fresh quests.
    /// </summary>
    public void PubliCallback()
    {
        StaticAnalytics.SeenVideo("resetQuests");

        ResetQuests();

        GeneralStats.questsVideoRestartAvailable.SetValue(false);

        LoadQuests();
    }

    /// <summary>
    /// Redraws each slot from activeQuests, then the shared footer. A slot's claim state is set
    /// here only when no bar animation is prepared or running for it. Otherwise Update sets it when
    /// the animation ends, so the claim button does not appear before the bar fills. Last, it
    /// switches between the quests panel and the reset panel.
    /// </summary>
    public void RefreshMissionsPanel()
    {
        // Starts true and is cleared by any slot that is not both full and claimed.
        bool alltaskcompleted = true;

        for (int i = 0; i < activeQuests.Length; i++)
        {
            if (!activeQuests[i].claimed.content)
            {
                // The cast to float stops integer division: progress 3 of qty 5 gives 0.6 and the
                // text "3 / 5".
                missionPanels[i].progressionBar.fillAmount = (float)activeQuests[i].progress.content / activeQuests[i].qty;
                missionPanels[i].progressionText.text = activeQuests[i].progress.content + " / " + activeQuests[i].qty;
                // The prize depends on the slot, not on the quest.
                missionPanels[i].prizeText.text = questsPrize[i] + "";
                missionPanels[i].background.color = Color.white;
                missionPanels[i].checkIcon.enabled = false;
                // The badge appears on a full quest that has not been claimed.
                missionPanels[i].notifIcon.enabled = activeQuests[i].progress.content >= activeQuests[i].qty;
                // Picks the icon for the objective. Plain shakes pass the index of their milestone
                // entry, and Color uses the shake chosen in extraInfo. The two shake extras draw
                // milestone 0 with the syrup or the cream flag on.
                switch (activeQuests[i].objective)
                {
                    case Objective.Order:
                        missionPanels[i].PrepareForAux(auxSprites[0]);
                        break;
                    case Objective.Burguer:
                        missionPanels[i].PrepareForAux(auxSprites[1]);
                        break;
                    case Objective.Smoothie:
                        missionPanels[i].PrepareForAux(auxSprites[2]);
                        break;
                    case Objective.Red:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[0], false, false);
                        break;
                    case Objective.Blue:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[2], false, false);
                        break;
                    case Objective.Yellow:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[1], false, false);
                        break;
                    case Objective.ChocolateSirup:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[0], true, false);
                        break;
                    case Objective.CreamTopping:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[0], false, true);
                        break;
                    case Objective.Row:
                        missionPanels[i].PrepareForAux(auxSprites[3]);
                        break;
                    //- Another Shakes:
                    case Objective.Orange:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[3], false, false);
                        break;
                    case Objective.Green:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[4], false, false);
                        break;
                    case Objective.Purple:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[5], false, false);
                        break;
                    case Objective.Brown:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[6], false, false);
                        break;
                    case Objective.WhiteRed:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[7], false, false);
                        break;
                    case Objective.WhiteYellow:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[8], false, false);
                        break;
                    case Objective.WhiteBlue:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[9], false, false);
                        break;
                    case Objective.WhiteOrange:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[10], false, false);
                        break;
                    case Objective.WhiteGreen:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[11], false, false);
                        break;
                    case Objective.WhitePurple:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[12], false, false);
                        break;
                    case Objective.WhiteBrown:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[13], false, false);
                        break;
                    case Objective.OnFireCount:
                        missionPanels[i].PrepareForAux(auxSprites[4]);
                        break;
                    case Objective.OnFireClients:
                        missionPanels[i].PrepareForAux(auxSprites[5]);
                        break;
                    case Objective.Extra:
                        missionPanels[i].PrepareForAux(auxSprites[6]);
                        break;
                    case Objective.Color:
                        // extraInfo must be a valid milestonesShake index here. LoadQuests draws
                        // it from Cooking's list of unlocked shakes.
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[activeQuests[i].extraInfo.content], false, false);
                        break;
                    case Objective.Tips:
                        missionPanels[i].PrepareForAux(auxSprites[7]);
                        break;
                    case Objective.HardTips:
                        missionPanels[i].PrepareForAux(auxSprites[8]);
                        break;
                    case Objective.RestaurantVeggie:
                        missionPanels[i].PrepareForRestaurant(1);
                        break;
                    case Objective.RestaurantJapanese:
                        missionPanels[i].PrepareForRestaurant(2);
                        break;
                    case Objective.RestaurantMexican:
                        missionPanels[i].PrepareForRestaurant(3);
                        break;
                    case Objective.RestaurantSpanish:
                        missionPanels[i].PrepareForRestaurant(4);
                        break;

                    case Objective.White:
                        missionPanels[i].PrepareForShake(Cooking.milestonesShake[14], false, false);
                        break;

                    case Objective.RestaurantArtic:
                        missionPanels[i].PrepareForRestaurant(5);
                        break;
                    case Objective.RestaurantJungle:
                        missionPanels[i].PrepareForRestaurant(6);
                        break;
                    case Objective.RestaurantChinese:
                        missionPanels[i].PrepareForRestaurant(7);
                        break;
                    case Objective.RestaurantGerman:
                        missionPanels[i].PrepareForRestaurant(8);
                        break;
                    case Objective.RestaurantUnicorn:
                        missionPanels[i].PrepareForRestaurant(9);
                        break;
                    case Objective.Service:
                        missionPanels[i].PrepareForAux(auxSprites[9]);
                        break;
                }
            }
            else
            {
                // A claimed slot is drawn as finished whatever its stored progress, with a full
                // bar and qty / qty.
                missionPanels[i].background.color = claimedBackgroundColor;
                missionPanels[i].checkIcon.enabled = true;
                missionPanels[i].progressionBar.fillAmount = 1;
                missionPanels[i].notifIcon.enabled = false;
                missionPanels[i].progressionText.text = activeQuests[i].qty + " / " + activeQuests[i].qty;
                missionPanels[i].ClearIcon();
            }

            if (activeQuests[i].progress.content < activeQuests[i].qty || !activeQuests[i].claimed.content)
                alltaskcompleted = false;

            string shake_name = string.Empty;
            // The shake name is the shake_flavors entry for extraInfo. For other objectives, {y}
            // is replaced by nothing.
            if (activeQuests[i].objective == Objective.Color) shake_name = Localization.GetText("shake_flavors", activeQuests[i].extraInfo.content, false);

            // {x} becomes qty. LoadQuests has already filled {y} in description, except for Color
            // quests.
            missionPanels[i].description.text = activeQuests[i].description.Replace("{x}", string.Empty + activeQuests[i].qty).Replace("{y}", shake_name);

            // Prepared to do anim, preparamos los valores de la quest para hacer el efecto, luego ejecutamos la animación.

            if (!questsAnimPrepared[i] && !questsAnimOnProgress[i])
                RefresMissionPanelState(i);
        }

        // Footer states: when all slots are claimed and the chest is too, there is no claim
        // button, countdown or badge. When all slots are claimed but the chest is open, the claim
        // button, countdown and badge are shown. Otherwise the complete-quests text and the
        // countdown are shown.
        if (alltaskcompleted)
        {
            if (GeneralStats.chestClaimed.content)
            {
                claimButton.SetActive(false);
                completeQuestsText.SetActive(false);
                resetText.gameObject.SetActive(false);
                notification.enabled = false;
            }
            else
            {
                claimButton.SetActive(true);
                completeQuestsText.SetActive(false);
                resetText.gameObject.SetActive(true);
                notification.enabled = true;
            }
        }
        else
        {
            // The badge is turned off while quests remain. Update may turn it back on in the last
            // hour of the window.
            claimButton.SetActive(false);
            completeQuestsText.SetActive(true);
            resetText.gameObject.SetActive(true);
            notification.enabled = false;
        }

        //closed
        if (GeneralStats.chestClaimed.content && activeQuests[0].claimed.content && activeQuests[1].claimed.content && activeQuests[2].claimed.content)
        {
            // The reset panel replaces the quests once the chest has been taken. It shows the
            // restart price, coloured by RefreshCoinTexts, and the video button only if a video
            // restart remains and an ad is ready.
            resetPanel.SetActive(true);
            questsPanel.SetActive(false);
            RefreshCoinTexts();
            resetQuestsPrice.text = string.Empty + RestartQuestsPrice();
            videoResetButton.SetActive(GeneralStats.questsVideoRestartAvailable.content && Belnoren.Publi.ready);
        }
        else
        {
            resetPanel.SetActive(false);
            questsPanel.SetActive(true);
        }
    }


    public List<int> GetLockedNormalSkins()
    {
        return new List<int>();
    }

    /// <summary>
    /// Pays out the chest once all three slots are claimed and the chest has not been taken in this
    /// window.
    /// </summary>
    public void ClaimChest()
    {
        if (!GeneralStats.chestClaimed.content && activeQuests[0].claimed.content && activeQuests[1].claimed.content && activeQuests[2].claimed.content)
        {
            StaticAnalytics.NQuestChest("Claimed");

            GeneralStats.chestClaimed.SetValue(true);
            // LoadQuests runs right after chestClaimed is set, and its redraw switches the view to
            // the reset panel before the reward shows.
            LoadQuests();

            // One roll decides the reward. With locked skins, a roll below 0.333, or any roll
            // during the first three chests, gives a skin. Otherwise a roll below 0.666 gives 250
            // coins and the rest give 3 hard coins. With no locked skins the split is at 0.5:
            // below gives 250 coins, above gives 3 hard coins.
            float chestChance = UnityEngine.Random.Range(0, 1.0f);
            var listSkins = GetLockedNormalSkins();
            if ((chestChance < 0.333 || GeneralStats.claimedChests.content < 3) && listSkins.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any listed skin can
                // be chosen. The skin is marked unlocked and new before achievements and
                // notifications are refreshed.
                int skin = listSkins[UnityEngine.Random.Range(0, listSkins.Count)];
                GeneralStats.skinsUnlocked.prefs[skin].SetValue(true);
                GeneralStats.newSkinsUnlocked.prefs[skin].SetValue(true);
                GameControl.instance.RefreshNotified();

                skinPopup.PrepareForSkin(skin);
                MelvovexAudio.WEvent("wee");
                ConfetiController.instance.Play();
                instance.EvaluateAchievements();
                instance.RefreshAchievementsPanel();
                GameControl.instance.RefreshNotified();

                StaticAnalytics.Got("Skins", string.Empty + skin, GeneralStats.TotalOrders());
                GameControl.instance.RefreshTexts();
            }
            else if (chestChance < (listSkins.Count > 0 ? 0.666f : 0.5f))
            {
                // The popup is prepared with the same amount that is then added, so the shown and
                // paid values match.
                coinsPopup.PrepareFor(true, 250);
                GeneralStats.AddCoins(250);
                GameControl.instance.coinsController.SoftRefresh();
            }
            else
            {
                coinsPopup.PrepareFor(false, 3);
                GeneralStats.AddHardCoins(3);
                GameControl.instance.coinsController.SoftRefresh();
            }
            // claimedChests goes up after every payout and feeds the first-three-chests rule
            // above.
            GeneralStats.claimedChests.Add(1);
        }
    }

    /// <summary>
    /// Counts one objective and returns the count, mostly over the last game's orders from
    /// Cooking.instance.GetLastOrders. Order-based cases look only at finished orders, except
    /// FailedOrder, AngryCustomers and Service. Some cases read totals instead: unlocked
    /// restaurants, coin totals, and the tips passed in. Objectives without a case, such as All,
    /// return 0.
    /// </summary>
    int CalculateObjective(Objective _objective, int extraInfo = -1, int totalCoins = 0, int totalGems = 0)
    {
        Objective countedObjective = _objective;
        // A Color quest stores its shake as an index in extraInfo. The index is mapped here to the
        // colour objective it counts, and these indexes follow the same order as
        // Cooking.milestonesShake. An index outside 0..14 leaves countedObjective as Color, which has no case
        // below, so the result is 0.
        if (_objective == Objective.Color)
        {
            switch (extraInfo)
            {
                case 0:
                    countedObjective = Objective.Red;
                    break;
                case 1:
                    countedObjective = Objective.Yellow;
                    break;
                case 2:
                    countedObjective = Objective.Blue;
                    break;
                case 3:
                    countedObjective = Objective.Orange;
                    break;
                case 4:
                    countedObjective = Objective.Green;
                    break;
                case 5:
                    countedObjective = Objective.Purple;
                    break;
                case 6:
                    countedObjective = Objective.Brown;
                    break;
                case 7:
                    countedObjective = Objective.WhiteRed;
                    break;
                case 8:
                    countedObjective = Objective.WhiteYellow;
                    break;
                case 9:
                    countedObjective = Objective.WhiteBlue;
                    break;
                case 10:
                    countedObjective = Objective.WhiteOrange;
                    break;
                case 11:
                    countedObjective = Objective.WhiteGreen;
                    break;
                case 12:
                    countedObjective = Objective.WhitePurple;
                    break;
                case 13:
                    countedObjective = Objective.WhiteBrown;
                    break;
                case 14:
                    countedObjective = Objective.White;
                    break;
            }
        }

        int result = 0;
        // Fetched once and shared by every case below. EndGame erases the orders only after both
        // the quest and the achievement evaluations have read them.
        List<Cooking.Order> ordersDone = Cooking.instance.GetLastOrders();
        switch (countedObjective)
        {
            case Objective.Order:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        result++;
                    }
                }
                break;
            // An order counts as a burger when its burguerSequence is not empty.
            case Objective.Burguer:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        result++;
                    }
                }
                break;
            case Objective.Meat:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        // found stops the scan at the first matching layer. An order counts once,
                        // however many times the ingredient appears in its burger. The same
                        // pattern is used for every ingredient case below.
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 7)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            case Objective.Tomato:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 6)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            case Objective.Letuce:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 4)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            case Objective.Cheese:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 3)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            // An order counts as a smoothie when its color1 is anything other than -1.
            case Objective.Smoothie:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].color1 != -1)
                    {
                        result++;
                    }
                }
                break;
            // The shake cases compare an order's four colour slots with a pattern in which -1
            // means empty. ListCompare sorts both lists, so slot order does not matter: colours
            // (2, 0, -1, -1) match the Orange pattern (0, 2, -1, -1). The match must be exact, so
            // a mix of 0 and 1 does not count as Red.
            case Objective.Red:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished )
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(-1);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Blue:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(1);
                        list2.Add(-1);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Yellow:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(2);
                        list2.Add(-1);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }
                break;
            // Syrups, toppings and extras are told apart by the index stored in siropeAdded,
            // toppingAdded or extraAdded on each finished order.
            case Objective.ChocolateSirup:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].siropeAdded == 0)
                    {
                        result++;
                    }
                }
                break;
            case Objective.StrawberrySirup:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].siropeAdded == 1)
                    {
                        result++;
                    }
                }
                break;
            case Objective.CaramelSirup:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].siropeAdded == 2)
                    {
                        result++;
                    }
                }
                break;
            case Objective.CreamTopping:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].toppingAdded == 0)
                    {
                        result++;
                    }
                }
                break;
            case Objective.ChocolateTopping:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].toppingAdded == 1)
                    {
                        result++;
                    }
                }
                break;
            case Objective.BerryTopping:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].toppingAdded == 2)
                    {
                        result++;
                    }
                }
                break;
            case Objective.PotatoesExtra:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].extraAdded == 1)
                    {
                        result++;
                    }
                }
                break;
            case Objective.NuggetsExtra:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].extraAdded == 0)
                    {
                        result++;
                    }
                }
                break;
            case Objective.MuffinExtra:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].extraAdded == 2)
                    {
                        result++;
                    }
                }
                break;
            // Longest run of consecutive finished orders. For finished, finished, unfinished,
            // finished the runs are 2 and 1, so the result is 2.
            case Objective.Row:
                {
                    int highestRow = 0;
                    int row = 0;
                    for (int j = 0; j < ordersDone.Count; j++)
                    {
                        if (ordersDone[j].finished)
                        {
                            row++;
                            if (row > highestRow)
                            {
                                highestRow = row;
                            }
                        }
                        else
                            row = 0;
                    }
                    result = highestRow;
                    break;
                }
            case Objective.Orange:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(2);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Green:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(1);
                        list2.Add(2);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Purple:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(1);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Brown:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(1);
                        list2.Add(2);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.Egg:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 2)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            case Objective.Beacon:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 5)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            case Objective.Onion:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished && ordersDone[j].burguerSequence.Count > 0)
                    {
                        bool found = false;
                        for (int k = 0; !found && k < ordersDone[j].burguerSequence.Count; k++)
                        {
                            if (ordersDone[j].burguerSequence[k] == 8)
                            {
                                found = true;
                                result++;
                            }
                        }
                    }
                }
                break;
            // Each White-prefixed shake matches its base pattern plus colour 3. For example,
            // WhiteRed is (0, 3) where Red is (0), and WhiteBrown is (0, 1, 2, 3) where Brown is
            // (0, 1, 2).
            case Objective.WhiteRed:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(3);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhiteYellow:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(2);
                        list2.Add(3);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhiteBlue:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(1);
                        list2.Add(3);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhiteOrange:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(2);
                        list2.Add(3);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhiteGreen:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(1);
                        list2.Add(2);
                        list2.Add(3);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhitePurple:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(1);
                        list2.Add(3);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.WhiteBrown:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(0);
                        list2.Add(1);
                        list2.Add(2);
                        list2.Add(3);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            // Counts the starts of on-fire streaks. A finished onFire order counts when no streak
            // is open. The streak stays open while orders are onFire with onFireFinished, and any
            // order lacking either closes it. For orders A and B that are finished, onFire and
            // onFireFinished, then C that is not onFire, then D like A, the count is 2 (A and D).
            case Objective.OnFireCount:
                {

                    bool orderOnFire = false;
                    for (int j = 0; j < ordersDone.Count; j++)
                    {
                        if (ordersDone[j].finished && !orderOnFire && ordersDone[j].onFire)
                        {
                            orderOnFire = true;
                            result++;
                        }

                        if (!ordersDone[j].onFireFinished || !ordersDone[j].onFire)
                            orderOnFire = false;

                    }
                    break;
                }
            // Longest run of orders that are both finished and onFireFinished, built like Row.
            case Objective.OnFireClients:
                {
                    int onFireRowClient = 0;
                    int highest = 0;
                    for (int j = 0; j < ordersDone.Count; j++)
                    {
                        if (ordersDone[j].finished && ordersDone[j].onFireFinished)
                        {
                            onFireRowClient++;
                            if (onFireRowClient > highest)
                            {
                                highest = onFireRowClient;
                            }
                        }
                        else
                            onFireRowClient = 0;

                    }
                    result = highest;
                    break;
                }

            // Any finished order with extraAdded of 0 or more counts, whichever extra it is.
            case Objective.Extra:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        if (ordersDone[j].extraAdded >= 0)
                            result++;
                    }
                }
                break;
            // Failed orders are the unfinished ones whose leftClientTime has run down to 0 or
            // below.
            case Objective.FailedOrder:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (!ordersDone[j].finished && ordersDone[j].leftClientTime <= 0)
                    {
                        result++;
                    }
                }
                break;

            case Objective.Restaurants:
                for (int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; i++)
                {
                    if (GeneralStats.unlockedRestaurants.prefs[i].content) result++;
                }
                // The result is one less than the number of unlocked restaurants. With 3 unlocked
                // it is 2, and with none it is -1.
                result--;
                break;
            case Objective.SoftCoins:
                result = GeneralStats.totalCoins.content;
                break;
            case Objective.HardCoins:
                result = GeneralStats.totalHardCoins.content;
                break;
            // Tips and HardTips return the game totals that EndGame hands in through
            // EvaluateQuests. EvaluateAchievements calls without them, so there they count 0.
            case Objective.Tips:
                result = totalCoins;
                break;
            case Objective.HardTips:
                result = totalGems;
                break;
            // Each restaurant case reads one fixed index of unlockedRestaurants, from 1 for Veggie
            // up to 9 for Unicorn. It gives 1 once that restaurant is unlocked and 0 before.
            case Objective.RestaurantVeggie:
                result = GeneralStats.unlockedRestaurants.prefs[1].content ? 1 : 0;
                break;
            case Objective.RestaurantJapanese:
                result = GeneralStats.unlockedRestaurants.prefs[2].content ? 1 : 0;
                break;
            case Objective.RestaurantMexican:
                result = GeneralStats.unlockedRestaurants.prefs[3].content ? 1 : 0;
                break;
            case Objective.RestaurantSpanish:
                result = GeneralStats.unlockedRestaurants.prefs[4].content ? 1 : 0;
                break;
            case Objective.AngryCustomers:
                for (int j = 0; j < ordersDone.Count; j++)
                {
                    // Counts every order, finished or not, whose remaining client time as a share
                    // of the total is below GameOverUI.angryClientPercent.
                    if (ordersDone[j].leftClientTime / ordersDone[j].totalClientTime < GameOverUI.angryClientPercent) result++;
                }
                break;
            case Objective.UnlockCostume:
                result = 0;
                break;
            // Counts the zones in which exactly 7 ingredient prefs hold a value above 0. A zone
            // with 6 such entries adds nothing.
            case Objective.UnlockAllIngredients:
                result = 0;

                int[] ingredientsZone = new int[GeneralStats.unlockedZoneIngredients.Length];
                for (int k = 0; k < GeneralStats.unlockedZoneIngredients.Length; k++)
                {
                    for (int i = 0; i < GeneralStats.unlockedZoneIngredients[k].prefs.Length; i++)
                    {
                        if (GeneralStats.unlockedZoneIngredients[k].prefs[i].content > 0)
                        {
                            ingredientsZone[k]++;
                        }
                    }
                }

                for (int k = 0; k < ingredientsZone.Length; k++)
                {
                    if (ingredientsZone[k] == 7) result++;
                }

                break;
            case Objective.White:

                for (int j = 0; j < ordersDone.Count; j++)
                {
                    if (ordersDone[j].finished)
                    {
                        List<int> list1 = new List<int>();
                        list1.Add(ordersDone[j].color1);
                        list1.Add(ordersDone[j].color2);
                        list1.Add(ordersDone[j].color3);
                        list1.Add(ordersDone[j].color4);
                        List<int> list2 = new List<int>();
                        list2.Add(3);
                        list2.Add(-1);
                        list2.Add(-1);
                        list2.Add(-1);
                        if (ListCompare(list1, list2))
                        {
                            result++;
                        }
                    }
                }

                break;
            case Objective.RestaurantArtic:
                result = GeneralStats.unlockedRestaurants.prefs[5].content ? 1 : 0;
                break;
            case Objective.RestaurantJungle:
                result = GeneralStats.unlockedRestaurants.prefs[6].content ? 1 : 0;
                break;
            case Objective.RestaurantChinese:
                result = GeneralStats.unlockedRestaurants.prefs[7].content ? 1 : 0;
                break;
            case Objective.RestaurantGerman:
                result = GeneralStats.unlockedRestaurants.prefs[8].content ? 1 : 0;
                break;
            case Objective.RestaurantUnicorn:
                result = GeneralStats.unlockedRestaurants.prefs[9].content ? 1 : 0;
                break;
            case Objective.Service:

                // Any non-empty order list gives 1, so each game with at least one order adds one.
                if (ordersDone.Count > 0) result++;

                    break;
        }
        return result;
    }

    /// <summary>
    /// True when both lists hold the same values, each the same number of times. Both lists are
    /// sorted in place, which reorders the caller's lists. CalculateObjective builds new lists for
    /// every comparison, so nothing later depends on their order. Lists of different lengths never
    /// match.
    /// </summary>
    public bool ListCompare(List<int> list1, List<int> list2)
    {
        if (list1.Count != list2.Count) return false;

        list1.Sort();
        list2.Sort();

        for (int i = 0; i < list1.Count; i++)
        {
            if (list1[i] != list2[i]) return false;
        }

        return true;
    }

    /// <summary>
    /// Claims the next tier of the achievement with this id if its progression has reached that
    /// tier's threshold, and returns the hard coins paid. It pays 1 for tier 0, 3 for tier 1 and 5
    /// for tier 2, and returns 0 when nothing is claimed or a veil panel is open. An id that is not
    /// in the list leaves achievement null, and the check below then throws.
    /// </summary>
    public int DoAchievement(int id)
    {
        if (GameControl.panelVeilActive)
            return 0;
        Achievement achievement = null;
        // The list is searched by id because RefreshAchievementsPanel keeps reordering it.
        for (int i = 0; i < achievements.Count; i++)
        {
            if(achievements[i].id == id)
            {
                achievement = achievements[i];
                break;
            }
        }
        // claimedStatus counts the claimed tiers, from 0 to 3, and also indexes the next
        // threshold. At 3 every tier is claimed and qty has no entry left.
        if(achievement.claimedStatus.content < 3)
            if (achievement.qty[achievement.claimedStatus.content] <= achievement.progression.content)
            {
                // For claimedStatus 1 this pays 3 coins and moves on to 2, so the next claim is
                // compared with qty[2].
                int coins = 1;
                if (achievement.claimedStatus.content > 1)
                    coins = 5;
                else if (achievement.claimedStatus.content > 0)
                    coins = 3;

                StaticAnalytics.AchievementCompleted(achievement.id, achievement.claimedStatus.content, TutorialQuestsAchieved().Count);
                GeneralStats.AddHardCoins(coins);
                achievement.claimedStatus.Add(1);
                GameControl.instance.RefreshTexts();
                MainMenuController.instance.RefreshLocked();
                return coins;
            }
        return 0;
    }


    public List<int> TutorialQuestsAchieved()
    {
        return questsAcheived;
    }

    /// <summary>
    /// Optionally reorders the shared list so that achievements with a claimable tier come first.
    /// It then binds the panels to the list in its new order and hides the panels left over.
    /// </summary>
    public void RefreshAchievementsPanel(bool sorting = true)
    {
        if(sorting)
            achievements.Sort((x, y) =>
            {
                // An achievement is pending when its progression is still below the threshold of
                // its next unclaimed tier. When both have fewer than three claims, a pending x
                // sorts after a claimable y, and a claimable x sorts before a pending y. Two of
                // the same kind sort by pos. Any pair involving a fully claimed achievement sorts
                // by pos only.
                if (x.claimedStatus.content <= 2 && y.claimedStatus.content <= 2)
                {
                    if (x.qty[x.claimedStatus.content] > x.progression.content || y.qty[y.claimedStatus.content] > y.progression.content)
                    {
                        if (x.qty[x.claimedStatus.content] > x.progression.content)
                        {
                            if (y.qty[y.claimedStatus.content] > y.progression.content)
                            {
                                return x.pos < y.pos ? -1 : 1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        return x.pos < y.pos ? -1 : 1;
                    }
                }
                else
                {
                    return x.pos < y.pos ? -1 : 1;
                }
            }
            );

        // activeSelf is checked first, so SetActive runs only when the state actually changes.
        for (int i = 0; i < achievementPanels.Length; i++)
        {   
            if(i < achievements.Count)
            {
                if (!achievementPanels[i].gameObject.activeSelf)
                    achievementPanels[i].gameObject.SetActive(true);
                achievementPanels[i].SetAchievement(achievements[i]);
                achievementPanels[i].Refresh();
            }
            else
            {
                if(achievementPanels[i].gameObject.activeSelf)
                    achievementPanels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the bar and text of each slot with a prepared animation back to the value before the
    /// gain. With progress 8, qty 10 and a gain of 3, the bar shows 0.5 and "5 / 10". Update then
    /// fills the bar from there once DoAnim has marked the slot.
    /// </summary>
    internal void PrepareAnim()
    {
        for(int i = 0; i < questsAnimPrepared.Length; i++)
        {
            if(missionPanels[i].gameObject.activeSelf && questsAnimPrepared[i])
            {
                missionPanels[i].progressionBar.fillAmount = (activeQuests[i].progress.content - questsAnimProgress[i]) / activeQuests[i].qty;
                missionPanels[i].progressionText.text = (activeQuests[i].progress.content - questsAnimProgress[i]) + " / " + activeQuests[i].qty;
            }
        }
    }

    /// <summary>
    /// Applies one of three claim states to a slot and returns true only for the claimable one. A
    /// claimed slot hides both the button and the bar. A full, unclaimed slot shows the button in
    /// place of the bar. Any other slot shows the bar with the button hidden.
    /// </summary>
    private bool RefresMissionPanelState(int index)
    {
        if (activeQuests[index].claimed.content)
        {
            missionPanels[index].claimButton.alpha = 0;
            missionPanels[index].claimButton.interactable = false;
            questRdy[index] = false;
            missionPanels[index].progressionBarObject.SetActive(false);
            return false;
        }
        else if (activeQuests[index].progress.content >= activeQuests[index].qty && !activeQuests[index].claimed.content)
        {
            missionPanels[index].progressionBarObject.SetActive(false);
            missionPanels[index].claimButton.alpha = 1;
            missionPanels[index].claimButton.interactable = true;
            questRdy[index] = true;
            return true;
        }
        else
        {
            missionPanels[index].progressionBarObject.SetActive(true);
            questRdy[index] = false;
            missionPanels[index].claimButton.alpha = 0;
            missionPanels[index].claimButton.interactable = false;
            return false;
        }
        
    }

    /// <summary>
    /// Starts the animations that EvaluateQuests set up, but only on active panels that have a
    /// prepared animation.
    /// </summary>
    internal void DoAnim()
    {
        for (int i = 0; i < questsAnimPrepared.Length; i++)
        {
            if (missionPanels[i].gameObject.activeSelf && questsAnimPrepared[i])
            {
                questsAnimOnProgress[i] = true;
            }
        }
    }

    /// <summary>
    /// Claims a full, unclaimed slot. It pays the slot's prize, reevaluates achievements, reports
    /// the claim with the slot's table index and attempt count, and reloads. The slot is not
    /// flagged, so LoadQuests keeps it and only redraws it as claimed.
    /// </summary>
    public void MissionButton(int index)
    {
        if (GameControl.panelVeilActive)
            return;
        MelvovexAudio.WEvent("button");
        if (activeQuests[index].progress.content >= activeQuests[index].qty && !activeQuests[index].claimed.content)
        {
            StaticAnalytics.NQuest(activeQuests[index].objective.ToString(), index, "Claimed");
            activeQuests[index].claimed.SetValue(true);
            coinsPopup.PrepareFor(true, questsPrize[index]);
            GeneralStats.AddCoins(questsPrize[index]);
            GameControl.instance.RefreshTexts();
            GameControl.instance.RefreshNotified();
            instance.EvaluateAchievements();
            instance.RefreshAchievementsPanel();

            // Quest vendira determinada por el objetivo + | + Las quest completadas por aquel objetivo hasta el momento
            StaticAnalytics.CycleQuestCompleted(string.Empty + activeQuests[index].index.content, activeQuests[index].questAttempts.content);
            LoadQuests();
        }
    }

    public void PreparePopupForTomato()
    {
        ingredientPopup.PreparePopupForIngredient(6, 0);
    }

    /// <summary>
    /// Entry point at game end, with the tips the game earned. Quests are evaluated before
    /// achievements, and both before the panels are redrawn. The orders are erased last, because
    /// every count above reads them through GetLastOrders.
    /// </summary>
    public void EndGame(int totalCoins, int totalGems)
    {
        /* We evaluate*/
        EvaluateQuests(totalCoins, totalGems);

        EvaluateAchievements();
        /* Refreshing the view*/
        RefreshMissionsPanel();
        RefreshAchievementsPanel();
        Cooking.instance.EraseOrders();
    }

    /// <summary>
    /// Linear search that returns the first tutorial template with this id, or null when none has
    /// it.
    /// </summary>
    public QuestTemplate GetTutorialQuestWithID(int id)
    {
        for (int i = 0; i < questsTutorial.Length; i++)
        {
            if (questsTutorial[i].id == id)
            {
                return questsTutorial[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the shake index of the first open Color quest, meaning not claimed and not full, or
    /// -1 when there is none.
    /// </summary>
    public int ActiveShakeQuest()
    {
        for (int i = 0; i < activeQuests.Length; i++)
        {
            if (activeQuests[i].objective == Objective.Color && !activeQuests[i].claimed.content && activeQuests[i].progress.content < activeQuests[i].qty)
            {
                return activeQuests[i].extraInfo.content;
            }
        }
        return -1;
    }

    /// <summary>
    /// Pasa el tiempo entero left generico en el texto de tiempo que le corresponda
    /// </summary>
    public static string TimeLeftToString(long timeLeft)
    {
        // Builds a short label of at most two parts. Minutes appear only when there are no days,
        // and seconds only when there are neither days nor hours. For 3725 s the result is "1h 2m
        // ", for 90000 s it is "1d 1h ", and for 45 s it is "45s". A value of 0 or less gives an
        // empty string.
        int days = (int)timeLeft / 60 / 60 / 24;
        int hours = (int)(timeLeft % (60 * 60 * 24)) / 60 / 60;
        int minutes = (int)(timeLeft % (60 * 60)) / 60;
        int seconds = (int)(timeLeft % 60);
        
        return string.Empty +
                    (days > 0 ? days + "d " : string.Empty) +
                    (hours > 0 ? hours + "h " : string.Empty) +
                    ((days > 0 && hours > 0) || (minutes <= 0 || days > 0) ? string.Empty : minutes + "m ") +
                    ((days > 0 && hours > 0) || (hours > 0 && minutes > 0) || (seconds <= 0 || days > 0 || hours > 0) ? string.Empty : seconds + "s");
    }

    /// <summary>
    /// Longer form that joins its parts with ":". For 3725 s it gives "1h:2m:5s", for 90000 s
    /// "1d:1h", and for 120 s "2m".
    /// </summary>
    public static string TimeLeftToStringLong(long timeLeft)
    {
        int days = (int)timeLeft / 60 / 60 / 24;
        int hours = (int)(timeLeft % (60 * 60 * 24)) / 60 / 60;
        int minutes = (int)(timeLeft % (60 * 60)) / 60;
        int seconds = (int)(timeLeft % 60);

        return string.Empty +
                    (days > 0 ? days + (hours <= 0 ? "d" : "d:") : string.Empty) +
                    (hours > 0 ? hours + (minutes <= 0 ? "h" : "h:") : string.Empty) +
                    ((minutes > 0) ? minutes + ((days > 0 && hours > 0 && minutes > 0) || (seconds <= 0 || days > 0) ? "m" : "m:") : string.Empty) +
                    ((days > 0 && hours > 0 && minutes > 0) || (seconds <= 0 || days > 0) ? string.Empty : seconds + "s");
    }

    /// <summary>
    /// Runs every frame. It pulses the video reset and chest claim buttons, shows the time left in
    /// the window, rocks the chest icon, runs the window check about once a second and steps the
    /// bar animations.
    /// </summary>
    private void Update()
    {
        // PingPong(t * 2, 1) goes from 0 to 1 and back once per second, so the scale swings
        // between 0.9 and 1.1 each second.
        videoResetButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));
        claimButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));

        // Seconds until the current window ends, 43200 s after startTime.
        long timeLeft = (long) Mathf.Ceil(startTime.content + 43200 -  Belnoren.Tools.NowSeconds());
        // With less than an hour left the countdown turns red. Otherwise it takes the colour of
        // resetTextClaimed.
        resetText.color = timeLeft < 3600 ? Color.red : resetTextClaimed.color;
        // This can only turn the badge on. Once on, it stays on until RefreshMissionsPanel turns
        // it off.
        notification.enabled = (timeLeft < 3600 && !GeneralStats.chestClaimed.content) || notification.enabled;

        string timeLeftText = TimeLeftToString(timeLeft);
        resetText.text = Localization.GetText("quests_panel", 1, false) + " " + timeLeftText;
        resetTextClaimed.text = timeLeftText;

        // chestAnim is sampled over the fraction of each second and used as a z rotation while the
        // claim button is shown. Otherwise the icon stays upright.
        chestIcon.transform.localEulerAngles = !claimButton.activeSelf ? Vector3.zero : new Vector3(0, 0, 1) * chestAnim.Evaluate(Time.timeSinceLevelLoad % 1);

        checkTimer += Time.deltaTime;
        // The window check runs about once a second rather than every frame. The timer goes back
        // to 0, so any time past 1 s is dropped.
        if (checkTimer > 1)
        {
            checkTimer = 0;
            SetNewStartTimeAndCheckIfMustUpdateQuests();
        }

        bool timerMoved;
        // Only claimable slots pulse. The others stay at scale 1.
        for (int i = 0; i < questRdy.Length; i++)
        {
            missionPanels[i].claimButton.transform.localScale = Vector3.one * (!questRdy[i] ? 1 : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));
        }

        timerMoved = false;
        for (int i = 0; i < questsAnimOnProgress.Length; i++)
        {
            if (questsAnimOnProgress[i])
            {
                // The bar shows progress minus the remainder still to animate. Traced with
                // progress 8, qty 10, a gain of 3 and questAnimTime 1: the remainder starts at 3,
                // so the bar shows 5. With the timer at 0.6 the remainder becomes 1.8, which the
                // next frame shows as 6.2 with the text "6 / 10".
                missionPanels[i].progressionBar.fillAmount = (activeQuests[i].progress.content - questsAnimProgress[i]) / activeQuests[i].qty;
                missionPanels[i].progressionText.text = Mathf.RoundToInt(activeQuests[i].progress.content - questsAnimProgress[i]) + " / " + activeQuests[i].qty;
                // The remainder is recomputed from the timer before the timer moves, so the bar
                // lags one frame behind the timer. Slots waiting their turn keep a full timer, so
                // they keep showing their value from before the gain.
                questsAnimProgress[i] = questsAnimProgressTotal[i] * questsAnimTimer[i] / questAnimTime;
                // timerMoved lets only the first animating slot move its timer in a frame. With several
                // slots queued, their animations run one after another, in slot order, instead of
                // all at once.
                if (!timerMoved && questsAnimOnProgress[i])
                {
                    timerMoved = true;
                    questsAnimTimer[i] -= Time.deltaTime;
                    // The animation ends once the remainder reaches 0 or below. The bar and text
                    // are then set to the exact stored values, so no rounding from the fill
                    // remains.
                    if (questsAnimProgress[i] <= 0)
                    {
                        missionPanels[i].progressionBar.fillAmount = (float)activeQuests[i].progress.content / activeQuests[i].qty;
                        missionPanels[i].progressionText.text = Mathf.RoundToInt(activeQuests[i].progress.content) + " / " + activeQuests[i].qty;

                        questsAnimOnProgress[i] = false;
                        questsAnimPrepared[i] = false;
                        // The claim state is applied only now, and a full quest plays the
                        // completion sound as its button appears.
                        if (RefresMissionPanelState(i))
                        {
                            MelvovexAudio.WEvent("quest_complete");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One entry of a daily table. LoadQuests copies objective, qty and oneRound into the slot and
    /// builds the slot's text from localizationIndex.
    /// </summary>
    public class DailyQuestTemplate
    {
        /// <summary>
        /// Item1 is the entry in the quests_achievements_new table. Item2 is the entry in the
        /// objective's name table used for {y}, or -1 for none.
        /// </summary>
        public Tuple<int, int> localizationIndex;
        public Objective objective;
        public int qty;
        public bool oneRound;
        /// <summary>
        /// Null means the template is always offered. Otherwise it is a candidate only while
        /// content is above 0.
        /// </summary>
        public PrefInt dependencePref;

        public PrefBool claimed;

        public DailyQuestTemplate(Tuple<int, int> _localizationIndex, Objective _objective, int _qty, bool _oneRound, PrefInt _dependecePref)
        {
            localizationIndex = _localizationIndex;
            objective = _objective;
            qty = _qty;
            oneRound = _oneRound;
            dependencePref = _dependecePref;
        }
    }

    /// <summary>
    /// Entry of questsNormal and questsTutorial. The constructor copies its arguments and leaves
    /// the pref fields null.
    /// </summary>
    public class QuestTemplate
    {
        public Tuple<int, int> localizationIndex;
        public Objective objective;
        public int qty;

        public bool oneRound;

        public int level;
        public QuestTemplate[] subquests;
        public int id;
        public int tutorialDependence;

        public PrefBool claimed;
        public PrefInt progress;
        public PrefInt prize;
        public PrefInt questAttempts;

        public int zone;

        public int maxQty;
        public int minQty;

        /// <summary>
        /// The optional arguments default to id -1, no subquests, tutorialDependence -1, zone -1,
        /// maxQty int.MaxValue and minQty 0.
        /// </summary>
        public QuestTemplate(Tuple<int, int> _localizationIndex, Objective _objective, int _qty, bool _oneRound, int _level, int _id = -1, QuestTemplate[] _subquests = null, int _tutorialDependece = -1, int _zone = -1, int _maxQty = int.MaxValue, int _minQty = 0)
        {
            this.id = _id;
            this.localizationIndex = _localizationIndex;
            this.objective = _objective;
            this.qty = _qty;
            this.oneRound = _oneRound;
            this.level = _level;
            this.subquests = _subquests;
            this.tutorialDependence = _tutorialDependece;
            this.zone = _zone;
            this.maxQty = _maxQty;
            this.minQty = _minQty;
        }
    }

    

    /// <summary>
    /// State of one quest slot. The pref fields keep their values when templates are reloaded,
    /// while LoadQuests refills the plain fields.
    /// </summary>
    public class QuestInstance 
    {
        /// <summary>
        /// Position of the template in the slot's daily table, or -1 when the slot is empty.
        /// </summary>
        public PrefInt index;
        public Objective objective;
        /// <summary>
        /// Progress target copied from the template. EvaluateQuests caps progress at it.
        /// </summary>
        public int qty;
        public string description;
        public bool oneRound;
        public int level;

        public PrefInt progress;
        public PrefBool claimed;
        public PrefBool readyToChange;

        /// <summary>
        /// For Color quests, the index of the chosen shake. It is used for counting, for the icon
        /// and for the shake name.
        /// </summary>
        public PrefInt extraInfo;

        /// <summary>
        /// Number of evaluations that found the quest open and unfinished. It is set to 0 when the
        /// slot is replaced.
        /// </summary>
        public PrefInt questAttempts;
    }


    /// <summary>
    /// A tiered achievement. qty holds three rising thresholds, claimedStatus counts the tiers
    /// claimed, and progression holds the amount reached, capped at each tier for achievements that
    /// add up per game.
    /// </summary>
    public class Achievement
    {
        public Tuple<int, int> localizationIndex;
        public Objective objective;
        public int[] qty;
        public bool oneRound;

        public int id;
        /// <summary>
        /// Sort key that RefreshAchievementsPanel uses between achievements of the same kind and
        /// for fully claimed ones. The constructor does not set it.
        /// </summary>
        public int pos;
        public PrefInt progression;
        public PrefInt claimedStatus;

        public Achievement(int _id, Tuple<int, int> _localizationIndex, Objective _objective, int[] _qty, bool _oneRound)
        {
            id = _id;
            localizationIndex = _localizationIndex;
            objective = _objective;
            qty = _qty;
            oneRound = _oneRound;
        }
    }

    /// <summary>
    /// Everything a quest or achievement can count. All serves only as the wildcard in
    /// EvaluateQuests. CalculateObjective turns Color into one of the fifteen shake objectives and
    /// returns 0 for members it has no case for.
    /// </summary>
    public enum Objective
    {
        Order,
        Burguer,
        Meat,
        Tomato,
        Letuce,
        Cheese,
        Smoothie,
        Red,
        Blue,
        Yellow,
        ChocolateSirup,
        StrawberrySirup,
        CaramelSirup,
        CreamTopping,
        ChocolateTopping,
        BerryTopping,
        PotatoesExtra,
        NuggetsExtra,
        MuffinExtra,
        Row,
        Orange,
        Green,
        Purple,
        Brown,
        Egg,
        Beacon,
        Onion,
        WhiteRed,
        WhiteYellow,
        WhiteBlue,
        WhiteOrange,
        WhiteGreen,
        WhitePurple,
        WhiteBrown,
        OnFireCount,
        OnFireClients,
        Extra,
        FailedOrder,
        Color,
        Restaurants,
        SoftCoins,
        HardCoins,
        Tips,
        HardTips,
        All,
        RestaurantVeggie,
        RestaurantJapanese,
        RestaurantMexican,
        RestaurantSpanish,
        AngryCustomers,
        UnlockCostume,
        UnlockAllIngredients,
        White,
        RestaurantArtic,
        RestaurantJungle,
        RestaurantChinese,
        RestaurantGerman,
        RestaurantUnicorn,
        Service,
        CurrentRestaurantStars,
    }

    /// <summary>
    /// Ingredient prefab indexes as IngredientPopup receives them.
    /// </summary>
    public enum Ingredient { Egg = 2, Meat = 4, Beacon = 5, Ketchup = 6, Cheese = 8 }

    public enum Extra { Nugget, Ice_Cream, Muffin }
}

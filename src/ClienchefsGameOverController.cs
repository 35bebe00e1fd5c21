/*
 * Builds and plays the results screen shown after a game. PrepareFor spawns the client characters,
 * records which chefs unlock, and splits the earned XP into one bar segment per level gained plus
 * a final partial segment. EnterPanel then calls ClosedPopup, which plays the hearts animation for
 * the current segment. NextAnim shows the reward popup for the level just filled, and once
 * segments run out CheckChefs shows each unlocked chef before EndAnim reveals the buttons. Each
 * step waits for an outside call to ClosedPopup, NextAnim or ClosedChefPopup, and PubliCallback
 * grants the XP again and replays the whole sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClienchefsGameOverController : MonoBehaviour
{
    public static ClienchefsGameOverController instance;
    public int heartsScale = 1;
    public Image levelBar;
    public SpriteRenderer levelIcon;
    public Text levelBarText;
    public Transform[] clientsContainers;
    public Text[] clientsExp;
    public Image[] clientsDoubleIcon;
    public GameObject videoButton;
    public GameObject continueButton;
    public HeartsController heartsController;
    public float startAnimDelay = 0.175f;
    /// <summary>
    /// Spawned client characters for the three slots; PrepareFor destroys the previous ones before
    /// spawning new ones.
    /// </summary>
    ChefController[] clients = new ChefController[3];
    List<Cooking.Reward> rewards;
    int initialXP;
    int[] clientsServed;
    int totalXPgiven;
    List<AnimInfo> lvlAnims;
    int animIndex = 0;
    /// <summary>
    /// Indices of chefs that unlocked this game, consumed last-first by CheckChefs.
    /// </summary>
    List<int> chefsUnlocked;
    bool doubleDone = false;
    bool rateUs = false;
    public ClienchefsGameOverController()
    {
        instance = this;
    }

    /// <summary>
    /// One segment of the level bar animation: the bar range covered within a single level and the
    /// hearts each client sends to fill it.
    /// </summary>
    struct AnimInfo
    {
        public float startPercent; //Porcentaje de progreso que ocupa en ese momento la barra según el nivel actual
        public float finalPercent; //Porcentaje de progreso que ocupa en ese momento la barra al final de la animación
        public int[] heartsQty; //Cantidad de corazones por cliente
        public int heartsQtyTotal; //Cantidad de corazones del nivel
        public float heartPercentValue; //Cantidad de progreso por cada corazón del nivel
    }

    /// <summary>
    /// rewards.Count is treated as the number of levels gained, so the starting level is the
    /// current zone level minus that count. clientsServed holds the XP each chef index earned, and
    /// totalXPgiven is kept only for the rewarded video replay.
    /// </summary>
    public void PrepareFor(int _initialXP, List<Cooking.Reward> _rewards, int[] _clientsServed, int _totalXPgiven, bool _doubleDone = false)
    {
        videoButton.SetActive(false);
        continueButton.SetActive(false);

        doubleDone = _doubleDone;

        totalXPgiven = _totalXPgiven;

        rewards = _rewards;
        initialXP = _initialXP;
        clientsServed = _clientsServed;

        levelIcon.sprite = GameControl.instance.actualScenario.experienceIcon;

        // Clears characters left from a previous call; the double icons follow doubleDone.
        for (int i = 0; i < clients.Length; i++)
        {
            if (clients[i] != null) Destroy(clients[i].gameObject);

            clientsDoubleIcon[i].enabled = doubleDone;
        }

        int[] clientsXPLeft = new int[3];
        int clientIndex = 0;

        if (chefsUnlocked == null) chefsUnlocked = new List<int>();
        chefsUnlocked.Clear();

        // Client slots are filled in order, skipping the index of the equipped chef, so slot k
        // holds the k-th served index that is not equipped.
        for (int i = 0; i < clientsServed.Length; i++)
        {
            if (GeneralStats.chefsEquipped.prefs[MainMenuController.instance.ActualSelectedChef().index].content != i)
            {
                // Global chef index is the scenario offset plus the local index: scenario 2 with 4
                // chefs per restaurant and i = 1 gives 9.
                int chefIndex = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i;

                //Formando a los clientes
                clients[clientIndex] = Instantiate(GameControl.instance.characterPrefs[chefIndex]).GetComponent<ChefController>();
                clients[clientIndex].ActivateFire(false);
                clients[clientIndex].SetLocked(false);

                clients[clientIndex].SetLayer("InGameInterfaceSpriteRenderers");
                clients[clientIndex].gameObject.transform.SetParent(clientsContainers[clientIndex].transform);
                clients[clientIndex].transform.localPosition = Vector3.zero;
                clients[clientIndex].transform.localScale = Vector3.one;

                clientsExp[clientIndex].text = "+" + clientsServed[i];
                clientsXPLeft[clientIndex] = clientsServed[i];

                // Main chefs are never queued as unlocks. Others are queued when their progress
                // before this game, which is Progress() minus the XP just earned, was below
                // MaxProgress and Unlocked() now reports true.
                if (!GeneralStats.chefs[chefIndex].mainChef)
                {
                    //Calculando si el chef está unlocked
                    if (GeneralStats.chefs[chefIndex].Progress() - clientsServed[i] < GeneralStats.chefs[chefIndex].MaxProgress() && GeneralStats.chefs[chefIndex].Unlocked())
                    {
                        GeneralStats.chefs[chefIndex].Unlock();
                        GeneralStats.chefs[chefIndex].SetNew(true);
                        chefsUnlocked.Add(chefIndex);
                    }
                }

                clientIndex++;
            }
        }

        //Calculando la animación de la barra de progreso principal
        int levelInit = GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content - rewards.Count;
        // Mathf.Min clamps the index so levels past the end of lvlXP reuse the last threshold.
        float startPercent = (float)initialXP / GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, levelInit)];
        levelBar.fillAmount = startPercent;
        levelBarText.text = Localization.GetText("clienchefs") + " " + (levelInit + 1);

        animIndex = 0;
        if (lvlAnims == null) lvlAnims = new List<AnimInfo>();
        lvlAnims.Clear();

        int beginXP = initialXP;

        // Builds rewards.Count + 1 segments. Every segment but the last fills the bar to 1, and
        // the last one ends at the zone's stored XP for the current level.
        while (lvlAnims.Count <= rewards.Count)
        {
            AnimInfo segment = new AnimInfo();
            // This is the level this segment plays in, counting up from the starting level by the
            // segment's index.
            int levelActual = GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content - (rewards.Count - lvlAnims.Count);
            segment.startPercent = (float)beginXP / GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, levelActual)];
            segment.finalPercent = rewards.Count <= lvlAnims.Count ? (float)GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content / GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content)] : 1;

            //Calculando valor entregado de corazones del nivel y la cantidad de cada cliente para subir de nivel
            int xpGiven = rewards.Count <= lvlAnims.Count ? GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content - beginXP : GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, levelActual)] - beginXP;

            int clientIndx = 0;
            segment.heartsQty = new int[3];

            //Repartiendo los puntos por cliente y sabiendo cuánto aporta cada cliente al nivel
            while (xpGiven > 0)
            {
                if (clientsXPLeft[clientIndx] > 0)
                {
                    clientsXPLeft[clientIndx]--;
                    segment.heartsQty[clientIndx] += heartsScale;
                    xpGiven--;
                }
                clientIndx = ++clientIndx % clientsXPLeft.Length;
            }

            segment.heartsQtyTotal = segment.heartsQty[0] + segment.heartsQty[1] + segment.heartsQty[2];
            // Bar fraction added per heart. For example, 0.2 to 1 with 5 hearts gives 0.16 each.
            // Segments with no hearts get 1 and are never animated.
            segment.heartPercentValue = segment.heartsQtyTotal > 0 ? (segment.finalPercent - segment.startPercent) / segment.heartsQtyTotal : 1;

            lvlAnims.Add(segment);
            // Every segment after the first starts from an empty bar.
            beginXP = 0;
        }
    }

    public void EnterPanel()
    {
        if (!this.gameObject.activeSelf) this.gameObject.SetActive(true);

        ClosedPopup();
    }

    /// <summary>
    /// Plays the next segment, or moves on to chef popups once all segments are done. It does
    /// nothing while the panel is inactive.
    /// </summary>
    public void ClosedPopup()
    {
        if (!this.gameObject.activeSelf) return;

        if (lvlAnims.Count > animIndex)
        {
            //Iniciando la animación de corazones
            levelBar.fillAmount = lvlAnims[animIndex].startPercent;
            heartsController.ResetBar();
            // Recomputes the segment's level the same way PrepareFor did, so the label matches the
            // segment.
            int levelActual = GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content - (rewards.Count - animIndex);
            levelBarText.text = Localization.GetText("clienchefs") + " " + (levelActual + 1);

            if (lvlAnims[animIndex].heartsQtyTotal > 0)
            {
                // Each client's hearts start from its XP label, staggered by i * startAnimDelay
                // (0, 0.175 and 0.35 seconds at the default).
                for (int i = 0; i < lvlAnims[animIndex].heartsQty.Length; i++)
                {
                    StartCoroutine(heartsController.StartAnim(clientsExp[i].transform.position, lvlAnims[animIndex].heartsQty[i], lvlAnims[animIndex].heartPercentValue, i * startAnimDelay));
                }
                // The index is advanced as soon as the animation starts, so NextAnim reads
                // rewards[animIndex - 1], the reward for the segment just played.
                animIndex++;
            }
            else
            {
                // A segment with no hearts skips its animation and goes straight to its reward.
                animIndex++;
                NextAnim();
            }
        }
        else
        {
            CheckChefs();
        }
    }

    /// <summary>
    /// With 2 rewards there are segments 0 to 2. After segment 2, animIndex is 3 and 2 &gt; 2
    /// fails, so the final partial segment shows no reward and goes to the chef unlocks.
    /// </summary>
    public void NextAnim()
    {
        if (rewards.Count > animIndex - 1)
        {
            rateUs = true;
            // Reward types are 0 for an ingredient, 1 for an extra, 2 for a shake and 3 for coins
            // or gems. Types and indices without a case open no popup here.
            switch (rewards[animIndex - 1].type)
            {
                case 0: //Mensaje de desbloqueo de ingrediente
                    switch ((QuestController.Objective)rewards[animIndex - 1].index)
                    {
                        case QuestController.Objective.Tomato:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(6, GeneralStats.actualScenario.content);
                            break;
                        case QuestController.Objective.Letuce:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(4, GeneralStats.actualScenario.content);
                            break;
                        case QuestController.Objective.Cheese:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(3, GeneralStats.actualScenario.content);
                            break;

                        case QuestController.Objective.Egg:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(2, GeneralStats.actualScenario.content);
                            break;
                        case QuestController.Objective.Beacon:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(5, GeneralStats.actualScenario.content);
                            break;
                        case QuestController.Objective.Onion:
                            QuestController.instance.ingredientPopup.PreparePopupForIngredient(8, GeneralStats.actualScenario.content);
                            break;
                    }
                    break;
                case 1: //Mensaje de desbloqueo de extras
                    switch (rewards[animIndex - 1].index)
                    {
                        case 1:
                            QuestController.instance.ingredientPopup.PreparePopupForExtra(1, GeneralStats.actualScenario.content);
                            break;
                        case 0:
                            QuestController.instance.ingredientPopup.PreparePopupForExtra(0, GeneralStats.actualScenario.content);
                            break;
                        case 2:
                            QuestController.instance.ingredientPopup.PreparePopupForExtra(2, GeneralStats.actualScenario.content);
                            break;
                    }
                    break;
                case 2: //Mensaje de desbloqueo de shake
                    QuestController.instance.ingredientPopup.PreparePopupForShake(Cooking.milestonesShake[rewards[animIndex - 1].index], rewards[animIndex - 1].sirup, rewards[animIndex - 1].cream, rewards[animIndex - 1].index);
                    break;
                case 3: //Mensaje de ganancia de monedas
                    // The first argument is true for coins and false for gems.
                    QuestController.instance.coinsPopup.PrepareFor(!rewards[animIndex - 1].gems, rewards[animIndex - 1].qty, false, false);
                    break;
            }
        }
        else
        {
            CheckChefs();
        }
    }

    public void ClosedChefPopup()
    {
        CheckChefs();
    }

    /// <summary>
    /// Shows one unlocked chef per call, the last one added first. It calls EndAnim once the list
    /// is empty.
    /// </summary>
    public void CheckChefs()
    {
        if (chefsUnlocked.Count > 0)
        {
            rateUs = true;
            QuestController.instance.skinPopup.PrepareForChef(chefsUnlocked[chefsUnlocked.Count - 1]);
            chefsUnlocked.RemoveAt(chefsUnlocked.Count - 1);
        }
        else
        {
            EndAnim();
        }
    }

    void EndAnim()
    {
        if (rateUs)
        {
            rateUs = false;
        }

        // The double-reward video is offered only when an ad is ready and the reward has not
        // already been doubled.
        videoButton.SetActive(Belnoren.Publi.ready && !doubleDone);
        continueButton.SetActive(true);
    }

    public void Back()
    {
        if (Will_GameManager.Instance.hasUnfixed)
        {
            Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        }
        GameControl.instance.ExitClienchefsPanelAD();

        // The first finished game only sets the flag. Later games try an interstitial and log it
        // only when one is shown.
        if (!GeneralStats.firstGameDone.content)
        {
            GeneralStats.firstGameDone.SetValue(true);
        }
        else
        {
            if (Belnoren.Publi.ShowInterstitial()) StaticAnalytics.SeenInterstitial("gameOver");
        }
    }
    public void Video()
    {
        if (Belnoren.Publi.ready)
        {
            // The two extra actions turn on the veil with a 5 second timer and turn it off.
            Belnoren.Publi.ShowRewardedAd(PubliCallback, new Action(() =>
            {
                Veil.instance.ActiveVeilWithTimer(5);
            }), new Action(() =>
            {
                Veil.instance.DisableVeil();
            }));
        }
    }

    /// <summary>
    /// Applies totalXPgiven a second time through ManageXP and adds each chef's served XP again,
    /// including the equipped chef. It then replays the panel from the XP held before, with
    /// doubleDone set so the double icons show and the video button stays hidden.
    /// </summary>
    public void PubliCallback()
    {
        StaticAnalytics.SeenVideo("doubleClients", totalXPgiven);
        // This stores the current XP, used as the start of the replayed bar.
        int previousXP = GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content;

        List<Cooking.Reward> _rewards;
        Cooking.instance.ManageXP(totalXPgiven, out _rewards);

        for (int i = 0; i < clientsServed.Length; i++)
        {
            GeneralStats.chefs[GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i].AddProgress(clientsServed[i]);
        }

        ChefsUI.RefreshAll(GeneralStats.actualScenario.content);

        PrepareFor(previousXP, _rewards, clientsServed, totalXPgiven, true);
        EnterPanel();
    }
}

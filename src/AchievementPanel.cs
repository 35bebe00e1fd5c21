/*
 * Shows one achievement as a list row. SetAchievement stores the achievement, and it must be
 * called before Refresh or Button, since both read it. Refresh fills the text, the progress bar,
 * the tier logos and the claim button from the progression and the claimed status. Button claims
 * the reward through QuestController, then refreshes the row. Update makes the claim button pulse
 * while the notification is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour
{
    public UnityEngine.UI.Image progressionBar;
    public Text description;
    public Text progressionText;
    public CanvasGroup claimButton;
    
    public UnityEngine.UI.Image logoBackground;
    public UnityEngine.UI.Image hardCoinLogo;
    public UnityEngine.UI.Image logoNumber;
    public Sprite[] logoBackgrounds;
    public Sprite[] logoNumbers;
    public Image notification;
    
    QuestController.Achievement achievement;

    public void SetAchievement(QuestController.Achievement _achievement)
    {
        achievement = _achievement;
    }

    public void Button()
    {
        MelvovexAudio.WEvent("button");
        // DoAchievement returns the coins granted; a result of zero or less skips the coin
        // animation and the panel-wide reevaluation, and only this row is redrawn.
        int coinsToAdd = QuestController.instance.DoAchievement(achievement.id);
        if (coinsToAdd > 0)
        {
            // The coin animation starts at the claim button, so the coins appear to fly out of the
            // row.
            GameControl.instance.coinsController.StartAnim(HardCurrency.COIN, claimButton.transform.position, coinsToAdd);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(false);
        }
        Refresh();
    }

    public void Refresh()
    {
        int logroStatus = 0;
        for (int i = 0; i < achievement.qty.Length; i++)
        {
            if (achievement.progression.content >= achievement.qty[i])
            {
                logroStatus += 1;
            }
        }


        // The claimed status picks which tier's threshold is shown. The clamp keeps the qty index
        // within 0 to 2, so a completed status of 3 shows the last threshold; qty needs at least
        // three entries.
        logroStatus = achievement.claimedStatus.content;
        logroStatus = Mathf.Clamp(logroStatus, 0, 2);


        // Progress is clamped to the threshold, so progress 120 against qty 100 reads "100/100"
        // rather than "120/100".
        progressionText.text = Mathf.Clamp(achievement.progression.content,0, achievement.qty[logroStatus]).ToString() + "/" + achievement.qty[logroStatus];
        var descriptionText = Localization.GetText("quests_achievements_new", achievement.localizationIndex.Item1);
        // A second localization index of -1 means the text has no {y} placeholder to fill.
        if (achievement.localizationIndex.Item2 != -1)
        {
            descriptionText = descriptionText.Replace("{y}", Localization.GetText(QuestController.GetLocalizationIndex(achievement.objective), achievement.localizationIndex.Item2));
        }
        description.text = descriptionText.Replace("{x}", achievement.qty[logroStatus] + string.Empty);


        // Statuses 0 to 2 index the logo arrays directly; any status of 3 or more uses background
        // 3, so logoBackgrounds needs four entries.
        if (achievement.claimedStatus.content < 3)
        {
            progressionBar.fillAmount = (float)(Mathf.Clamp(achievement.progression.content, 0, achievement.qty[logroStatus]))/ achievement.qty[logroStatus];
            logoBackground.sprite = logoBackgrounds[achievement.claimedStatus.content];
            logoNumber.enabled = true;
            logoNumber.sprite = logoNumbers[achievement.claimedStatus.content];
            hardCoinLogo.enabled = true;
            if (achievement.progression.content >= achievement.qty[logroStatus])
            {
                claimButton.alpha = 1f;
                notification.enabled = true;
            }
            else
            {
                claimButton.alpha = 0.5f;
                notification.enabled = false;
            }
        }
        else
        {
            progressionBar.fillAmount = 1f;
            logoBackground.sprite = logoBackgrounds[3];
            logoNumber.enabled = false;
            hardCoinLogo.enabled = false;
            claimButton.alpha = 0f;
            notification.enabled = false;
        }
    }

    private void Update()
    {
        // PingPong of time×2 sweeps 0 to 1 in half a second, so the scale swings between 0.9 and
        // 1.1 once per second; otherwise it stays at 1.
        claimButton.transform.localScale = Vector3.one * (notification.enabled ? Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad*2f, 1f)) : 1f);
    }

}

/*
 * Builds one achievement row per achievement returned by AchievementManager, then keeps those rows
 * and a completed-count label in step with achievement state. Initialize must run once before
 * RefreshAchievements, because the refresh writes into the rows created there by position rather
 * than creating new ones. ShowAchievements and HideAchievements only toggle the object, with the
 * show also starting its UIFadeMover animations; neither reloads any data.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Downhill.Achievements;
using TMPro;
using Google2u;

public class AchievementsDisplay : MonoBehaviour
{

    [SerializeField] private Transform m_achievementsList = null;
    [SerializeField] private GameObject m_achievementEntry = null;
    [SerializeField] private TextMeshProUGUI m_totalAchievementsDisplay = null;


    /// <summary>
    /// Row views in creation order; index i matches current_achievements[i] only while the manager
    /// keeps returning achievements in the same order and count as at Initialize.
    /// </summary>
    private List<ProgressionScreenAchievementEntry> achievements;

    private List<Achievement> current_achievements;

    // complete achievements in game
    private int achievementsCompleted = 0;


    // comulated achievements
    private int totalAchievements = 0;


    /// <summary>
    /// Initate the achievements list
    /// </summary>
    public void Initialize()
    {
        InitiateAchievements();
    }

    /// <summary>
    /// Show the display
    /// </summary>
    public void ShowAchievements()
    {
        gameObject.SetActive(true);
        GetComponent<UIFadeMover>().SetupBlendableAnimation(256, 0.5f, DG.Tweening.Ease.OutBack, -1);
        GetComponent<UIFadeMover>().SetupFadeIn(0.5f, DG.Tweening.Ease.InExpo);
    }

    /// <summary>
    /// Hide the display
    /// </summary>
    public void HideAchievements()
    {
        gameObject.SetActive(false);
    }

    private void InitiateAchievements()
    {
        current_achievements = AchievementManager.Achievements.GetAchievements();
        achievements = new List<ProgressionScreenAchievementEntry>();

        for (int i = 0; i < current_achievements.Count; i++)
        {
            Achievement achievement = current_achievements[i];

            // Each row is a clone of the template, parented under the list; the description is
            // translated with the target progress as its single parameter, e.g. a target of 50 is
            // passed as "50".
            GameObject achievement_entry = Instantiate(m_achievementEntry, m_achievementsList);
            List<string> value_params = new List<string>();
            value_params.Add(achievement.TargetProgress.ToString());
            
            achievement_entry.GetComponent<ProgressionScreenAchievementEntry>().InititateAchievementEntry(achievement.Icon, Localizer.Translate(achievement.Title), Localizer.Translate(achievement.Description, value_params), achievement.Kind);
           
            achievements.Add(achievement_entry.GetComponent<ProgressionScreenAchievementEntry>());
            if (achievement.IsUnlocked)
            {
                achievementsCompleted++;
            }
        }
        // The template is deactivated only after the loop, so the clones copy its active state;
        // deactivating it first would make every row start hidden.
        m_achievementEntry.SetActive(false);
    }

    /// <summary>
    /// Refresh achievements progression display
    /// </summary>
    public void RefreshAchievements()
    {
        current_achievements = AchievementManager.Achievements.GetAchievements();
        achievementsCompleted = 0;
        for (int i = 0; i < current_achievements.Count; i++)
        {
            Achievement achievement = current_achievements[i];
            if (achievement.IsUnlocked)
            {
                achievementsCompleted++;
            }

            // Binary achievements show only done or open; other kinds show percent of target, e.g.
            // Progression 30 of TargetProgress 40 gives 30*100/40 = 75, shown as "75.0%", while 40
            // or more reaches 100 and shows the done text.
            if (achievement.Kind == AchievementKind.Binary)
            {
                achievements[i].SetState(achievement.IsUnlocked);
            }
            else
            {
                achievements[i].SetProgression(achievement.Progression * 100f / achievement.TargetProgress);
            }
        }

        UpdateAchievementStatus();
    }


    public void OnNextAchievement()
    {
    }

    public void OnPreviousAchievement()
    {
    }

    private void UpdateAchievementStatus()
    {
        // Shows the translated caption followed by "completed / total", where total is every
        // achievement returned, e.g. "... 3 / 12".
        m_totalAchievementsDisplay.text = Localizer.Translate(LocalizationTable.rowIds.ACHIEVEMENT_ACHIEVEMENTSCOMPLETED.ToString()) + " " + achievementsCompleted + " / " + current_achievements.Count;
    }
}

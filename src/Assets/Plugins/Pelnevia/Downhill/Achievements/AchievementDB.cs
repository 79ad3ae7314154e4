/*
 * Holds the achievement list as an asset and keeps each achievement's unlocked state in step with
 * the profile store's achievement set, keyed by SortOrder. Progress is reset whenever the asset is
 * enabled. ApplyContextChanges then unlocks progression achievements already recorded in the given
 * settings. ScheduleByCategory subscribes progression achievements to statistics, so each new
 * value flows through UpdateCumulatives into SetAchievementStatus. Every lookup by id matches
 * against SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelnevia.Downhill.Achievements
{
    [CreateAssetMenu(fileName = "newAchievementDB", menuName = "Pelnevia Industries/Config/Achievement DB", order = 90)]
    public partial class AchievementDB : ScriptableObject
    {
        /// <summary>
        /// Serialized in the asset; the SortOrder of each entry serves as its id for all lookups
        /// and for the profile store.
        /// </summary>
        [SerializeField]
        private List<Achievement> achievements;

        /// <summary>
        /// Runs when the asset is loaded or enabled, so progress starts reset each time; null
        /// entries are skipped and a missing list becomes empty.
        /// </summary>
        private void OnEnable()
        {
            if (achievements == null)
                achievements = new List<Achievement>();

            foreach (var ach in achievements)
            {
                if (ach != null)
                    ach.ResetProgress();
            }
        }

        public void ApplyContextChanges(GameSettings settings)
        {
            // Only progression achievements are checked; ToList forces the lazy Select to run,
            // which is what performs the Unlock calls, and the resulting list is discarded.
            achievements
                .Where(ach => ach.Kind == AchievementKind.Progression)
                .Select(ach =>
                {
                    if (settings.Achievements.HasAchievement(ach.SortOrder))
                        ach.Unlock();
                    return ach;
                })
                .ToList();
        }

        public void ApplyAll()
        {
            foreach (var ach in achievements)
            {
                ach.ResetProgress();
                // Status is written after the reset, so the profile store mirrors each achievement
                // as ResetProgress leaves it.
                SetAchievementStatus(ach);
            }
        }

        public void ScheduleByCategory()
        {
            // Cumulative
            var statTypes = Enum.GetValues(typeof(StatisticKey));
            foreach (var statType in statTypes)
            {
                // Matches progression achievements whose Points equals the statistic's numeric
                // value; e.g. a statistic with value 3 gathers achievements with Points 3.
                var achs = achievements.Where(a => a.Kind == AchievementKind.Progression && a.Points == (int)statType).ToList();
                if (achs.Count() > 0)
                {
                    // The callback handles later values, and the value Subscribe returns is
                    // applied at once, so progress is current before any change arrives.
                    float val = StatsTracker.Subscribe((StatisticKey)(int)statType, v => UpdateCumulatives(achs, v));
                    UpdateCumulatives(achs, val);
                }
            }
        }

        private void UpdateCumulatives(List<Achievement> achs, float newVal)
        {
            foreach (var ach in achs)
            {
                // The profile store is touched only when SetProgression returns true.
                if (ach.SetProgression(newVal))
                {
                    SetAchievementStatus(ach);
                }
            }
        }

        public void SetBinaryAchievement(int id, bool iscomplete, bool powerup_used)
        {
            try
            {
                // If no entry has this id, Find returns null, reading IsUnlocked throws, and the
                // catch logs the not-found error; any other exception in this block is logged the
                // same way.
                var ach   = achievements.Find(a => a.SortOrder == id);
                // The earlier state limits profile writes to real changes: unlocking from locked,
                // or resetting from unlocked.
                bool cond = ach.IsUnlocked;
                if (iscomplete)
                {
                    ach.Unlock();
                    if (!cond)
                    {
                        SetAchievementStatus(ach);
                    }
                }
                else
                {
                    ach.ResetProgress();
                    if (cond)
                    {
                        SetAchievementStatus(ach);
                    }
                }
            }
            catch
            {
                Debug.LogErrorFormat("Achievements - Could not set binary achievement ID={0}, not found!", id);
            }
        }

        private void SetAchievementStatus(Achievement ach)
        {
            if (ach.IsUnlocked)
                SettingsManager.ProfileStore.Data.Achievements.AddAchievement(ach.SortOrder);
            else
                SettingsManager.ProfileStore.Data.Achievements.RemoveAchievement(ach.SortOrder);
        }

        public float GetAchievementValue(int id)
        {
            // Missing ids and non-progression achievements both yield 0.
            var index = achievements.FindIndex(a => a.SortOrder == id);
            if (index >= 0)
            {
                if (achievements[index].Kind == AchievementKind.Progression)
                {
                    return achievements[index].TargetProgress;
                }
            }

            return 0;
        }

        public bool IsAchievementCompleted(int id)
        {
            var index = achievements.FindIndex(a => a.SortOrder == id);
            if (index >= 0)
            {
                return achievements[index].IsUnlocked;
            }

            return false;
        }

        public Achievement FindAchievement(int id)
        {
            var index = achievements.FindIndex(a => a.SortOrder == id);
            if (index >= 0)
            {
                return achievements[index];
            }

            return null;
        }

        public List<Achievement> GetAchievements()
        {
            // Returns the live list, so changes made by callers alter this database.
            return achievements;
        }
    }
}

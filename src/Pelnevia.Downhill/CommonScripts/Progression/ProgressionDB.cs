using System;
using System.Collections.Generic;
using System.Linq;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Rider;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Vehicle.Configuration;
using Pelnevia.Platforms;
using UnityEngine;
namespace Pelnevia.Downhill.Progression
{
    /// <summary>
    /// A database for conditional unlocks and triggered events.
    /// 
    /// This database stores progression entries which are checked when a hill has been completed.
    /// If all conditions in an entry are met, matching entries are unlocked in the data manager.
    /// </summary>
    public class ProgressionDB : ScriptableObject
    {

        #region Referenes

        /// <summary>
        /// Entries are assets; their unlock state is not serialized and is rebuilt on each launch
        /// by LoadFromSave.
        /// </summary>
        [SerializeField]
        private List<ProgressionEntry> m_progressionEntries;
        /// <summary>
        /// Not serialized, so it holds only entries unlocked since the asset was last enabled or
        /// cleared.
        /// </summary>
        private List<ProgressionEntry> m_justUnlockedEntries;
        #endregion

        #region Builtin Methods

        // Use this for initialization
        void OnEnable()
        {
            // Recreated on every enable, so any previous contents are dropped.
            m_justUnlockedEntries = new List<ProgressionEntry>(8);
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Loads all unlocks from the saved settings.
        /// 
        /// We reset default values here manually on launch, because we cannot guarantee in-editor
        /// that all progression will work smoothly after swapping or randomizing entry indices.
        /// </summary>
        public void LoadFromSave(GameSettings settings)
        {
            // Restores saved unlocks first, so the default pass below skips entries that are
            // already unlocked.
            foreach (var entry in m_progressionEntries)
            {
                if(settings.Unlocks.HasProgressUnlock(entry.Id))
                {
                    // false means the reward is re-applied without queuing reward UI, because the
                    // player has already seen it.
                    entry.SetUnlocked(false);
                }
            }
            // Runs after the restore so entries without requirements are unlocked even on a fresh
            // profile.
            ResetDefaultUnlocks();
            UpdateVehicleUnlocks();
            // Restoring does not add to this list, but it is cleared so nothing from an earlier
            // session is reported as new.
            m_justUnlockedEntries.Clear();
        }
        /// <summary>
        /// Unlocks every entry that has no requirements.
        /// </summary>
        private void ResetDefaultUnlocks()
        {
            // An entry is a default only when every requirement field is unset: no zone, negative
            // indices, rate and weight, and an empty key.
            var defaultEntries = m_progressionEntries.Where(entry => !entry.IsUnlocked && entry.Requirements.zone == SlotIndex.Unassigned
                                                         && entry.Requirements.tertiaryIndex < 0 && entry.Requirements.rate < 0f
                                                         && entry.Requirements.weight < 0f && entry.Requirements.secondaryIndex < 0
                                                         && entry.Requirements.primaryIndex < 0 && string.IsNullOrEmpty(entry.Requirements.key));
            foreach (var defaultEntry in defaultEntries)
            {
                // No UI, because defaults are granted silently on launch and after a reset.
                defaultEntry.SetUnlocked(false);
            }
        }

        /// <summary>
        /// Passes the number of entries granting each vehicle to its configuration.
        /// </summary>
        private void UpdateVehicleUnlocks()
        {
            foreach (var vehicle in GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations())
            {
                // The count includes every entry granting the vehicle, locked or not.
                vehicle.SetUnlockCount(GetVehicleUnlockCount(vehicle.ID));
            }
        }

        /// <summary>
        /// Locks every entry, vehicle, variant and trail, then grants the defaults again.
        /// </summary>
        public void ResetAllProgress()
        {
            foreach (var progressionEntry in m_progressionEntries)
            {
                // ResetUnlock also removes the entry's rewards and any pending reward UI, and
                // drops its id from the profile's saved unlocks.
                progressionEntry.ResetUnlock();
            }
            foreach (var vehicleConfiguration in GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations())
            {
                vehicleConfiguration.ResetUnlock();
                foreach (var variant in vehicleConfiguration.GetVariants())
                {
                    variant.Unlock(false);
                }
            }
            for (int m = 0; m < TrackSelector.MountainCount; m++)
            {
                Mountain mountain = TrackSelector.GetMountain(m);
                for (int i = 0; i < mountain.TrailCount; i++)
                {
                    // Trails are disabled directly, including those not rewarded by any entry.
                    mountain.GetTrail(i).SetEnabled(false);
                }
            }
            // Must follow the reset above, otherwise the defaults would be locked again.
            ResetDefaultUnlocks();
            m_justUnlockedEntries.Clear();
        }

        public void ClearApplied()
        {
            m_justUnlockedEntries.Clear();
        }
        public void UnlockByCriteria(string trailName, GameMode gameMode, int level, Sides trailMode, float threshold, int limit)
        {
            // Where is lazy, and IsUnlocked flips while iterating, so each entry is unlocked at
            // most once per call. An entry whose key differs from trailName never matches, even if
            // all other requirements are unset.
            var matchingEntries = m_progressionEntries.Where(
                entry => !entry.IsUnlocked && IsCorrectRiderLevel(entry, level)
                && IsCorrectMountainProgress(entry, gameMode.ID)
                && IsCorrectRiderType(entry, trailMode) && trailName == entry.Requirements.key
                && IsCorrectMaxLevel(entry, limit) && HasEnoughTravelledDistance(entry, threshold)
            );
            foreach (var matchingEntry in matchingEntries)
            {
                m_justUnlockedEntries.Add(matchingEntry);
                matchingEntry.SetUnlocked(true);
            }
        }
        public void UnlockByMinimumTime(string trailName, float time)
        {
            // A negative rate accepts any time. Otherwise time must reach the rate, e.g. rate 60
            // accepts 60 but not 59.9.
            var matchingEntries = m_progressionEntries.Where(entry => !entry.IsUnlocked && IsCorrectRidingDistance(entry, time) && trailName == entry.Requirements.key);
            foreach (var matchingEntry in matchingEntries)
            {
                m_justUnlockedEntries.Add(matchingEntry);
                matchingEntry.SetUnlocked(true);
            }
        }

        public void UnlockByRider(SlotIndex slot)
        {
            // The profile store is held Suppressed while the matching entries write their unlocks,
            // and set Active afterwards whatever its state was before.
            SettingsManager.ProfileStore.State = ToggleState.Suppressed;
            var matchingEntities = m_progressionEntries.Where(entry => !entry.IsUnlocked && slot == entry.Requirements.zone);
            foreach (var matchingEntitiy in matchingEntities)
            {
                m_justUnlockedEntries.Add(matchingEntitiy);
                matchingEntitiy.SetUnlocked(true);
            }
            SettingsManager.ProfileStore.State = ToggleState.Active;
        }
        /// <summary>
        /// Checks for match of the secondary index. Unlimited if value is negative.
        /// </summary>
        private bool IsCorrectRiderLevel(ProgressionEntry entry, int riderLevel)
        {
            // Exact match only: secondaryIndex 2 accepts level 2 and rejects 3.
            return entry.Requirements.secondaryIndex < 0 || entry.Requirements.secondaryIndex == riderLevel;
        }
        /// <summary>
        /// Checks for match of the primary index. Unlimited if value is negative.
        /// </summary>
        private bool IsCorrectMountainProgress(ProgressionEntry entry, int mountainProgress)
        {
            return entry.Requirements.primaryIndex < 0 || mountainProgress == entry.Requirements.primaryIndex;
        }
        /// <summary>
        /// Checks for match of the required kind. Unlimited if value is Any.
        /// </summary>
        private bool IsCorrectRiderType(ProgressionEntry entry, Sides riderType)
        {
            // Sides.Both acts as the wildcard for the required kind.
            return entry.Requirements.Kind == Sides.Both || riderType == entry.Requirements.Kind;
        }
        /// <summary>
        /// Checks if the required rate is met. Unlimited if value is negative.
        /// </summary>
        private bool IsCorrectRidingDistance(ProgressionEntry entry, float score)
        {
            return entry.Requirements.rate < 0f || score >= entry.Requirements.rate;
        }
        /// <summary>
        /// Checks if the given value stays below the required weight. Unlimited if value is negative.
        /// </summary>
        private bool HasEnoughTravelledDistance(ProgressionEntry entry, float overallTravelledDistance)
        {
            // Strictly below: with weight 500, 499.9 passes and 500 fails.
            return entry.Requirements.weight < 0f || overallTravelledDistance < entry.Requirements.weight;
        }
        /// <summary>
        /// Checks that the given value does not exceed the tertiary index. Unlimited if value is negative.
        /// </summary>
        private bool IsCorrectMaxLevel(ProgressionEntry entry, int maximumReachedLevel)
        {
            // Inclusive upper bound: tertiaryIndex 3 accepts 3 and rejects 4.
            return entry.Requirements.tertiaryIndex < 0 || !(maximumReachedLevel > entry.Requirements.tertiaryIndex);
        }
        /// <summary>
        /// Checks for match of the rewarded trail's time of day.
        /// </summary>
        private bool IsCorrectRiderDaytimeIndex(ProgressionEntry entry, int daytimeIndex)
        {
            return daytimeIndex == entry.Reward.Trail.GameModeId;
        }
        /// <summary>
        /// Checks for match of the rewarded trail's mode.
        /// </summary>
        private bool IsCorrectRewardMode(ProgressionEntry entry, Sides mode)
        {
            return mode == entry.Reward.Trail.TimeOfDay;
        }
        /// <summary>
        /// Checks for match of the rewarded vehicle.
        /// </summary>
        private bool IsCorrectVehicleIndex(ProgressionEntry entry, int vehicleIndex)
        {
            return entry.Reward.VehicleId == vehicleIndex;
        }

        private bool IsCorrectVehicleVariantIndex(ProgressionEntry entry, int variantIndex)
        {
            return entry.Reward.CustomizationId == variantIndex;
        }

        private bool IsCorrectRiderSkinIndex(ProgressionEntry entry, int skinIndex)
        {
            return entry.Reward.SkinId == skinIndex;
        }
        /// <summary>
        /// Counts the entries whose key starts with the given prefix.
        /// </summary>
        public int CountByNamePrefix(string prefix)
        {
            return CountByNamePrefix(prefix, false, false, false);
        }
        /// <summary>
        /// A false flag drops that filter. The unlocked filter makes this count only unlocked
        /// entries.
        /// </summary>
        public int CountByNamePrefix(string prefix, bool requireCustomization, bool requireSkin, bool requireUnlocked)
        {
            // Throws if the prefix or an entry's key is null.
            return m_progressionEntries.Where(entry => { return (!requireUnlocked || entry.IsUnlocked) && (!requireCustomization || entry.Reward.HasCustomization) && (!requireSkin || entry.Reward.HasSkin) && entry.Requirements.key.StartsWith(prefix); }).Count();
        }
        public void BuildRewardMap(string trailName, int stage, Sides mode, out Dictionary<SpawnData, ProgressionReward> rewardMap)
        {
            // ToDictionary throws if two matching entries give equal Requirements keys. Unlock
            // state is ignored.
            rewardMap = m_progressionEntries.Where(entry => { return IsCorrectMountainProgress(entry, stage) && IsCorrectRiderType(entry, mode) && entry.Requirements.key == trailName; }).ToDictionary(entry => entry.Requirements, entry => entry.Reward);
        }
        public List<ProgressionEntry> FindEntries(string trailName, int stage, Sides mode)
        {
            // Returns locked and unlocked entries alike.
            return m_progressionEntries.Where(entry => IsCorrectMountainProgress(entry, stage) && IsCorrectRiderType(entry, mode) && entry.Requirements.key == trailName).ToList();
        }
        public List<SpawnData> FindTrailRequirements(string trailName, int timeOfDay, Sides mode)
        {
            return m_progressionEntries.Where(entry => IsCorrectRiderDaytimeIndex(entry, timeOfDay) && IsCorrectRewardMode(entry, mode) && entry.Reward.Trail.TrailName == trailName).Select(entry => entry.Requirements).ToList();
        }

        public List<SpawnData> GetVehicleRequirements(int vehicleIndex)
        {
            var matchingEntries = m_progressionEntries.Where(entry => IsCorrectVehicleIndex(entry, vehicleIndex));
            return matchingEntries.Select(entry => entry.Requirements).ToList();
        }
        public List<SpawnData> GetCustomizationRequirements(int variantIndex)
        {
            var matchingEntries = m_progressionEntries.Where(entry => IsCorrectVehicleVariantIndex(entry, variantIndex));
            return matchingEntries.Select(entry => entry.Requirements).ToList();
        }
        public List<SpawnData> GetSkinRequirements(int skinIndex)
        {
            var matchingEntries = m_progressionEntries.Where(entry => IsCorrectRiderSkinIndex(entry, skinIndex));
            return matchingEntries.Select(entry => entry.Requirements).ToList();
        }
        public void GetVehicleUnlockCounts(int vehicleIndex, out int unlockedRewards, out int totalRewards)
        {
            // Materialized once so both counts come from the same set of entries.
            var matchingList = m_progressionEntries.Where(entry => entry.Reward.VehicleId == vehicleIndex).ToList();
            unlockedRewards = matchingList.Count(entry => entry.IsUnlocked);
            totalRewards = matchingList.Count;
        }
        public int GetVehicleUnlockCount(int vehicleIndex)
        {
            return m_progressionEntries.Count(entry => entry.Reward.VehicleId == vehicleIndex);
        }
#pragma warning disable
        public List<ProgressionEntry> GetAppliedEntries()
        {
            // Returns the live list, not a copy, so later unlocks and clears show up in it.
            return m_justUnlockedEntries;
        }
#pragma warning restore

        #endregion
    }
}

/*
 * Holds one progression entry: an id, the requirements read by the database's filters, a reward, a
 * runtime unlock flag and an unlock time. SetUnlocked and ResetUnlock both set the flag first and
 * then run the same reward pass, so each reward helper reads IsUnlocked to decide whether to grant
 * or revoke its trail, vehicle, variant or skin and whether to add or remove the pending reward
 * UI. Each call then adds or removes the entry id in the profile's saved unlocks, which
 * ProgressionDB.LoadFromSave reads back on launch to unlock the saved entries again.
 */
using System;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Rider;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Vehicle.Configuration;
using Pelnevia.Platforms;
using UnityEngine;
namespace Pelnevia.Downhill.Progression
{

    // derived class for scriptable object
    /// <summary>
    /// An entry in the progression database that describes the conditions under which it shall be unlocked, as well as the actual rewards.
    /// </summary>
    public class ProgressionEntry : ScriptableObject
    {
        [SerializeField]
        private int m_userID;
        [SerializeField]
        private SpawnData m_unlockCondition = new SpawnData();
        [SerializeField]
        private ProgressionReward m_rewards = new ProgressionReward();
        /// <summary>
        /// Not serialized, so the flag lives only for the session; OnEnable clears it and the saved
        /// unlock ids bring it back.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool m_unlocked;
        [SerializeField]
        private DateTime m_unlockDate;

        public int Id { get { return m_userID; } }
        public SpawnData Requirements { get { return m_unlockCondition; } }
        public ProgressionReward Reward { get { return m_rewards; } }
        public bool IsUnlocked { get { return m_unlocked; } private set { m_unlocked = value; } }
        public DateTime UnlockTime { get { return m_unlockDate; } }

        #region Builtin Methods

        // Use this for initialization
        private void OnEnable()
        {
            // Guards against assets whose serialized data left these null, so the requirement
            // filters and the reward helpers can read them without checks.
            if (m_unlockCondition == null)
            {
                m_unlockCondition = new SpawnData();
            }
            if (m_rewards == null)
            {
                m_rewards = new ProgressionReward();
            }
            IsUnlocked = false;
        }
        #endregion

        public void Initialize(int id, string name)
        {
            // The Unity object name is what the trail error log prints to identify a broken entry.
            base.name = name;
            m_userID = id;
        }
        #region Public Methods

        /// <summary>
        /// Unlocks the rewards of this progression entry.
        /// </summary>
        public void SetUnlocked(bool showUI)
        {
            IsUnlocked = true;
            m_unlockDate = Pelnevia.Platforms.Current.Now;

            // withUi comes from the caller; ProgressionDB.LoadFromSave passes false, so restoring
            // saved entries queues no reward UI, while gameplay unlocks pass true.
            InternalUnlockRewards(showUI);

            SettingsManager.ProfileStore.Data.Unlocks.AddProgressUnlock(Id);
        }

        public void ResetUnlock()
        {
            IsUnlocked = false;
            m_unlockDate = DateTime.MaxValue;

            // With IsUnlocked now false, the same pass revokes each reward and removes any queued
            // reward UI, since withUi is true here.
            InternalUnlockRewards(true);

            SettingsManager.ProfileStore.Data.Unlocks.RemoveProgressUnlock(Id);
        }

        private void InternalUnlockRewards(bool withUi)
        {
            UnlockCourse(withUi);
            UnlockVehicle(withUi);
            UnlockVehicleVariant(withUi);
            UnlockSkin(withUi);
            UnlockItem(withUi);
        }
        /// <summary>
        /// Checks if rewards is a trail, and applies the unlock state if true.
        /// </summary>
        private void UnlockCourse(bool withUi)
        {
            // An empty trail name means the entry grants no trail and is skipped silently; a named
            // trail with an unusable mode or time of day is logged instead.
            if (!string.IsNullOrEmpty(m_rewards.Trail.TrailName))
            {
                // Only a non-negative mode id and a time of day other than Sides.Both pass; for
                // example, GameModeId 0 with TimeOfDay Both logs the error below and the trail
                // keeps its flags.
                if (m_rewards.Trail.GameModeId > -1 && m_rewards.Trail.TimeOfDay != Sides.Both)
                {
                    var trail = TrackSelector.GetRouteInfo(m_rewards.Trail.TrailName);
                    if (trail != null)
                    {
                        // Passes IsUnlocked, so the same call sets the flags on unlock and clears
                        // them on reset.
                        trail.SetFlags(IsUnlocked, m_rewards.Trail.TimeOfDay, m_rewards.Trail.GameModeId);
                        if (withUi)
                        {
                            TryShowRewardUI(GameSettings.RewardStateSettings.RewardKind.TrailUnlock, TrackSelector.GetSavedValue(
                                trail.Name, m_rewards.Trail.GameModeId, m_rewards.Trail.TimeOfDay));
                        }

                    }
                    else
                    {
                        Debug.LogErrorFormat("Cannot unlock trail - {0} not found!", m_rewards.Trail.TrailName);
                    }
                }
                else
                {
                    Debug.LogErrorFormat("Cannot unlock trail - ToD / mode parameter invalid in entry {0}!", name);
                }
            }
        }
        /// <summary>
        /// Checks if rewards is a vehicle, and updates its unlock state if true.
        /// </summary>
        private void UnlockVehicle(bool withUi)
        {
            if (m_rewards.VehicleId > -1)
            {
                var vehicleConfig = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(m_rewards.VehicleId);
                // The vehicle is not given IsUnlocked directly; its config recomputes its own
                // state, and ProgressionDB has passed it the number of entries that grant it.
                vehicleConfig.UpdateUnlockState();
                if (withUi)
                {
                    // On reset the UI reward is always removed; on unlock it is queued only if the
                    // recomputed vehicle state reports unlocked, so a vehicle whose config still
                    // reports locked shows nothing.
                    if (!IsUnlocked || vehicleConfig.unlocked)
                    {
                        TryShowRewardUI(GameSettings.RewardStateSettings.RewardKind.VEHICLE_UNLOCK, m_rewards.VehicleId);
                    }
                }
            }
        }
        /// <summary>
        /// Checks if rewards is a vehicle variant, and applies the unlock state if true.
        /// </summary>
        private void UnlockVehicleVariant(bool withUi)
        {
            if (m_rewards.CustomizationId > -1)
            {
                var vehicleConfigList = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations();
                // Variant ids are searched across every vehicle, and each variant with a matching
                // id is toggled and reported, not just the first.
                foreach (var config in vehicleConfigList)
                {
                    var variants = config.GetVariants();
                    foreach (var variant in variants)
                    {
                        if (variant.ID == m_rewards.CustomizationId)
                        {
                            variant.Unlock(IsUnlocked);
                            if (withUi)
                            {
                                TryShowRewardUI(GameSettings.RewardStateSettings.RewardKind.VehicleVariant, variant.ID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if rewards is a rider skin, and applies the unlock state if true.
        /// </summary>
        private void UnlockSkin(bool withUi)
        {
            if (m_rewards.SkinId > -1)
            {
                var skinList = GameConfig.ActiveConfig.riderDB.GetConfigurations();
                foreach (var skin in skinList)
                {
                    // As with variants, every skin with this id is set, so duplicate ids all
                    // change together.
                    if (skin.ID == m_rewards.SkinId)
                    {
                        skin.SetUnlocked(IsUnlocked);
                        if(withUi)
                        {
                            TryShowRewardUI(GameSettings.RewardStateSettings.RewardKind.RiderSkin, m_rewards.SkinId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if rewards is an achievement item, and unlocks it if true.
        /// </summary>
        private void UnlockItem(bool withUi)
        {
            // Any id other than -1 sets the binary achievement, passing withUi through unchanged.
            if (m_rewards.UnlockItemId != -1)
            {
                AchievementManager.Achievements.SetBinaryAchievement(m_rewards.UnlockItemId, true, withUi);
            }
        }
        #endregion

        #region Private methods

        private void TryShowRewardUI(GameSettings.RewardStateSettings.RewardKind rewardKind, int id)
        {
            // Adds and removes use the same kind and id, so an unlock and a later reset of the
            // same entry pair up.
            if (IsUnlocked)
            {
                ProgressionManager.RewardSettings.AddReward(rewardKind, id);
            }
            else
            {
                ProgressionManager.RewardSettings.RemoveReward(rewardKind, id);
            }
        }
        #endregion
    }
}

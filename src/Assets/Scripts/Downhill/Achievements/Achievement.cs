/*
 * A ScriptableObject asset for one achievement. It holds settings made in the inspector (sort
 * order, icon, kind, points, target, localization keys) plus progress and an unlock flag that
 * Unity does not serialize. OnEnable resets that runtime state, so every enable starts locked at
 * zero progress. Progress moves through Increment into SetProgression, which recomputes the unlock
 * flag from progress against TargetProgress and reports only the change from locked to unlocked.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Achievements
{
    [CreateAssetMenu(fileName = "newAchievement", menuName = "Pelnevia Industries/Config/Achievement", order = 91)]
    public partial class Achievement : ScriptableObject, IAchievable
    {
        [SerializeField] private int m_sortOrder;
        [SerializeField] private Sprite m_icon;
        [SerializeField] private AchievementKind m_kind;
        [SerializeField] private int m_points;           // the StatisticKey a cumulative achievement follows
        [SerializeField] private int m_targetProgress;
        [SerializeField] private string m_title;         // loca key
        [SerializeField] private string m_description;   // loca key, {0} = target
        /// <summary>
        /// These runtime-only fields have no SerializeField, so the asset never saves them and
        /// ResetProgress sets their starting values.
        /// </summary>
        private float m_progression;
        private bool m_unlocked;

        public int SortOrder
        {
            get { return m_sortOrder; }
        }

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public AchievementKind Kind
        {
            get { return m_kind; }
        }

        public int Points
        {
            get { return m_points; }
        }

        public float Progression
        {
            get { return m_progression; }
        }

        public int TargetProgress
        {
            get { return m_targetProgress; }
        }

        public bool IsUnlocked
        {
            get { return m_unlocked; }
        }

        public string Title
        {
            get { return m_title; }
        }

        public string Description
        {
            get { return m_description; }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Unity calls this when the asset is loaded or enabled, so progress is cleared here rather
        /// than carried over.
        /// </summary>
        private void OnEnable()
        {
            Initialize();
            ResetProgress();
        }

        public void ResetProgress()
        {
            m_progression = 0f;
            m_unlocked = false;
        }

        public void Unlock()
        {
            if (m_kind != AchievementKind.Progression)
            {
                throw new ArgumentException("Progression Achievement cannot be set to be unlocked with bool!");
            }
            m_unlocked = true;
        }

        public bool Increment()
        {
            return Increment(1);
        }

        public bool Increment(int amount)
        {
            // The int amount is added to the float progress before the unlock check runs, e.g. 2.5
            // plus 1 gives 3.5.
            return SetProgression(amount + m_progression);
        }

        public bool SetProgression(float progression)
        {
            if (m_kind == AchievementKind.Binary)
            {
                throw new ArgumentException("Binary Achievement cannot IncreaseProgression()!");
            }
            m_progression = progression;
            bool wasUnlocked = m_unlocked;
            // This is recomputed on every call, so setting progress below target locks the
            // achievement again. With target 5, progress 5 unlocks it and a later 4 locks it.
            m_unlocked = m_progression >= m_targetProgress;
            if (!wasUnlocked && m_unlocked)
            {
                Log.Write("Achievement reached: {0}", SortOrder);
            }
            // This returns true only on the change to unlocked. With target 5, Increment from 4
            // returns true and the next Increment to 6 returns false.
            return !wasUnlocked && m_unlocked;
        }
    }
}

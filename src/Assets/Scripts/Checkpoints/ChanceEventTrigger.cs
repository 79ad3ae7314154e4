/*
 * Trigger that can reappear by chance at the start of each round and, when fired, shows its popup
 * receivers with the current impact. Start sets the first chance and listens for StartRound. Each
 * round an inactive trigger rolls against a chance that grows until it passes 100 and then falls
 * back to the start chance. ResetTrigger hides the receivers again.
 */
using System.Collections.Generic;

using UnityEngine;

public class ChanceEventTrigger : ImpactTriggerBase 
{
    #region Editor Serialized Fields
        
        [SerializeField]
        [HideInInspector]
        private List<Component> m_eventReceiver;
        
        [SerializeField]
        private float m_firstTimeChance;
        
        [SerializeField]
        private float m_startChance;
        
        [SerializeField]
        private float m_chanceIncrease;

    #endregion
    #region Private Fields

        float currentChance;

    #endregion
    #region Private Custom Methods

        protected override Color GetGizmoColor()
        {
            return Color.yellow;
        }

        protected override string GetIconName()
        {
            return "event.png";
        }

        void Start()
        {
            currentChance = m_firstTimeChance;
            EventBus.AddListener(GameEvent.StartRound, CheckChance);
        }

        private void CheckChance()
        {
            if (!gameObject.activeInHierarchy)
            {
                // Random.Range with ints excludes the upper bound, so the roll is 0 to 99, and a
                // chance of 100 or more always activates.
                int random = Random.Range(0, 100);
                if (random < currentChance)
                {
                    gameObject.SetActive(true);
                }
                // Grows after every roll, hit or not; e.g. first chance 10, increase 30: 10, 40,
                // 70, 100, then 130 exceeds 100 and drops to m_startChance.
                currentChance += m_chanceIncrease;
                if (currentChance > 100)
                {
                    currentChance = m_startChance;
                }

            }
        }

        protected override void ResetTrigger()
        {
            if (m_collider == null)
            {
                Log.Error(this, LogLevel.CHECKPOINTS, "Collider not found!");
            }
            var statusEffect = GetComponents<GroundedDeathTrigger>();
            // The collider becomes a trigger only when no GroundedDeathTrigger sits on the same
            // object.
            if(statusEffect.Length == 0)
            {
                m_collider.isTrigger = true;
            }
            m_whenNotInControl = true;
            m_whenCrashed = true;

            foreach (Component item in m_eventReceiver)
            {
                // Receivers that do not implement IPopupPresenter are skipped.
                var receiver = item as IPopupPresenter;
                if (receiver == null)
                    continue;

                receiver.Hide();
            }
        }

        public override void OnTriggerFired(int playerIndex, bool missedPlayers)
        {
            foreach (Component item in m_eventReceiver)
            {
                var receiver = item as IPopupPresenter;
                if (receiver == null)
                    continue;

                receiver.Show(currentImpact, false);
            }
        }

    #endregion
}

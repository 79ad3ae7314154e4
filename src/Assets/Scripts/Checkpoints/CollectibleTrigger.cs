/// <summary>
/// Trigger that, when fired, only writes a log line saying the collectible type is not implemented.
/// A flag limits that to the first firing after each ResetTrigger. Unlike ChanceEventTrigger, it
/// clears m_whenNotInControl and m_whenCrashed.
/// </summary>
public class CollectibleTrigger : ImpactTriggerBase
{
    #region Private Fields

        /// <summary>
        /// Set on the first firing and cleared by ResetTrigger; while true, OnTriggerFired returns
        /// at once.
        /// </summary>
        private bool _ReportError_0900_CollectibleNotImplemented = false;

    #endregion
    #region Protected Custom Methods

        protected override UnityEngine.Color GetGizmoColor()
        {
            return UnityEngine.Color.blue;
        }

        protected override string GetIconName()
        {
            return "collectible.png";
        }

        protected override void ResetTrigger()
        {
            if (m_collider == null)
            {
                Log.Error(this, LogLevel.CHECKPOINTS, "Collider not found!");
            }
            var statusEffect = GetComponents<GroundedDeathTrigger>();
            // The collider becomes a trigger only when the object has no GroundedDeathTrigger.
            if (statusEffect.Length == 0)
            {
                m_collider.isTrigger = true;
            }
            m_whenNotInControl = false;
            m_whenCrashed = false;

            _ReportError_0900_CollectibleNotImplemented = false;
        }

        public override void OnTriggerFired(int playerIndex, bool missedPlayers)
        {
            if (_ReportError_0900_CollectibleNotImplemented)
                return;

            _ReportError_0900_CollectibleNotImplemented = true;
            Log.Write(this, LogLevel.CHECKPOINTS, "Collected 'TrackCollectible' of type [not implemented].");
        }

    #endregion
}

/*
 * Trigger that makes its collider a trigger on reset and, when fired, dismounts the rider of the
 * firing player's vehicle.
 */
using UnityEngine;

public class KillZone : ImpactTriggerBase
{ 
    #region Private Custom Methods

        protected override UnityEngine.Color GetGizmoColor()
        {
            return UnityEngine.Color.red;
        }

        protected override string GetIconName()
        {
            return "kill.png";
        }

        protected override void ResetTrigger()
        {
            m_collider.isTrigger = true;
        }

        public override void OnTriggerFired(int playerIndex, bool missed)
        {
            var player = PlayerManager.Get(playerIndex);
            // The controller's vehicle receives OnDismount through IRiderEvents.
            var attached = player.Controller.Vehicle as IRiderEvents;
            attached.OnDismount();
        }

#endregion
}

/*
 * A solid obstacle that hands a player vehicle's recorded impact to its IRiderEvents.OnSeatChanged
 * whenever the vehicle hits it. InitializeTrigger puts it on the ground or obstacle layer.
 * ResetTrigger makes the collider solid, so every hit arrives through the collision path.
 */
using Pelnevia.Downhill.Config;
using UnityEngine;

public class GroundedDeathTrigger : ImpactTriggerBase
{
	[SerializeField]
	private bool m_isPartOfGround = true;

	protected override Color GetGizmoColor()
	{
		return Color.red;
	}

	protected override string GetIconName()
	{
		return "kill.png";
	}

	protected override void InitializeTrigger()
	{
		base.gameObject.layer = ((!m_isPartOfGround) ? LayerNames.ObstacleLayer : LayerNames.GroundLayer);
		// The object is left non-static when geometry instancing is active.
		base.gameObject.isStatic = !GameConfig.ActiveConfig.useGeometryInstancing;
		// The trigger can fire again 0.01 seconds after a hit.
		m_resetTimeout = 0.01f;
	}

	protected override void ResetTrigger()
	{
		if (m_collider == null)
		{
			Log.Error(this, LogLevel.Debug, "Collider not found!");
		}
		// A solid collider routes contacts through OnCollisionEnter, so currentImpact holds an
		// ImpactInfo when OnTriggerFired runs.
		m_collider.isTrigger = false;
		// With this flag set, the state check in the base class passes for every player vehicle.
		m_whenNotInControl = true;
		m_whenCrashed = false;
	}

	public override void OnTriggerFired(int playerIndex, bool isCollision)
	{
		(PlayerManager.Get(playerIndex).Controller.Vehicle as IRiderEvents).OnSeatChanged(currentImpact);
	}
}

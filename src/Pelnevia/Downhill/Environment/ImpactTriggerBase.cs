/*
 * Base for level triggers that react when a player-tagged rigidbody touches their collider. Awake
 * finds the collider and calls the subclass's InitializeTrigger, and Reset clears the cooldown and
 * then calls ResetTrigger. Both contact handlers skip while the cooldown is pending or no run is
 * active. They then check the vehicle's state against the two flags, store the impact, restart the
 * cooldown and call OnTriggerFired with the vehicle's Level as the player index. The gizmo methods
 * draw the collider's shape in the colour and icon the subclass supplies.
 */
using UnityEngine;

public abstract class ImpactTriggerBase : MonoBehaviour
{
	[SerializeField]
	protected bool m_whenNotInControl;

	[SerializeField]
	protected bool m_whenCrashed;

	[SerializeField]
	protected float m_resetTimeout;

	[SerializeField]
	protected Color m_gizmoColor;

	[SerializeField]
	[HideInInspector]
	protected Collider m_collider;

	/// <summary>
	/// Set just before OnTriggerFired. It is null when the fire came from a trigger overlap, so
	/// subclasses must not rely on it in that case.
	/// </summary>
	protected ImpactInfo currentImpact;

	/// <summary>
	/// Scheduler time before which contacts are ignored. Reset sets it back to 0.
	/// </summary>
	private float nextTriggerTime;

	public abstract void OnTriggerFired(int playerIndex, bool isCollision);

	protected ImpactTriggerBase()
	{
		m_resetTimeout = 0.5f;
		m_gizmoColor = Color.cyan;
	}

	protected virtual Color GetGizmoColor()
	{
		return m_gizmoColor;
	}

	protected virtual string GetIconName()
	{
		return string.Empty;
	}

	protected virtual void InitializeTrigger()
	{
	}

	protected virtual void ResetTrigger()
	{
	}

	private void Awake()
	{
		if (m_collider == null)
		{
			m_collider = GetComponent<Collider>();
		}
		InitializeTrigger();
	}

	public void Reset()
	{
		nextTriggerTime = 0f;
		if (m_collider == null)
		{
			m_collider = GetComponent<Collider>();
		}
		ResetTrigger();
	}

	public void SetColliderEnabled(bool enabled)
	{
		m_collider.enabled = enabled;
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (nextTriggerTime > Scheduler.GetTime() || !RunController.IsRunning)
		{
			return;
		}
		if (collision.rigidbody.tag == "Player")
		{
			IVehicleBinder component = collision.rigidbody.GetComponent<IVehicleBinder>();
			// Fires if the vehicle is under control, if out-of-control vehicles are accepted, or
			// if it has crashed and crashed vehicles are accepted.
			if (component.Vehicle.IsUnderControl || m_whenNotInControl || (component.Vehicle.IsCrashed && m_whenCrashed))
			{
				currentImpact = new ImpactInfo(collision, component.Vehicle.PlanarVelocity);
				Log.Write(LogLevel.Debug, "Impact force: {0}", currentImpact.Impulse);
				// Example: a hit at time 10 with the default 0.5 timeout ignores further contacts
				// until time 10.5.
				nextTriggerTime = Scheduler.GetTime() + m_resetTimeout;
				OnTriggerFired(component.Vehicle.Level, true);
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (nextTriggerTime > Scheduler.GetTime() || !RunController.IsRunning)
		{
			return;
		}
		if (other.attachedRigidbody.tag == "Player")
		{
			IVehicleBinder component = other.attachedRigidbody.GetComponent<IVehicleBinder>();
			if (component.Vehicle.IsUnderControl || m_whenNotInControl || (component.Vehicle.IsCrashed && m_whenCrashed))
			{
				currentImpact = null;
				nextTriggerTime = Scheduler.GetTime() + m_resetTimeout;
				OnTriggerFired(component.Vehicle.Level, false);
			}
		}
	}

	protected void OnDrawGizmos()
	{
		if (m_collider == null)
		{
			m_collider = GetComponent<Collider>();
		}
		Color color = GetGizmoColor();
		color.a = 0.3f;
		Gizmos.color = color;
		Gizmos.DrawIcon(m_collider.bounds.center, GetIconName());
		if (!(m_collider != null))
		{
			return;
		}
		// Drawing in local space puts Vector3.zero at the object's origin and applies its scale to
		// the shape.
		Gizmos.matrix = base.transform.localToWorldMatrix;
		// Matches exact type names, so subclasses of these collider types fall through to the
		// default cube.
		switch (m_collider.GetType().Name)
		{
		case "MeshCollider":
			Gizmos.DrawWireMesh(((MeshCollider)m_collider).sharedMesh, Vector3.zero);
			break;
		case "BoxCollider":
			Gizmos.DrawWireCube(Vector3.zero, ((BoxCollider)m_collider).size);
			break;
		case "SphereCollider":
			Gizmos.DrawWireSphere(Vector3.zero, ((SphereCollider)m_collider).radius);
			break;
		default:
			// Unknown shapes get a unit cube, enlarged slightly to 1.005.
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 1.005f);
			break;
		}
	}

	protected void OnDrawGizmosSelected()
	{
		Color color = GetGizmoColor();
		color.a = 0.5f;
		Gizmos.color = color;
		Gizmos.matrix = base.transform.localToWorldMatrix;
		switch (m_collider.GetType().Name)
		{
		case "MeshCollider":
			Gizmos.DrawMesh(((MeshCollider)m_collider).sharedMesh, Vector3.zero);
			break;
		case "BoxCollider":
			Gizmos.DrawCube(Vector3.zero, ((BoxCollider)m_collider).size);
			break;
		case "SphereCollider":
			Gizmos.DrawSphere(Vector3.zero, ((SphereCollider)m_collider).radius);
			break;
		default:
			Gizmos.DrawCube(Vector3.zero, Vector3.one * 1.005f);
			break;
		}
	}
}

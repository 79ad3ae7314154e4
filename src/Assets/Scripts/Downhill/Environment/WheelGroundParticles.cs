/*
 * Each frame, passes one wheel's state from the owning vehicle to every ground-particle emitter on
 * this object or its children. That state is zeroed while the wheel is off the ground. Nothing is
 * emitted until GroundInfo has been assigned from outside.
 */
using UnityEngine;

//-------------------------------------------------------------------------
public class WheelGroundParticles : MonoBehaviour, IOwned
{
	public enum WheelPosition
	{
		Front,
		Rear
	}

	[SerializeField]
	private IGroundParticles[] m_groundParticles;
	[SerializeField]
	private WheelPosition m_wheel;

	private Transform m_transformNow;
	private LayerMask m_layerMask;
	private IVehicleMotion m_vehicleMotion;
	private IVehicleLifecycle m_vehicleLifecycle;
	public GroundSampler GroundInfo { private get; set; }

	//-------------------------------------------------------------------------
	private void Awake()
	{
		m_transformNow = transform;
		m_layerMask = LayerMask.GetMask( LayerNames.GroundLayerName );
		m_vehicleMotion = transform.parent.GetComponentInParent<IVehicleMotion>();
		// The motion component found above must also implement IVehicleLifecycle, or this cast
		// throws.
		m_vehicleLifecycle = (IVehicleLifecycle)m_vehicleMotion;
		// Replaces whatever was serialized with the emitters found on this object and its
		// children.
		m_groundParticles = GetComponentsInChildren<IGroundParticles>();
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		if( GroundInfo == null )
		{
			return;
		}

		var speed = m_wheel == WheelPosition.Front ? m_vehicleMotion.Drift : m_vehicleMotion.Grip;
		var velocity = m_vehicleMotion.Throttle;
		var normal = (Vector2)m_vehicleMotion.GroundDirection;
		var impactCoefficient = m_wheel == WheelPosition.Front ? m_vehicleLifecycle.LeftSlipIntensity : m_vehicleLifecycle.RightSlipIntensity;

		// && binds tighter than ||, so only the ray on this wheel's side is checked. A ray
		// distance above 0.1 counts as airborne and zeroes every input, which drives each
		// emitter's rate to zero.
		if( m_wheel == WheelPosition.Front && m_vehicleLifecycle.LeftRayDistance > 0.1f || m_wheel == WheelPosition.Rear && m_vehicleLifecycle.RightRayDistance > 0.1f )
		{
			speed = 0;
			velocity = 0;
			normal = Vector2.zero;
			impactCoefficient = 0;
		}

		for( int i = 0; i < m_groundParticles.Length; ++i )
		{
			m_groundParticles[i].Emit(
				GroundInfo,
				m_transformNow.position,
				m_transformNow.rotation,
				speed,
				velocity,
				(PlanarVector)normal,
				impactCoefficient
			);
		}
	}
}

/*
 * Drives one particle system from ground samples. Each Emit call moves it to the wheel and sets a
 * distance-based emission rate, a jittered ground color, start speed, gravity, velocity
 * inheritance and size from the sample. It also adds a burst on strong impacts. Time-based
 * emission is switched off in OnEnable, so particles come only from distance travelled and from
 * those bursts. While enabled, EventBus listeners pause and resume the system.
 */
using UnityEngine;

//-------------------------------------------------------------------------
public class WheelParticleEmitter : MonoBehaviour, IGroundParticles
{
	[SerializeField]
	private ParticleSystem m_particleSystem;
	[SerializeField]
	private AnimationCurve m_size;
	[SerializeField]
	private AnimationCurve m_amount;
	[SerializeField]
	private float m_colorVarianceH = 0.1f;
	[SerializeField]
	private float m_colorVarianceS = 0.1f;
	[SerializeField]
	private float m_colorVarianceV = 0.1f;
	[SerializeField]
	private float m_amountScale = 30;
	[SerializeField]
	private AnimationCurve m_startSpeedByVelocity;
	[SerializeField]
	private AnimationCurve m_startSpeedByMass;
	[SerializeField]
	private AnimationCurve m_gravity;
	[SerializeField]
	private float m_impactEmission = 20;
	[SerializeField]
	private AnimationCurve m_velocityInheritanceByMass;

	private Transform m_transformNow;

	private ParticleSystem.InheritVelocityModule m_inheritVelocityModule;
	/// <summary>
	/// MinMaxCurve is a struct, so this copy is edited in Emit and assigned back to the module each
	/// time.
	/// </summary>
	private ParticleSystem.MinMaxCurve m_inheritVelocityCurve;

	//-------------------------------------------------------------------------
	private void OnEnable()
	{
		m_transformNow = m_particleSystem.transform;
		m_inheritVelocityModule = m_particleSystem.inheritVelocity;
		m_inheritVelocityCurve = m_inheritVelocityModule.curve;
		m_inheritVelocityCurve.mode = ParticleSystemCurveMode.TwoConstants;

		var emission = m_particleSystem.emission;
		emission.rate = 0;

		EventBus.AddListener( GameEvent.PauseStateChanged, _OnPauseStateChanged );
		EventBus.AddListener( GameEvent.FocusChanged, _OnFocusStateChanged );
	}

	//-------------------------------------------------------------------------
	private void OnDisable()
	{
		EventBus.RemoveListener( GameEvent.PauseStateChanged, _OnPauseStateChanged );
		EventBus.RemoveListener( GameEvent.FocusChanged, _OnFocusStateChanged );
	}

	//-------------------------------------------------------------------------
	private void _OnPauseStateChanged()
	{
		// Toggles on every pause event: a paused system resumes and a playing one pauses.
		if( m_particleSystem.isPaused )
		{
			m_particleSystem.Play();
		}
		else
		{
			m_particleSystem.Pause();
		}
	}

	//-------------------------------------------------------------------------
	private void _OnFocusStateChanged()
	{
		m_particleSystem.Play();
	}

	//-------------------------------------------------------------------------
	public void Emit( GroundSampler snowModel, Vector3 position, Quaternion rotation, float speed, float velocity, PlanarVector normal, float impactCoefficient )
	{
		transform.position = position;
		transform.rotation = rotation;

		var main = m_particleSystem.main;
		var emission = m_particleSystem.emission;
		// Example: speed 0.5, scale 30 and an amount curve value of 2 give 30 particles per unit
		// of distance.
		emission.rateOverDistanceMultiplier = speed * m_amountScale * m_amount.Evaluate( snowModel.ParticleCount );

		// Color is set before the early exit so it stays current even while the rate is near zero.
		var c = GetColor( snowModel );
		main.startColor = c;

		if( emission.rateOverDistanceMultiplier < 0.01f )
		{
			return;
		}

		float sign = 0;
		// At a velocity of 0.1 or below the angle stays 0, and the emitter keeps its default local
		// rotation.
		if( velocity > 0.1f )
		{
			sign = PlanarVector.SignedAngle( normal.Normalized(), new PlanarVector( transform.right ) );
		}

		m_transformNow.localRotation = Quaternion.Euler( 0, 80 * sign, 0 );
		// Start speed is the velocity and mass curve values times (1 + |angle|) times 0.3; curve
		// values 2 and 1 at angle 0 give 0.6.
		main.startSpeed = m_startSpeedByVelocity.Evaluate( velocity ) * m_startSpeedByMass.Evaluate( snowModel.ParticleWeight ) * ( 1 + Mathf.Abs( sign ) ) * 0.3f;

		main.gravityModifier = m_gravity.Evaluate( snowModel.ParticleWeight );

		m_inheritVelocityCurve.constantMin = m_velocityInheritanceByMass.Evaluate( snowModel.ParticleWeight ) * 0.8f;
		// The random inherit range spans 0.8 to 1.2 times the mass curve value.
		m_inheritVelocityCurve.constantMax = m_inheritVelocityCurve.constantMin * 1.5f;
		m_inheritVelocityModule.curve = m_inheritVelocityCurve;

		main.startSize = m_size.Evaluate( snowModel.ParticleSize );

		//---
		if( impactCoefficient > 0.1f )
		{
			// Impact burst: start speed is multiplied by ten times the coefficient and the emitter
			// is tilted halfway toward up. Then floor(coefficient × m_impactEmission) particles
			// are emitted at once, so 0.5 and 20 give 10 particles at five times the speed. Speed
			// and rotation are restored afterwards so continuous emission keeps its settings.
			var startSpeedMultiplier = main.startSpeedMultiplier;
			main.startSpeedMultiplier *= impactCoefficient * 10;

			var rotatation = m_transformNow.localRotation;
            m_transformNow.localRotation = Quaternion.Lerp( m_transformNow.localRotation, Quaternion.LookRotation( Vector3.up, m_transformNow.forward ), 0.5f );
			m_particleSystem.Emit( Mathf.FloorToInt( impactCoefficient * m_impactEmission ) );

			main.startSpeedMultiplier = startSpeedMultiplier;
			m_transformNow.localRotation = rotatation;
		}
    }

    //-------------------------------------------------------------------------
    private Color GetColor( GroundSampler snowModel )
	{
		// Outside a race the color is fully transparent. Inside one, the sampled color is jittered
		// by up to ± each variance in hue, saturation and value.
		if( RunController.CurrentRace != null )
		{
			var c = snowModel.BlendedColor;
			Color.RGBToHSV( c, out float h, out float s, out float v );

			h += UnityEngine.Random.Range( -m_colorVarianceH, m_colorVarianceH );
			s += UnityEngine.Random.Range( -m_colorVarianceS, m_colorVarianceS );
			v += UnityEngine.Random.Range( -m_colorVarianceV, m_colorVarianceV );
			c = Color.HSVToRGB( h, s, v );

			return c;
		}
		else
		{
			return Color.clear;
		}
	}
}

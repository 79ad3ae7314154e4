/*
 * Drives a ground-dust particle system. Each Emit call moves the effect and derives emission rate,
 * color, speed, gravity, velocity inheritance and size from the GroundSampler's surface values,
 * the speed and the turn angle. The system pauses on GameplayModeStart and plays on
 * GameplayModeEnd through EventBus listeners added in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class ImpactParticleEffect : MonoBehaviour, IGroundParticles
{
    [SerializeField]
    private ParticleSystem m_particleSystem;

    [SerializeField]
    private AnimationCurve m_size;

    [SerializeField]
    private AnimationCurve m_amount;

    [SerializeField]
    private AnimationCurve m_startSpeedByVelocity;

    [SerializeField]
    private AnimationCurve m_startSpeedByMass;

    [SerializeField]
    private AnimationCurve m_gravity;

    [SerializeField]
    private AnimationCurve m_velocityInheritanceByMass;

    [SerializeField]
    private float m_colorVarianceH = 0.1f;

    [SerializeField]
    private float m_colorVarianceS = 0.1f;

    [SerializeField]
    private float m_colorVarianceV = 0.1f;

    private Transform m_transform;
    /// <summary>
    /// Cached module and curve copy; because MinMaxCurve is a struct, Emit edits m_curve and must
    /// assign it back to the module for the change to apply.
    /// </summary>
    private ParticleSystem.InheritVelocityModule m_velInherit;
    private ParticleSystem.MinMaxCurve m_curve;

    void OnEnable()
    {
        m_transform = m_particleSystem.transform;
        m_velInherit = m_particleSystem.inheritVelocity;
        m_curve = m_velInherit.curve;

        m_curve.mode = ParticleSystemCurveMode.TwoConstants;

        ParticleSystem.EmissionModule emission = m_particleSystem.emission;

        // Rate starts at zero; only Emit raises it.
        emission.rate = 0;

        EventBus.AddListener(GameEvent.GameplayModeStart, PauseParticles);
        EventBus.AddListener(GameEvent.GameplayModeEnd, PlayParticles);
    }

    void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.GameplayModeStart, PauseParticles);
        EventBus.RemoveListener(GameEvent.GameplayModeEnd, PlayParticles);
    }

    void PauseParticles()
    {
        m_particleSystem.Pause();
    }

    void PlayParticles()
    {
        m_particleSystem.Play();
    }

    public void Emit(GroundSampler e, Vector3 position, Quaternion rotation, float initialMagnitude, float velocityMagnitude, PlanarVector normal, float responsRotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        float turn = 0;

        // Turn is the signed angle between the normal and the effect's right axis, computed only
        // above speed 0.1; otherwise it stays 0.
        if (velocityMagnitude > 0.1f)
        {
            turn = PlanarVector.SignedAngle(normal.Normalized(), new PlanarVector(transform.right));
        }

        ParticleSystem.EmissionModule emission = m_particleSystem.emission;
        // For example, initialMagnitude 1, turn 0.2, speed 10 and a curve value of 3 give (1 +
        // 0.2) * 10 * 3 = 36.
        emission.rate = (initialMagnitude + turn) * velocityMagnitude * m_amount.Evaluate(e.DustParticleCount);

        m_particleSystem.startColor = GetColor(e);

        // Color is already set, but rates under 0.01 skip everything below, leaving speed,
        // gravity, inheritance and size from the last call that passed.
        if (emission.rate.constant < 0.01f) return;

        // The emitter child yaws by 80 times turn, so turn 0.5 gives 40 degrees.
        m_transform.localRotation = Quaternion.Euler(0, 80 * turn, 0);

        // The last factor is (1 + |turn|) * 0.3: 0.3 with no turn, 0.6 at turn 1.
        m_particleSystem.startSpeed = m_startSpeedByVelocity.Evaluate(velocityMagnitude) * m_startSpeedByMass.Evaluate(e.ParticleWeight) * ((1 + Mathf.Abs(turn)) * 0.3f);
        m_particleSystem.gravityModifier = m_gravity.Evaluate(e.ParticleWeight);

        m_curve.constantMin = m_velocityInheritanceByMass.Evaluate(e.ParticleWeight) * 0.8f;
        // The max is 1.5 times the min plus turn, so min 0.4 with turn 0.2 gives a range of 0.4 to
        // 0.8.
        m_curve.constantMax = m_curve.constantMin * 1.5f + turn;

        m_velInherit.curve = m_curve;

        m_particleSystem.startSize = m_size.Evaluate(e.ParticleSize);
    }

    /// <summary>
    /// Jitters the sampler's blended color in HSV by up to the variance on each channel; a sampler
    /// that is not ready yields Color.clear, which is transparent.
    /// </summary>
    Color GetColor(GroundSampler e)
    {
        if (e.IsReady)
        {
            Color color = e.BlendedColor;
            float h, s, v;

            Color.RGBToHSV(color, out h, out s, out v);

            h += Random.Range(-m_colorVarianceH, m_colorVarianceH);
            s += Random.Range(-m_colorVarianceS, m_colorVarianceS);
            v += Random.Range(-m_colorVarianceV, m_colorVarianceV);

            color = Color.HSVToRGB(h, s, v);

            return color;
        }
        return Color.clear;
    }
}

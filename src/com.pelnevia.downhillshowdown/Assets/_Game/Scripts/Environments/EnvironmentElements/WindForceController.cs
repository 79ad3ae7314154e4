/*
 * Applies global wind to a particle system's force over lifetime. Awake enables the module with
 * zero two-constant curves on all axes. Each UpdateWind call then sets x and z to random ranges of
 * 90% to 110% of the scaled wind, leaving y at zero.
 */
using UnityEngine;

public class WindForceController : MonoBehaviour 
{
    ParticleSystem m_particleSystem;
    ParticleSystem.ForceOverLifetimeModule m_force;

    [SerializeField]
    private float m_windScale = 10;

    // Use this for initialization
    void Awake ()
    {
        m_particleSystem = GetComponent<ParticleSystem>();
        m_force = m_particleSystem.forceOverLifetime;

        m_force.x = GetMinMaxCurve();
        m_force.y = GetMinMaxCurve();
        m_force.z = GetMinMaxCurve();

        m_force.enabled = true;
    }

    private ParticleSystem.MinMaxCurve GetMinMaxCurve()
    {
        return new ParticleSystem.MinMaxCurve(0, 0){
            mode = ParticleSystemCurveMode.TwoConstants
        };
    }

    public void UpdateWind()
    {
        Vector4 wind = GlobalWind.WindVector;

        // For example, wind x of 2 with scale 10 gives a force range of 18 to 22.
        m_force.x = new ParticleSystem.MinMaxCurve((float)wind.x * 0.9f * m_windScale, (float)wind.x * 1.1f * m_windScale);
        m_force.z = new ParticleSystem.MinMaxCurve((float)wind.z * 0.9f * m_windScale, (float)wind.z * 1.1f * m_windScale);
    }
}

/*
 * Adds a decaying random jitter to this transform's position. StartShake sets the peak and
 * duration. ApplyShake, which the owner calls each frame, counts the time down and moves the
 * transform by a random local offset scaled by the current strength until the time runs out.
 */
using UnityEngine;

[RequireComponent(typeof(ICameraController))]
public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private float m_shakeIntensityScale;
    [SerializeField]
    private float m_shakeDurationScale;
    [SerializeField]
    private float m_minShakeTime;
    [SerializeField]
    private float m_maxShakeTime;
    [SerializeField]
    private float m_maxStrength;

    private bool m_isShaking;
    private float m_strenght;
    private float m_maxIntencityStrength;
    private float m_shakeTime;
    
    public CameraShake()
    {
        m_shakeIntensityScale = 1;
        m_shakeDurationScale = 1;
        m_minShakeTime = 0.1f;
        m_maxShakeTime = 0.4f;
        m_maxStrength = 1;
    }

    public void ApplyShake()
    {
        if (m_isShaking)
        {                      
            UpdateIntensity();                                               
            transform.Translate(Random.Range(-1f, 1f) * m_strenght, Random.Range(-1f, 1f) * m_strenght, Random.Range(-1f, 1f) * m_strenght, Space.Self);          
        }
    }

    public void StartShake(float intensity, float duration)
    {
        // A request weaker than the current strength is ignored.
        if (intensity < m_strenght) return;
        m_maxIntencityStrength = intensity*m_shakeIntensityScale;
        // The duration is clamped between the minimum and maximum: with the defaults, a duration
        // of 0.2 gives 0.3 s, and anything above 0.3 gives 0.4 s.
        m_shakeTime = m_minShakeTime + Mathf.Min(m_maxShakeTime - m_minShakeTime, duration * m_shakeDurationScale);
        m_isShaking = true;
    }

    private void UpdateIntensity()
    {
        m_shakeTime -= Scheduler.GetDeltaTime();
        // Strength falls linearly with the remaining time and is capped by m_maxStrength; for
        // example, a peak of 5 with 0.1 s left gives 0.5.
        m_strenght = Mathf.Min(m_maxIntencityStrength * m_shakeTime, m_maxStrength);
        if (m_shakeTime <= 0)
        {
            m_strenght = 0;
            m_isShaking = false;
        }
    }
}

/*
 * Sways the front and rear lights with Perlin noise and shows the light group only on night
 * tracks. SetShakeStrength scales both how fast the noise is walked and how far the lights turn,
 * so zero strength freezes them level.
 */
using UnityEngine;

public class HeadlightSway : MonoBehaviour
{
	[SerializeField]
	private GameObject m_lightGroup;
	[SerializeField]
	private Transform m_frontLight;
	[SerializeField]
	private Transform m_rearLight;
	[SerializeField]
	private float m_shakeFrequency = 1f; 
	[SerializeField]
	private Vector2 m_rotationShake;

	private bool m_nightMode;
	private float m_shakeStrength;
	private float m_currentTime;

	private void OnEnable()
	{
		RefreshLightGroup();
	}

    public void SetLightGroupVisible(bool lightActive)
    {
        m_lightGroup.SetActive(lightActive && m_nightMode);
    }

    public void SetShakeStrength(float speed)
    {
       m_shakeStrength = speed;
    }

    private void LateUpdate()
	{
		m_currentTime += Scheduler.GetDeltaTime() * m_shakeStrength * m_shakeFrequency;

        // Noise minus 0.5 spans about ±0.5, so rotationShake.x = 10 at strength 1 tilts within
        // about ±5 degrees. The offsets 1 and 4.21 keep the two axes from moving together.
        var rotation = Quaternion.Euler(
            (Mathf.PerlinNoise(m_currentTime + 1f, 0f) - 0.5f) * m_rotationShake.x * m_shakeStrength,
            (Mathf.PerlinNoise(m_currentTime + 4.21f, 0f) - 0.5f) * m_rotationShake.y * m_shakeStrength,
            0
        );

        m_frontLight.localRotation = rotation;
        m_rearLight.localRotation = rotation;
    }

	public void RefreshLightGroup()
	{
		m_nightMode = TrackSelector.TimeOfDay == Sides.Night;
		m_lightGroup.SetActive( m_nightMode );
	}
}

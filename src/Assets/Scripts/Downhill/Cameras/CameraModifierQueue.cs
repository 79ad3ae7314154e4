using UnityEngine;

/// <summary>
/// Blends the camera towards a volume transform and back.
/// </summary>
public class CameraBlend {
	private Transform m_queueTransform;
	private float m_currentLerp;
	private bool m_isActive = false;
	private bool m_isEnter = false;
	private float m_normalizedTime;
	private float m_influence = 1.0f;
	private float m_unitIdentity = 1.0f;


	/// <summary>
	/// Stops the blend immediately.
	/// </summary>
	public void Clear()
	{
		m_isActive = false;
		m_normalizedTime = 0.0f;
		m_unitIdentity = 1.0f;
		m_isEnter = false;
		m_currentLerp = 0.0f;
	}


	/// <summary>
	/// Starts blending towards the given transform.
	/// </summary>
	/// <param name="queueTransform">Target transform.</param>
	/// <param name="influence">Maximum blend weight.</param>
	/// <param name="animationScale">Transition time.</param>
	public void Start(Transform queueTransform, float influence, float animationScale)
	{
		m_influence = influence;
		m_queueTransform = queueTransform;
		// Rate per second: a transition time of 0.5 gives 2.
		m_unitIdentity = 1.0f / animationScale;
		m_isActive = true;
		// Resumes in proportion to the current weight, so interrupting an exit doesn't restart
		// from zero: weight 0.3 of influence 0.6 starts at 0.5.
		m_normalizedTime = m_currentLerp / m_influence;
		m_isEnter = true;
	}

	/// <summary>
	/// Blends back out of the override.
	/// </summary>
	/// <param name="animationScale">Animation scale.</param>
	public void Reset(float animationScale)
	{
		m_unitIdentity = 1.0f / animationScale;
		m_isActive = true;
		// Mirrored because Step eases with 1 - time when exiting, so weight falls from its current
		// value rather than jumping.
		m_normalizedTime =  1.0f - (m_currentLerp / m_influence);
		m_isEnter = false;

	}

	/// <summary>
	/// Updates the transform reference regarding volume transform adjustments.
	/// </summary>
	/// <returns><c>true</c>, while the blend still affects the camera, <c>false</c> otherwise.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="deltaTime">Delta time.</param>
	public bool Step(Transform camera, float deltaTime)
	{
		if (m_isActive)
		{
			m_normalizedTime += deltaTime * m_unitIdentity;

			m_currentLerp = Mathf.SmoothStep(0.0f, m_influence, m_isEnter ? m_normalizedTime : 1.0f - m_normalizedTime);

			if (m_normalizedTime >= 1.0f)
			{
				m_currentLerp = m_isEnter ? m_influence : 0.0f;
				m_isActive = false;
			}
		}


		// A finished enter keeps the weight at influence, so the camera stays pulled towards the
		// volume until Reset blends it out.
		if (m_isActive || m_currentLerp > 0.01f)
		{
			Interpolate(camera);
			return true;
		}

		return false;
	}

	void Interpolate(Transform target)
	{
		// Blends from wherever the camera already is this frame.
		target.position = Vector3.Lerp(target.position, m_queueTransform.position, m_currentLerp);
		target.rotation = Quaternion.Slerp(target.rotation, m_queueTransform.rotation, m_currentLerp);
	}
	public override int GetHashCode()
	{
		return m_queueTransform.GetInstanceID();
	}

}

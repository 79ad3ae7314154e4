public partial class LockOnZone : UnityEngine.MonoBehaviour, ITrackable
{
	public LockOnZone()
	{
		m_maxStrength = 1f;
	}

	public bool IsDestroyed
	{
		get
		{
			return this == null;
		}
	}

	public float LockRange
	{
		get
		{
			return m_ignoreDistance;
		}
	}

	public float ResolvedLockDistance
	{
		get
		{
			bool a = m_maxStrength > 0.999f;
			return a ? m_lockOnDistance : m_ignoreDistance * (m_maxStrength - 1f);
		}
	}

	public TargetKind Layer
	{
		get
		{
			return TargetKind.Secondary;
		}
	}

	public UnityEngine.Vector3 TriggerCenter
	{
		get
		{
			return cachedTransform.position + m_triggerCenterOffset;
		}
	}

	public UnityEngine.Vector3 Origin
	{
		get
		{
			return cachedTransform.position;
		}
	}

	public UnityEngine.Vector3 Position
	{
		get
		{
			return cachedTransform.position;
		}
	}

	public UnityEngine.Vector3 Offset
	{
		get
		{
			return UnityEngine.Vector3.zero;
		}
	}

	public float Padding
	{
		get
		{
			return 0f;
		}
	}

	private void Awake()
	{
		cachedTransform = base.transform;
	}

	private void OnEnable()
	{
		EventBus.AddListener(GameEvent.TrackLoaded, RegisterZone);
	}

	private void OnDisable()
	{
		EventBus.RemoveListener(GameEvent.TrackLoaded, RegisterZone);
		ScreenManager.GamePanel.Unregister(this);
	}

	private void RegisterZone()
	{
		ScreenManager.GamePanel.Register(this);
	}

	private void OnDrawGizmosSelected()
	{
		bool flag = cachedTransform == null;
		if (flag)
		{
			cachedTransform = base.transform;
		}
		UnityEngine.Vector3 vector = Origin;
		UnityEngine.Vector3 vector2 = TriggerCenter;
		m_lockOnDistance = UnityEngine.Mathf.Min(m_ignoreDistance * 0.9f, m_lockOnDistance);
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Gizmos.DrawWireSphere(vector, 1f);
		UnityEngine.Gizmos.color = ((m_maxStrength < 0.999f) ? UnityEngine.Color.green : UnityEngine.Color.yellow);
		UnityEngine.Gizmos.DrawWireSphere(vector2, LockRange);
		bool flag2 = m_maxStrength > 0.999f;
		if (flag2)
		{
			UnityEngine.Gizmos.DrawSphere(vector2, ResolvedLockDistance);
		}
	}
}

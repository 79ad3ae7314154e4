public partial class LockOnZone : UnityEngine.MonoBehaviour, ITrackable
{
	public LockOnZone()
	{
		// A strength of 1 counts as full lock-on, so Radius uses m_lockOnDistance.
		m_maxStrength = 1f;
	}

	public bool IsInvalid()
	{
		return this == null;
	}

	public float Range
	{
		get
		{
			return m_ignoreDistance;
		}
	}

	public float Radius
	{
		get
		{
			bool a = m_maxStrength > 0.999f;
			// Above 0.999 is treated as full strength and uses the lock-on distance. Otherwise the
			// result is m_ignoreDistance * (strength - 1); for example, ignore 100 and strength
			// 0.5 give -50.
			return a ? m_lockOnDistance : m_ignoreDistance * (m_maxStrength - 1f);
		}
	}

	public TargetKind Kind
	{
		get
		{
			return TargetKind.CameraException;
		}
	}

	public UnityEngine.Vector3 FocalPoint
	{
		get
		{
			return cachedTransform.position + m_triggerCenterOffset;
		}
	}

	public UnityEngine.Vector3 OriginPoint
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

	public UnityEngine.Vector3 Direction
	{
		get
		{
			return UnityEngine.Vector3.zero;
		}
	}

	public float Impact
	{
		get
		{
			return 0f;
		}
	}

	private void Awake()
	{
		// Cached so the position getters and gizmos reuse one Transform reference.
		cachedTransform = base.transform;
	}

	private void OnEnable()
	{
		// Registration waits for the TrackLoaded event instead of happening on enable.
		EventBus.AddListener(GameEvent.TrackLoaded, RegisterZone);
	}

	private void OnDisable()
	{
		EventBus.RemoveListener(GameEvent.TrackLoaded, RegisterZone);
		// Removes the zone from the panel when disabled, in addition to dropping the listener.
		ScreenManager.GamePanel.Unregister(this);
	}

	private void RegisterZone()
	{
		ScreenManager.GamePanel.Register(this);
	}

	private void OnDrawGizmosSelected()
	{
		// In the editor, gizmos can be drawn before Awake has cached the transform, so it is
		// cached here when missing.
		bool flag = cachedTransform == null;
		if (flag)
		{
			cachedTransform = base.transform;
		}
		UnityEngine.Vector3 vector = OriginPoint;
		UnityEngine.Vector3 vector2 = FocalPoint;
		// Drawing writes back into the serialized field, clamping lock-on to 90% of the ignore
		// distance; ignore 50 with lock-on 60 becomes 45.
		m_lockOnDistance = UnityEngine.Mathf.Min(m_ignoreDistance * 0.9f, m_lockOnDistance);
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		UnityEngine.Gizmos.DrawWireSphere(vector, 1f);
		// Green marks partial strength and yellow marks full strength. The solid lock-on sphere is
		// drawn only for full strength.
		UnityEngine.Gizmos.color = ((m_maxStrength < 0.999f) ? UnityEngine.Color.green : UnityEngine.Color.yellow);
		UnityEngine.Gizmos.DrawWireSphere(vector2, Range);
		bool flag2 = m_maxStrength > 0.999f;
		if (flag2)
		{
			UnityEngine.Gizmos.DrawSphere(vector2, Radius);
		}
	}

	[UnityEngine.SerializeField]
	private float m_maxStrength;

	[UnityEngine.SerializeField]
	private float m_ignoreDistance;

	[UnityEngine.SerializeField]
	private float m_lockOnDistance;

	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 m_triggerCenterOffset;

	private UnityEngine.Transform cachedTransform;
}

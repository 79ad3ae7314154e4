public partial class FollowMover : UnityEngine.MonoBehaviour, ITrackable
{
	/// <summary>
	/// Starts unlimited. m_speed2Distance is the factor that turns the target's velocity into a
	/// camera offset distance.
	/// </summary>
	public FollowMover()
	{
		m_speed2Distance = 0.22f;
		isUnlimited = true;
	}

	public bool IsInvalid()
	{
		return this == null;
	}

	public float Range
	{
		get
		{
			// When unlimited, returns float.MaxValue in place of the fixed 150.
			return isUnlimited ? 3.40282347E+38f : 150f;
		}
	}

	public float Radius
	{
		get
		{
			// Follows the same rule as Range: float.MaxValue when unlimited, 50 otherwise.
			return isUnlimited ? 3.40282347E+38f : 50f;
		}
	}

	public TargetKind Kind
	{
		get
		{
			// The same flag picks CameraFocus for unlimited movers and CameraException for limited
			// ones.
			return isUnlimited ? TargetKind.CameraFocus : TargetKind.CameraException;
		}
	}

	public UnityEngine.Vector3 Position
	{
		get
		{
			return targetFrame.ReferencePosition;
		}
	}

	public UnityEngine.Vector3 FocalPoint
	{
		get
		{
			// Leads the target's reference position by the smoothed offset that FixedUpdate and
			// Update build.
			return targetFrame.ReferencePosition + currentOffset;
		}
	}

	public UnityEngine.Vector3 OriginPoint
	{
		get
		{
			return targetFrame.ReferencePosition;
		}
	}

	public UnityEngine.Vector3 Direction
	{
		get
		{
			return targetFrame.Velocity;
		}
	}

	public float Impact
	{
		get
		{
			return targetFrame.Throttle;
		}
	}

	public void Configure(IVehicleMotion motion, ITrackStatus status, bool unlimited)
	{
		targetFrame = motion;
		settings = status;
		isUnlimited = unlimited;
		// The smoother is rebuilt only when it is missing or its size is not 40, so a repeated
		// Configure reuses the existing smoother.
		int sampleCount = 40;
		if (smoother == null || smoother.GetSize() != sampleCount)
		{
			smoother = new VectorSmoother();
			smoother.Initialize(sampleCount);
		}
		// Until this is set, FixedUpdate and Update return early, because targetFrame and settings
		// are still null.
		isConfigured = true;
	}

	private void FixedUpdate()
	{
		if (!isConfigured)
		{
			return;
		}
		// Elevation stretches the whole offset; for example, an Elevation of 0.5 gives a factor of
		// 1.5.
		float factor = 1f + settings.Elevation;
		// Planar y maps to world z, and height comes from speed at one eighth scale. With planar
		// velocity (10, 4), speed 12 and factor 1, the sample is (2.2, 0.33, 0.88).
		smoother.Add(
			new UnityEngine.Vector3(
				targetFrame.PlanarVelocity.x * m_speed2Distance * factor, 
				targetFrame.Speed * m_speed2Distance * 0.125f * factor, 
				targetFrame.PlanarVelocity.y * m_speed2Distance * factor));
	}

	private void Update()
	{
		if (!isConfigured)
		{
			return;
		}
		// The blend rate is deltaTime times (throttle + 1), capped at 10. At dt 0.02, throttle 0
		// moves 2% of the way; throttle 20 hits the cap and moves 20%.
		currentOffset = UnityEngine.Vector3.Lerp(
			currentOffset, 
			smoother.GetAverage(), 
			Scheduler.GetDeltaTime() * 
				UnityEngine.Mathf.Min(10f, targetFrame.Throttle + 1f));
	}

	public void SetRegistered(bool registered)
	{
		// With no GamePanel, the call does nothing in either direction.
		if (ScreenManager.GamePanel != null)
		{
			if (registered)
			{
				ScreenManager.GamePanel.Register(this);
			}
			else
			{
				ScreenManager.GamePanel.Unregister(this);
			}
		}
	}

	private void OnDisable()
	{
		// Disabling always unregisters, while registering happens only when a caller passes true.
		SetRegistered(false);
	}

	private float m_speed2Distance;

	private bool isUnlimited;

	private IVehicleMotion targetFrame;

	private ITrackStatus settings;

	private VectorSmoother smoother;

	private bool isConfigured;

	private UnityEngine.Vector3 currentOffset;
}

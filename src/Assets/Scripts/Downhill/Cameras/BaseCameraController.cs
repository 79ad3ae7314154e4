using UnityEngine;

/// <summary>
/// Controls typical property of the main camera in most scenes.
/// </summary>
public abstract partial class CameraRigBase : MonoBehaviour, IAnimatable {

	#region members
	/// <summary>
	/// Corners per frustum slice, which is the array length CalculateFrustumCorners fills.
	/// </summary>
	const int NUM_FRUSTUMCORNERS = 4;

	[SerializeField] MonoBehaviour[] m_postFX;

	Transform m_transform;
	float localFocalDistance;
	Pelnevia.CommonInterfaces.IDepthOfField m_DOF;
	bool m_hasDOF;
	Vector3[] m_frustumCorners;
	Vector3[] m_projectedFrustomCorners;
	Rect m_frustumRect;
	PlanarVector m_planarTarget;
	#endregion members

	#region properties

	/// <summary>
	/// The camera driven by this controller, found on the same gameobject or in its children.
	/// </summary>
	/// <value>The CAMERA.</value>
	public Camera ActiveCamera { get; protected set; }

	// The rider the cameras follow.
	public Transform MainCharacterTransform => PlayerManager.FirstPlayer.Controller.SeatTransform;

	/// <summary>
	/// Point in front of the camera at the current focal distance.
	/// </summary>
	/// <value>The focus point.</value>
	public Vector3 FocusPoint => m_transform.position + (m_transform.forward * localFocalDistance);

	#endregion properties

	/// <summary>
	/// Called at the end of Initialize() so subclasses can set up their own references.
	/// </summary>
	protected abstract void OnInitialize();

	/// <summary>
	/// Optional hook for subclasses.
	/// </summary>
	public virtual void OnInitSubclass()
	{		
	}

	/// <summary>
	/// Runs the per-frame camera update once now.
	/// </summary>
	public virtual void ForceUpdate()
	{
	}

	/// <summary>
	/// Initialization, sets up references to necessary associations.
	/// </summary>
	public void Initialize()
	{		
		// A camera on this object takes precedence. Otherwise the first camera found in the
		// children is used. Everything below needs one.
		ActiveCamera = GetComponent<Camera>();
		if (ActiveCamera == null)
		{
			ActiveCamera = GetComponentInChildren<Camera>();
		}

		// The full viewport, so the corners span the whole view.
		m_frustumRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		// Allocated once and reused by every visibility call, so those calls do not allocate.
		m_frustumCorners = new Vector3[NUM_FRUSTUMCORNERS];
		m_projectedFrustomCorners = new Vector3[NUM_FRUSTUMCORNERS];

		m_transform = ActiveCamera.transform;

		// The depth of field effect is looked up under the camera's transform, not this object.
		// m_hasDOF caches the null check for UpdateDepth.
		m_DOF = m_transform.GetComponentInChildren<Pelnevia.CommonInterfaces.IDepthOfField>();
		m_hasDOF = m_DOF != null;

		#region run subclass init
		// Runs last so that subclasses see ActiveCamera and the depth of field reference already
		// set.
		OnInitialize();
		#endregion run subclass init
	}

    /// <summary>
    /// Toggle any post process effects associated with the camera if needed.
    /// </summary>
    /// <param name="toggle">If set to <c>true</c> toggle.</param>
    public void SetPostEffectsEnabled(bool toggle)
    {
		for (int i = 0; i < m_postFX.Length; i++)
		{
			m_postFX[i].enabled = toggle;
		}
    }

	#region DOF

	/// <summary>
	/// Gets or sets the focal distance and passes it on to the depth of field effect.
	/// </summary>
	/// <value>The focal distance.</value>
	protected float FocusDistance {
		get { return this.localFocalDistance; }
		set 
		{
			this.localFocalDistance = value;
			UpdateDepth();
		}
	}

	/// <summary>
	/// Updates the depth of focus to <localDepthOfFocus>.
	/// </summary>
	void UpdateDepth()
	{
		if (m_hasDOF)
		{
			m_DOF.SetDOFFocalDistance(localFocalDistance);
		}
	}

	#endregion DOF

	#region visibility

	/// <summary>
	/// Calculates a bounding box around the camera frustum. Used for visibility tests.
	/// </summary>
	/// <returns>A bounding box bounding the camera frustum at a certain distance.</returns>
	/// <param name="frustumBoundsOffset">Size of the box around the camera position.</param>
	/// <param name="frustumDepth">At which depth the frustum is calculated.</param>
	/// <param name="maxDistance">Additional offset from the camera position, e.g. to include the characters height.</param>
	public Bounds GetFrustumBounds(float frustumBoundsOffset, float frustumDepth, Vector3 maxDistance)
	{
		// Starts as a cube with side frustumBoundsOffset centred on the camera, e.g. 2 gives a
		// 2x2x2 box. It then grows to include the offset point and the four frustum corners.
		Bounds container = new Bounds(m_transform.position, new Vector3(frustumBoundsOffset, frustumBoundsOffset, frustumBoundsOffset));
		container.Encapsulate(m_transform.position + maxDistance);

		// Corners come back in camera-local space, hence the TransformPoint below.
		ActiveCamera.CalculateFrustumCorners(m_frustumRect, frustumDepth, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);

		for (int i = 0; i < NUM_FRUSTUMCORNERS; i++)
		{
			m_projectedFrustomCorners[i] = m_transform.TransformPoint(m_frustumCorners[i]);
			container.Encapsulate(m_projectedFrustomCorners[i]);
		}

		return container;
	}

	/// <summary>
	/// Calculates the left, right and back planes of a frustum-like volume around the player on the ground plane.
	/// </summary>
	/// <param name="rejectionStepback">How far the planes are pushed outwards and behind the camera.</param>
	/// <param name="frustumDepth">At which depth the frustum is calculated.</param>
	/// <param name="playerPosition">Where the player is located atm.</param>
	/// <param name="planes">Resulting planes</param>
	public void FitFrustumPlanes(float rejectionStepback, float frustumDepth, Vector3 playerPosition, ref FrustumBounds planes)
	{
		m_planarTarget = PlanarVector.From(playerPosition);

		ActiveCamera.CalculateFrustumCorners(m_frustumRect, frustumDepth, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);

		for (int i = 0; i < NUM_FRUSTUMCORNERS; i++)
		{
			// These world-space corners are also what GetHeightRange reads.
			m_projectedFrustomCorners[i] = m_transform.TransformPoint(m_frustumCorners[i]);
		}

		PlanarVector target = PlanarVector.From(playerPosition);
		PlanarVector xAxis = PlanarVector.From(m_transform.right);

		// Unity returns the corners as bottom-left, top-left, top-right and bottom-right, so 0 and
		// 3 are the bottom-left and bottom-right corners. Each side plane is pushed outward by
		// rejectionStepback along the camera's right axis.
		PlanarVector leftPlaneOrigin = PlanarVector.From(m_projectedFrustomCorners[0] - (m_transform.right * rejectionStepback));
		PlanarVector rightPlaneOrigin = PlanarVector.From(m_projectedFrustomCorners[3] + (m_transform.right * rejectionStepback));
		// The back plane sits rejectionStepback behind the camera.
		PlanarVector backPlaneOrigin = PlanarVector.From(m_transform.position - (m_transform.forward * rejectionStepback));

		// Shift the side plane the player leans towards
		float sideShift = PlanarVector.Dot(PlanarVector.Subtract(leftPlaneOrigin, rightPlaneOrigin).Normalized(), target);
		// Only one side plane moves per call, and the sign of sideShift chooses which.
		if (sideShift > 0.0f)
		{
			leftPlaneOrigin = PlanarVector.Subtract(leftPlaneOrigin, PlanarVector.Scale(xAxis, sideShift));
		}
		else
		{
			rightPlaneOrigin = PlanarVector.Subtract(rightPlaneOrigin, PlanarVector.Scale(xAxis, sideShift));
		}

		// Correct the back plane along the left edge
		PlanarVector leftDirection = PlanarVector.Subtract(backPlaneOrigin, leftPlaneOrigin).Normalized();
		float leftShift = PlanarVector.Dot(target, leftDirection);
		// The back plane moves only when the target projects positively onto the edge direction.
		if (leftShift > 0.0f)
		{
			backPlaneOrigin = PlanarVector.Add(backPlaneOrigin, PlanarVector.Scale(leftDirection, leftShift));
		}

		// Correct the back plane along the right edge
		PlanarVector rightDirection = PlanarVector.Subtract(backPlaneOrigin, rightPlaneOrigin).Normalized();
		float rightShift = PlanarVector.Dot(target, rightDirection);
		if (rightShift > 0.0f)
		{
			backPlaneOrigin = PlanarVector.Add(backPlaneOrigin, PlanarVector.Scale(rightDirection, rightShift));
		}

		// The caller's FrustumBounds is reused when one is given, so repeated calls do not
		// allocate.
		if (planes == null)
		{
			planes = new FrustumBounds(leftPlaneOrigin, rightPlaneOrigin, backPlaneOrigin);
		}
		else
		{
			planes.ResetValues(leftPlaneOrigin, rightPlaneOrigin, backPlaneOrigin);
		}
	}

	/// <summary>
	/// Creates height levels aligned for all corners of the camera frustum. The goal is to check which items are outside the camera directly.
	/// If so, they don't have to be calculated as they are not visible. 
	/// </summary>
	/// <returns>The height map.</returns>
	/// <param name="distanceMultiplier">Margin added below and above the range.</param>
	public HeightRange GetHeightRange(float distanceMultiplier)
	{
		// Uses the corners cached by the last GetFrustumBounds or FitFrustumPlanes call, so call
		// one of those first. Until then the array holds zero vectors.
		HeightRange heightMap = new HeightRange(m_projectedFrustomCorners[0].y, m_projectedFrustomCorners[1].y);
		heightMap.AddSample(m_projectedFrustomCorners[2].y);
		heightMap.AddSample(m_projectedFrustomCorners[3].y);
		heightMap.AddSample(m_transform.position.y);

		// distanceMultiplier is added as a flat margin, e.g. heights 3 to 10 with a margin of 2
		// become 1 to 12.
		heightMap.SetMin(heightMap.Min() - distanceMultiplier);
		heightMap.SetMax(heightMap.Max() + distanceMultiplier);

		return heightMap;
	}

	/// <summary>
	/// Performs cullback test on the <bounds>.
	/// </summary>
	/// <returns><c>true</c>, if the given bounds are visible, <c>false</c> otherwise.</returns>
	/// <param name="bounds">Bounds to test.</param>
	/// <param name="distance">Distance in world units.</param>
	public bool IsBoundsInFrustum(Bounds bounds, float distance)
	{
		// Temporarily limit the far plane to our test distance
		float originalFarDistance = ActiveCamera.farClipPlane;
		// The far plane is shortened so that the test ignores anything beyond distance. It is
		// restored as soon as the planes are built and before the test runs, so the camera's own
		// setting is left unchanged.
		ActiveCamera.farClipPlane = distance;
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(ActiveCamera);
		ActiveCamera.farClipPlane = originalFarDistance; // restore the original settings
		return GeometryUtility.TestPlanesAABB(planes, bounds);
	}
    #endregion visibility


    #region script management

    /// <summary>
    /// Gets the transform of this controller.
    /// </summary>
    /// <value>The transform.</value>
    Transform IAnimatable.transform { get { return transform; } }

	#endregion script management
}

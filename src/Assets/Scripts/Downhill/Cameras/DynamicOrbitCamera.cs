using UnityEngine;
using System.Collections.Generic;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Cameras.Modifier;

/// <summary>
/// Camera controller that orbits its targets at a dynamic distance and pitch.
/// </summary>
[ExecuteInEditMode]
public partial class DynamicOrbitCamera : MonoBehaviour, ICameraController
{

	#region properties

	/// <summary>
	/// Gets or sets the heading.
	/// Heading is the horizontal angle between camera and character.
	/// </summary>
	/// <value>The heading.</value>
	public float Heading { get { return m_heading; } set { m_heading = value; } }


	/// <summary>
	/// Gets the distance between camera and character.
	/// </summary>
	/// <value>The distance.</value>
	public float Distance { get { return m_currentDistance; } }

	#endregion properties

	#region constants
	private readonly Vector3 m_collisionShift = new Vector3(0.0f, 15.0f, 0.0f);
	private const float RAYCAST_DISTANCE = 30.0f;
	[SerializeField, Range(0.0f, 360.0f)]
	float m_heading = 20.0f;
	#endregion constants


	#region members

	[SerializeField]
	DynamicCameraParameters m_dynamicCameraParameters;

	List<CameraBlend> m_freeModifierQueue;
	List<CameraBlend> m_modifierVolumeQueue;
	List<SplineProjector> m_localizedObjectsInScene = new List<SplineProjector>();
	CameraModifierParameters m_frozenModifierParameters;

	[SerializeField] AnimationCurve m_distanceCurve; ///< Remap distance flow towards user selected range
	[SerializeField] AnimationCurve m_pitchCurve; ///< Remap pitch flow towards user selected range
	[SerializeField] AnimationCurve m_verticalShiftCurve;

	[SerializeField, Space] private float m_minGroundDistance = 1.0f; ///< Min distance camera may be away from the ground
	[SerializeField] private LayerMask m_collisionLayerMask; ///< Interesting layers, e.g. obstacles, ground, etc.
	[SerializeField] private float m_regainLineOfSightSpeed = 1.0f; ///< How fast the camera regains line of sight after it has been blocked, e.g. via obstacles

	float m_currentDistance = 20.0f;
	float m_currentPitch = 60.0f;
	bool m_initialized = false;
	float m_currentVerticalShift = 0f;
	Vector3 m_calcFocalOrigin;
	float m_currentMinDistance;
	float m_currentLineOfSightBonus = 0.0f;
	Transform m_transform;
	Camera m_camera;

	Vector3 m_currentPosition;
	Vector3 m_targetCenter;
	FollowCameraTrigger m_followTrigger;
	System.Action<float> m_onReviewDistanceToFocusPoint;

	List<ITrackable> primaryTargets = new List<ITrackable>();
	List<ITrackable> constraintTargets = new List<ITrackable>();
	List<ITrackable> secondaryTargets = new List<ITrackable>();
	SmoothedValue m_calculationBuffer;
	SmoothedValue m_targetCenterBuffer;
	SmoothedValue m_distanceBuffer;
	#endregion members


    #region Access

	/// <summary>
	/// Add a camera target.
	/// </summary>
	/// <param name="point">Item that informs the camera.</param>
	public void AddOriginPoint(ITrackable point)
	{
		switch (point.Kind)
		{
			case TargetKind.CameraFocus:
			if (!primaryTargets.Contains(point))
			{
				primaryTargets.Add(point);
			}
			break;
			case TargetKind.CameraException:
			if (!constraintTargets.Contains(point))
			{
				constraintTargets.Add(point);
			}
			break;
			case TargetKind.DistantHelper:
			if (!secondaryTargets.Contains(point))
			{
				secondaryTargets.Add(point);
			}
			break;
		}

		ResetReferences();
	}

	/// <summary>
	/// Remove a camera target.
	/// </summary>
	/// <param name="point">Item will be removed.</param>
	public void RemoveOriginPoint(ITrackable point)
	{
		switch (point.Kind)
		{
			case TargetKind.CameraFocus:
			if (primaryTargets.Contains(point))
			{
				primaryTargets.Remove(point);
			}
			break;
			case TargetKind.CameraException:
			if (constraintTargets.Contains(point))
			{
				constraintTargets.Remove(point);
			}
			break;
			case TargetKind.DistantHelper:
			if (secondaryTargets.Contains(point))
			{
				secondaryTargets.Remove(point);
			}
			break;
		}
	}

	/// <summary>
	/// Register a spline projector that pulls the camera.
	/// </summary>
	/// <param name="volume">Spline projector.</param>
	public void Register(SplineProjector volume)
	{
		if (!m_localizedObjectsInScene.Contains(volume))
		{
			m_localizedObjectsInScene.Add(volume);
		}
	}

	/// <summary>
	/// Unregister a spline projector.
	/// </summary>
	/// <param name="volume">Spline projector.</param>
	public void Unregister(SplineProjector volume)
	{
		if (m_localizedObjectsInScene.Contains(volume))
		{
			m_localizedObjectsInScene.Remove(volume);
		}
	}

	#endregion Access

	#region Runtime

	private void OnEnable()
	{
		EventBus.AddListener(PlayerEvent.CHARACTER_CHANGED, OnAlterContext);
		EventBus.AddListener(GameEvent.CONTROL_CHANGED, OnAlterContext);
		EventBus.AddListener(CheatEventId.TELEPORT_FORWARD, OnAlterContext);
		EventBus.AddListener(CheatEventId.TELEPORT_BACKWARD, OnAlterContext);
	}

	private void OnDisable()
	{
		EventBus.RemoveListener(PlayerEvent.CHARACTER_CHANGED, OnAlterContext);
		EventBus.RemoveListener(GameEvent.CONTROL_CHANGED, OnAlterContext);
	}

	private void OnDestroy()
	{
		EventBus.RemoveListener(CheatEventId.TELEPORT_FORWARD, OnAlterContext);
		EventBus.RemoveListener(CheatEventId.TELEPORT_BACKWARD, OnAlterContext);
	}


	void OnAlterContext()
	{
		if (m_followTrigger != null)
		{
			m_followTrigger.ClearTargets();
		}

		primaryTargets.RemoveAll(x => x.IsInvalid());
		constraintTargets.RemoveAll(x => x.IsInvalid());
		secondaryTargets.RemoveAll(x => x.IsInvalid());

		m_currentLineOfSightBonus = 0.0f;
		m_currentMinDistance = 0.0f;
	}

	#endregion Runtime

	#region initialization

	/// <summary>
	/// Accept a review delegate for distance 
	/// </summary>
	/// <param name="targetDistance">Receives the distance between camera and view target.</param>
	public void Subscribe(System.Action<float> targetDistance)
	{
		m_onReviewDistanceToFocusPoint = targetDistance;

		m_calculationBuffer = new SmoothedValue();
		m_targetCenterBuffer = new SmoothedValue();
		m_distanceBuffer = new SmoothedValue();

		m_calculationBuffer.Initialize(60, 0.0f);
		m_targetCenterBuffer.Initialize(60, 0.0f);
		m_distanceBuffer.Initialize(60, 0.0f);

		ResetReferences();
	}

	/// <summary>
	/// Initializes the/reset controller references
	/// </summary>
	void ResetReferences()
	{
		if (primaryTargets == null || primaryTargets.Count < 1)
		{
			m_initialized = false;
			return;
		}

		if (m_initialized)
		{
			return;
		}

		m_targetCenterBuffer.Fill(0.0f);
		m_calculationBuffer.Fill(0.0f);
		m_distanceBuffer.Fill(0.0f);

		m_dynamicCameraParameters.SnapToDefault();

		if (m_modifierVolumeQueue != null)
		{
			for (int i = 0; i < m_modifierVolumeQueue.Count; i++)
			{
				m_modifierVolumeQueue[i].Clear();
			}
		}

		m_freeModifierQueue = new List<CameraBlend>();
		m_modifierVolumeQueue = new List<CameraBlend>();
		m_localizedObjectsInScene = m_localizedObjectsInScene ?? new List<SplineProjector>();

		m_camera = GetComponent<Camera>();
		m_transform = transform;

		m_followTrigger = FollowCameraTrigger.Create(m_transform);

		m_initialized = true;
	}

	/// <summary>
	/// Recalculates the focus buffers from the current targets.
	/// </summary>
	public void Release()
	{
		CalculateFocusPoints();
	}
	#endregion initialization

	#region update

	/// <summary>
	/// Update camera properties.
	/// </summary>
	public void OnUpdate()
	{
		if (!m_initialized)
		{
			return;
		}

        m_dynamicCameraParameters.Advance(Scheduler.GetDeltaTime());
		m_currentPosition = CalculateFocalPoint();
		CreateFrozenModifierParameter();
		FetchEvaluationCurve();
        m_calcFocalOrigin = CalculateXZPosition();
		ControlMinLengthFromTerrain();

        m_transform.position = m_currentPosition + m_calcFocalOrigin + new Vector3(0.0f, m_currentMinDistance + m_currentLineOfSightBonus, 0.0f);
		m_transform.LookAt(m_currentPosition);

		m_followTrigger.SetTargetPosition(m_currentPosition);

		float olDistance = m_currentDistance * m_currentVerticalShift;
		m_transform.Translate(0.0f, olDistance, 0.0f, Space.Self);

		Vector3 targetLevelling = Vector3.zero;
		for (int i = 0; i < m_localizedObjectsInScene.Count; i++)
		{
			targetLevelling += m_localizedObjectsInScene[i].ProjectOntoSpline(m_transform.position);
		}

		m_transform.position += targetLevelling * 0.9f;

		for (int i = m_modifierVolumeQueue.Count - 1; i > -1; i--)
		{
			if (!m_modifierVolumeQueue[i].Step(m_transform, Scheduler.GetDeltaTime()))
			{
				m_freeModifierQueue.Add(m_modifierVolumeQueue[i]);
				m_modifierVolumeQueue.RemoveAt(i);
			}
		}

		if (m_onReviewDistanceToFocusPoint != null)
		{
			m_onReviewDistanceToFocusPoint(Vector3.Distance(m_transform.position, m_targetCenter));
		}
	}


	/// <summary>
	/// Calculate the desired spot on the XZ Plane.
	/// </summary>
    private void CalculateFocusPoints()
    {
		int amount = primaryTargets.Count;
		if (amount < 1)
		{
			return;
		}

		float xTargetTally = 0.0f;
		float emphasisTally = 0.0f;
		for (int i = 0; i < amount; i++)
		{
			xTargetTally += GetCameraRelativeTargetDeviation2D(primaryTargets[i].Direction);
			emphasisTally += primaryTargets[i].Impact;
		}

		float invAmount = 1.0f / amount; // cache for easier reusage. change from division to multiplication
		float targetX = xTargetTally * invAmount;
		float emphasis = Mathf.Clamp01(emphasisTally * invAmount * 0.04f);

		float xCalc = (1.0f - targetX) * (0.75f + 0.25f * emphasis);
		float bias = 0.25f + emphasis - targetX;
		float secondaryParam = targetX;
		if (Scheduler.GetFrameRateFactor() < 0.99f && Application.isPlaying)
		{
            float overspillRate = 1.0f - Scheduler.GetFrameRateFactor();
			m_calculationBuffer.Add(xCalc * Scheduler.GetFrameRateFactor() + m_calculationBuffer.Average() * overspillRate);
			m_targetCenterBuffer.Add(bias * Scheduler.GetFrameRateFactor() + m_targetCenterBuffer.Average() * overspillRate);
			m_distanceBuffer.Add(secondaryParam * Scheduler.GetFrameRateFactor() + m_distanceBuffer.Average() * overspillRate);
		}
		else
		{
			m_calculationBuffer.Add(xCalc);
			m_targetCenterBuffer.Add(bias);
			m_distanceBuffer.Add(secondaryParam);
		}
	}

    /// <summary>
    /// Fetch values from parameter curves
    /// </summary>
    void FetchEvaluationCurve()
    {
		float pitchEval = m_pitchCurve.Evaluate(m_calculationBuffer.Average());
		float distanceEval = m_distanceCurve.Evaluate(m_targetCenterBuffer.Average());
		float verticalShiftEval = m_verticalShiftCurve.Evaluate(m_distanceBuffer.Average());

        m_currentDistance = distanceEval * (m_frozenModifierParameters.distanceMax - m_frozenModifierParameters.distanceMin) + m_frozenModifierParameters.distanceMin;
        m_currentPitch = pitchEval * (m_frozenModifierParameters.pitchMax - m_frozenModifierParameters.pitchMin) + m_frozenModifierParameters.pitchMin;
		float verticalOffset = verticalShiftEval * (m_frozenModifierParameters.verticalShiftMax - m_frozenModifierParameters.verticalShiftMin) + m_frozenModifierParameters.verticalShiftMin;

		// calculate offset of camera focal point
		// The camera focal point must follow the frustums Up Vetor so that our target stays in the center of the frustum.
		m_currentVerticalShift = Mathf.Tan(m_camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * verticalOffset;
    }

    /// <summary>
    /// Calculate some values and create the actual position.
    /// </summary>
    /// <returns>The x z position.</returns>
    private Vector3 CalculateXZPosition()
    {
        float heading = m_heading * Mathf.Deg2Rad;
        float pitch = m_currentPitch * Mathf.Deg2Rad;

        float pitchCos = Mathf.Cos(pitch); // cache

		return new Vector3(Mathf.Sin(heading) * pitchCos * m_currentDistance, Mathf.Sin(pitch) * m_currentDistance , Mathf.Cos(heading) * pitchCos * m_currentDistance);
	}


	/// <summary>
	/// Calculates the focal point.
	/// </summary>
	/// <param name="originPoint">Center of the adjusted focus targets.</param>
	/// <param name="focalPoint">Center of the watched target positions.</param>
	private void GetFocalDistanceCalculatedTransform(out Vector3 originPoint, out Vector3 focalPoint)
	{
		Bounds frustumCam;
		Bounds frustumWatchTarget;
		frustumCam = new Bounds();
		frustumWatchTarget = new Bounds();

		int num = primaryTargets.Count;


        float tempFrustumOffset = -10.0f;
		// brute force formed by trial and error to make camera zoom out so that render targets don't get visually culled.
		const float CENTERING_HORIZONTAL_ADJUSTMENT = 0.3f;
		const float CENTERING_VERTICAL_ADJUSTMENT = 0.3f;
		{
			for (int i = 0; i < num; i++)
			{
				// Move the focus target between origin and focal point depending on the current distance.
				var focusAdjusted = Vector3.LerpUnclamped(
					primaryTargets[i].OriginPoint, primaryTargets[i].FocalPoint, m_currentDistance * 0.05f);

				if (i == 0)
				{
					frustumCam = new Bounds(focusAdjusted, Vector3.zero);
					frustumWatchTarget = new Bounds(primaryTargets[i].Position, Vector3.zero);
				}
				else
				{
					frustumCam.Encapsulate(focusAdjusted);
					frustumWatchTarget.Encapsulate(primaryTargets[i].Position);
				}

				Vector3 viewportEval_Down = m_camera.WorldToViewportPoint(focusAdjusted);
				tempFrustumOffset = Mathf.Max(tempFrustumOffset, Mathf.Abs(viewportEval_Down.x - 0.5f) - CENTERING_HORIZONTAL_ADJUSTMENT);
				tempFrustumOffset = Mathf.Max(tempFrustumOffset, Mathf.Abs(viewportEval_Down.y - 0.5f) - CENTERING_VERTICAL_ADJUSTMENT);
			}
		}

		// Only ever increase the distance, never shorten it here.
		float targetDistance = m_currentDistance + (tempFrustumOffset * 10.0f);
		m_currentDistance = Mathf.Lerp(m_currentDistance, Mathf.Max(targetDistance, m_currentDistance), Scheduler.GetDeltaTime() * 20.0f);

		originPoint = frustumCam.center;
		focalPoint = frustumWatchTarget.center;
	}

	/// <summary>
	/// Where the camera is focusing to.
	/// </summary>
	/// <returns>Calculated visual target.</returns>
	private Vector3 CalculateFocalPoint()
	{
		Vector3 foo;
		GetFocalDistanceCalculatedTransform(out foo, out m_targetCenter);

		Vector3 finalPos = foo;
		for (int i = 0; i < constraintTargets.Count; i++)
		{
			// Factor in control points 
			float dist = (constraintTargets[i].OriginPoint - foo).magnitude;

			if (dist < constraintTargets[i].Range)
			{
				if (dist < constraintTargets[i].Radius)
				{
					finalPos = constraintTargets[i].FocalPoint;
					break;
				}

				float lerp = (dist - constraintTargets[i].Radius) / (constraintTargets[i].Range - constraintTargets[i].Radius);
				lerp = Mathf.SmoothStep(0f, 1f, lerp);
				finalPos = Vector3.Lerp(constraintTargets[i].FocalPoint, finalPos, lerp);
			}
		}

		return finalPos;
	}

	/// <summary>
	/// Calculate in grid space to get the direction of the target relative to the camera orientation
	/// </summary>
	/// <returns>1 if the direction points along the camera's forward axis, 0 if it points straight back.</returns>
	private float GetCameraRelativeTargetDeviation2D(Vector3 target)
	{
		Vector3 cameraRelative = m_transform.InverseTransformDirection(target);
		float arg = 1.0f - Mathf.Abs(Mathf.Atan2(cameraRelative.x, cameraRelative.z)) * 0.31831f; ///< 1 / PI

		return arg;
	}


	#endregion update

	#region access modifier

	/// <summary>
	/// Push a parameter change.
	/// </summary>
	/// <param name="param">Change parameter</param>
	/// <param name="influence">How strict/controlling this push should be.</param>
	public void ApplyModifier(CameraModifierParameters param, float influence)
	{
		m_dynamicCameraParameters.BlendTo(param, influence);
	}

	/// <summary>
	/// Blends the camera towards a transform. Used for ingame volume (tunnel) updates 
	/// </summary>
	/// <param name="transform">The camera param data in the form of a transform.</param>
	/// <param name="influence">The influence of the transform modifier.</param>
	/// <param name="animationScale">The transition time to move between predecessor and transform of the instance.</param>
	public void ApplyFollow(Transform transform, float influence, float animationScale)
	{
		int hashCode = transform.GetInstanceID();

		CameraBlend finder = m_modifierVolumeQueue.Find(
			delegate (CameraBlend _BoxQueue) {
				return _BoxQueue.GetHashCode() == hashCode;
			}
		);

		if (finder == null)
		{
			if (m_freeModifierQueue.Count > 0)
			{
				finder = m_freeModifierQueue[0];
				m_freeModifierQueue.RemoveAt(0);
			}
			else
			{
				finder = new CameraBlend();
			}
			m_modifierVolumeQueue.Add(finder);
		}


		finder.Start(transform, influence, animationScale);

	}

	/// <summary>
	/// Clear all volume blends and snap the parameters back to their defaults.
	/// </summary>
	public void ResetBlend()
	{
		for (int i = 0; i < m_modifierVolumeQueue.Count; i++)
		{
			m_modifierVolumeQueue[i].Clear();
		}

		m_dynamicCameraParameters.SnapToDefault();
	}
	/// <summary>
	/// Reset Dynamic Camera Base Values
	/// </summary>
	/// <param name="transitionTime">How long the transition shall take.</param>
	/// <param name="flags">Reset mode. Use flags to combine several options.</param>
	public void Shake(float transitionTime, int flags)
	{
		m_dynamicCameraParameters.Reset(transitionTime, flags);

		if ((flags & 16) > 0)
		{
			for (int i = 0; i < m_modifierVolumeQueue.Count; i++)
			{
				m_modifierVolumeQueue[i].Reset(transitionTime);
			}
		}
	}
	#endregion access modifier

	#region modifier

	/// <summary>
	/// Sums up all influence sources to find "best" reference controlls.
	/// </summary>
	void CreateFrozenModifierParameter()
	{
		List<IInfluenceSource> activeImpulses = m_followTrigger.GetTargets();
		if (activeImpulses.Count == 0)
		{
			m_frozenModifierParameters = m_dynamicCameraParameters.CurrentParameters;
			return;
		}

		ClearFrozenModifierParameter(ref m_frozenModifierParameters);

		for (int i = 0; i < activeImpulses.Count; i++)
		{
			activeImpulses[i].EvaluateInfluence(m_currentPosition);
			if (activeImpulses[i].Parameters.influence > 0.001f)
			{
				AddFrozenModifierParameters(ref m_frozenModifierParameters, activeImpulses[i].Parameters);
			}
		}

		if (m_frozenModifierParameters.influence > 1.0f)
		{
			NormalizeFrozenModifierParameter(ref m_frozenModifierParameters);
		}
		else if (m_frozenModifierParameters.influence < 1.0f)
		{
			IdealizePushParameterUsage(ref m_frozenModifierParameters);
		}
	}

	/// <summary>
	/// Adds to frozen parameters.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	/// <param name="addedParameter">Added parameter.</param>
	void AddFrozenModifierParameters(ref CameraModifierParameters parameter, CameraModifierParameters addedParameter)
	{
		if (addedParameter.absolute)
		{
			parameter.distanceMax += addedParameter.distanceMax * addedParameter.influence;
			parameter.distanceMin += addedParameter.distanceMin * addedParameter.influence;
			parameter.pitchMax += addedParameter.pitchMax * addedParameter.influence;
			parameter.pitchMin += addedParameter.pitchMin * addedParameter.influence;
			parameter.verticalShiftMax += addedParameter.verticalShiftMax * addedParameter.influence;
			parameter.verticalShiftMin += addedParameter.verticalShiftMin * addedParameter.influence;
		}
		else
		{
			CameraModifierParameters currentDynamic = m_dynamicCameraParameters.CurrentParameters;
			parameter.distanceMax += addedParameter.distanceMax * (currentDynamic.distanceMax) * addedParameter.influence;
			parameter.distanceMin += addedParameter.distanceMin * (currentDynamic.distanceMin) * addedParameter.influence;
			parameter.pitchMax += addedParameter.pitchMax * (currentDynamic.pitchMax) * addedParameter.influence;
			parameter.pitchMin += addedParameter.pitchMin * (currentDynamic.pitchMin) * addedParameter.influence;
			parameter.verticalShiftMax += addedParameter.verticalShiftMax * addedParameter.influence;
			parameter.verticalShiftMin += addedParameter.verticalShiftMin * addedParameter.influence;
		}

		parameter.influence += addedParameter.influence;
	}

	/// <summary>
	/// Normalizes the frozen parameter
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	void NormalizeFrozenModifierParameter(ref CameraModifierParameters parameter)
    {
		float reversInfluence = 1.0f / parameter.influence;
		parameter.distanceMax *= reversInfluence;
		parameter.distanceMin *= reversInfluence;
		parameter.pitchMax *= reversInfluence;
		parameter.pitchMin *= reversInfluence;
		parameter.verticalShiftMax *= reversInfluence;
        parameter.verticalShiftMin *= reversInfluence;

		parameter.influence = 1.0f;
	}

	/// <summary>
	/// Idealizes the push parameter usage for a frozen parameter.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	void IdealizePushParameterUsage(ref CameraModifierParameters parameter)
	{
		float reversInfluence = 1.0f - parameter.influence;

		CameraModifierParameters current = m_dynamicCameraParameters.CurrentParameters;
		parameter.distanceMax += current.distanceMax * reversInfluence;
		parameter.distanceMin += current.distanceMin * reversInfluence;
		parameter.pitchMax += current.pitchMax * reversInfluence;
		parameter.pitchMin += current.pitchMin * reversInfluence;
		parameter.verticalShiftMax += current.verticalShiftMax * reversInfluence;
		parameter.verticalShiftMin += current.verticalShiftMin * reversInfluence;

		parameter.influence = 1.0f;
	}

	/// <summary>
	/// Clears the frozen parameter.
	/// </summary>
	/// <param name="parameter">Parameter to be cleared.</param>
	void ClearFrozenModifierParameter(ref CameraModifierParameters parameter)
	{
		parameter.distanceMax = 0.0f;
		parameter.distanceMin = 0.0f;
		parameter.pitchMax = 0.0f;
		parameter.pitchMin = 0.0f;
		parameter.verticalShiftMax = 0.0f;
		parameter.verticalShiftMin = 0.0f;
		parameter.influence = 0.0f;
	}

	#endregion modifier

	#region rays

	/// <summary>
	/// Calculate whether the camera should alter height in comparison to the ground.
	/// </summary>
	private void ControlMinLengthFromTerrain()
	{
		Vector3 origin = m_currentPosition + m_calcFocalOrigin;
		float heightDiff = TestFloorHeightOn(origin);

		float opMinimizeStress = 0.0f;
		if (heightDiff < m_minGroundDistance)
		{
			opMinimizeStress = (m_minGroundDistance - heightDiff);
		}

		// Get line of sight effect

		float losDistance;
		if (!TestMinimalHorizonHeight(origin + new Vector3(0.0f, m_currentMinDistance + m_currentLineOfSightBonus - 1.0f, 0.0f), out losDistance))
		{
			// line of sight is blocked, raise the camera
			if (!TestMinimalHorizonHeight(origin + new Vector3(0.0f, m_currentMinDistance + m_currentLineOfSightBonus, 0.0f), out losDistance))
			{
				m_currentLineOfSightBonus += m_regainLineOfSightSpeed * Scheduler.GetDeltaTime();
			}
		}
		else
		{
			float earlyTest;
			if ((0.0f < m_currentLineOfSightBonus) && TestMinimalHorizonHeight(origin + new Vector3(0.0f, m_currentMinDistance + m_currentLineOfSightBonus - 2.0f, 0.0f), out earlyTest))
			{
				m_currentLineOfSightBonus -= m_regainLineOfSightSpeed * Scheduler.GetDeltaTime();
			}
		}

		m_currentMinDistance = AngleMath.Smooth(m_currentMinDistance, opMinimizeStress, 0.96f, Scheduler.GetDeltaTime());
	}

	/// <summary>
	/// Send a test ray to find the exact distance to the floor
	/// </summary>
	/// <returns>The height dist.</returns>
	/// <param name="origin">Origin.</param>
	private float TestFloorHeightOn(Vector3 origin)
	{
		RaycastHit rhInfo;

		if (Physics.Raycast(origin + m_collisionShift, Vector3.down, out rhInfo, RAYCAST_DISTANCE, m_collisionLayerMask, QueryTriggerInteraction.Ignore))
		{
			return rhInfo.distance - m_collisionShift.y;
		}

		return RAYCAST_DISTANCE;
	}

	/// <summary>
	/// Test whether we have a line of sight to the camera.
	/// </summary>
	/// <returns><c>true</c> if nothing blocks the line of sight.</returns>
	/// <param name="origin">Origin.</param>
	/// <param name="possibleLOSOverrideCoeff">Possible LOS override coeff.</param>
	private bool TestMinimalHorizonHeight(Vector3 origin, out float possibleLOSOverrideCoeff)
	{
		// Creates a direct line to the camera

		RaycastHit raycastHit;
		if (Physics.Raycast(
			origin, // ray origin
			m_currentPosition - origin, // ray direction
			out raycastHit, // hit result
			m_currentDistance,
			m_collisionLayerMask, QueryTriggerInteraction.Ignore
		))
		{
			possibleLOSOverrideCoeff = 1.0f - raycastHit.distance / m_currentDistance;
			return false;
		}

		possibleLOSOverrideCoeff = 0.0f;
		return true;
	}

    #endregion rays
}

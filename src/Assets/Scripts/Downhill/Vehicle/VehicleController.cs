/*
 * Simulates a downhill rider vehicle without using rigidbody physics for motion: each fixed step
 * raycasts from a front and a rear sample point to the ground, turns the hits into contact amounts
 * and per-wheel planar forces, and sums those into one force and one yaw torque. It then
 * integrates planar velocity, yaw, vertical speed and pitch itself, and copies the result onto
 * vehicleRoot and onto a detached collider body that only follows along. Update turns input into
 * throttle, brake and steering according to the current state, and LateUpdate poses the visual
 * suspension. LoseControl starts a deadline after which landing or impact ends in Crash, which
 * freezes the body, hides the bike and throws a ragdoll. Initialize must run once before Refresh
 * or Reset, and Rebuild undoes its event subscriptions and destroys the objects.
 */
using Pelnevia.Downhill.Vehicle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

public partial class VehicleController : MonoBehaviour, ILocomotionModel, ICrashInfo, IVehicleMotion, ITrackStatus, IStatePublisher, IRiderEvents, IVehicleLifecycle, IOwned, IRiderController2
{
	/// <summary>
	/// Default tuning values; inspector-serialized values replace them when the component is
	/// loaded.
	/// </summary>
	public VehicleController() {
		this.wheelColliderRadius = 0.5f;
		this.locomotionInertia = 1f;
		this.baseDrag = 0.025f;
		this.surfaceDragFactor = 1.5f;
		this.pitchDamping = 0.3f;
		this.airPitchRate = 0.3f;
		this.minSpeedKph = -5f;
		this.slideLossThreshold = 25f;
		this.surfaceForceScale = 1f;
		this.yawTorqueFactor = 1000f;
		this.correctWhileLayingFactor = 0.05f;
		this.gravity = -12f;
		this.slopeFactor = 0.1f;
		this.tiltRate = 0.1f;
		this.leanRate = 20f;
		this.shiftThrottleFactor = 2f;
		this.shiftSpeedFactor = 0.75f;
		this.steerSensitivity = 1f;
		this.airSteerFactor = 0.25f;
		this.airPitch = -10f;
		this.maxFreeFallTime = 2.5f;
		this.maxFreeFallHeight = 20f;
		this.lostControlImpactTolerance = 0.25f;
		this.obstacleCrashImpulse = 10f;
		this.waterLevelMin = 0.6f;
		// The minimum is larger than the maximum on purpose in use: the water threshold lerps from
		// waterLevelMin at rest to waterLevelMax at the reference speed, so faster riding crashes
		// in shallower water.
		this.waterLevelMax = 0.4f;
		this.ragdollInheritVelocity = 1.2f;
		this.isTrackingPosition = true;
		this.hasFrontSuspension = true;
	}

	private const float PlayerPositionRaycastMaxDistance = 250f;

	private const float FrontRayDistAheadFactor = 0f;

	private const float BackRayDistAheadFactor = 2f;

	[SerializeField]
	[Header("Layer, Components & Dimensions")]
	private LayerMask groundLayer;

	[SerializeField]
	private LayerMask surfaceLayer;

	[SerializeField]
	private Transform rayFL;

	[SerializeField]
	private Transform rayRL;

	[SerializeField]
	private Transform frontWheel;

	[SerializeField]
	private Transform rearSwingArm;

	[SerializeField]
	private Transform rayCollider;

	/// <summary>
	/// Used as the wheel radius in the ground ray offsets, surface ray length, suspension travel
	/// and the crash impact height.
	/// </summary>
	[SerializeField]
	private float wheelColliderRadius;

	/// <summary>
	/// Forward offset of the pivot, along vehicleRoot, about which wheel forces produce yaw torque.
	/// </summary>
	[Range(-0.2f, 0.2f)]
	[SerializeField]
	private float centerOfMassOffset;

	/// <summary>
	/// Shifts force between the wheels: the front force is scaled by 1 + forceBalance and the rear
	/// by 1 - forceBalance.
	/// </summary>
	[SerializeField]
	[Range(-0.5f, 0.5f)]
	private float forceBalance;

	[SerializeField]
	[Header("Phycis")]
	private float locomotionInertia;

	[SerializeField]
	private float baseDrag;

	[SerializeField]
	private float surfaceDragFactor;

	[SerializeField]
	private float pitchDamping;

	[SerializeField]
	private float airPitchRate;

	/// <summary>
	/// Backward forward-speed limit; below it control is lost and below twice it the vehicle
	/// crashes. Pitch shrinks it toward zero.
	/// </summary>
	[SerializeField]
	private float minSpeedKph;

	/// <summary>
	/// Slide scores above this lose control, and above 1.2 times it crash.
	/// </summary>
	[SerializeField]
	private float slideLossThreshold;

	[SerializeField]
	private float surfaceForceScale;

	[SerializeField]
	private Transform upReference;

	[SerializeField]
	private float yawTorqueFactor;

	[SerializeField]
	private float correctWhileLayingFactor;

	/// <summary>
	/// Negative downward acceleration added to verticalSpeed; ComputeWheelForce negates it to push
	/// downhill.
	/// </summary>
	[SerializeField]
	private float gravity;

	[SerializeField]
	private float slopeFactor;

	[SerializeField]
	private float tiltRate;

	[Header("Input & Animation")]
	[SerializeField]
	private AnimationCurve steerCurve;

	[SerializeField]
	private AnimationCurve lateralGripCurve;

	[SerializeField]
	private AnimationCurve steerLeanCurve;

	[SerializeField]
	private float leanRate;

	[SerializeField]
	private float shiftThrottleFactor;

	[SerializeField]
	private float shiftSpeedFactor;

	[SerializeField]
	private float steerSensitivity;

	[Header("Free fall & Crash")]
	[SerializeField]
	[Range(0f, 1f)]
	private float airSteerFactor;

	[SerializeField]
	private float airPitch;

	[SerializeField]
	private float maxFreeFallTime;

	[SerializeField]
	private float maxFreeFallHeight;

	/// <summary>
	/// Overwritten by LoseControl with 0.05 or 0.01 depending on the reason, so the inspector value
	/// only holds until control is first lost.
	/// </summary>
	[SerializeField]
	private float lostControlImpactTolerance;

	/// <summary>
	/// An impulse above this passed to OnSeatChanged crashes the vehicle.
	/// </summary>
	[SerializeField]
	private float obstacleCrashImpulse;

	[SerializeField]
	private float waterLevelMin;

	[SerializeField]
	private float waterLevelMax;

	[Header("Ragdoll")]
	[SerializeField]
	private float ragdollInheritVelocity;

	private Transform vehicleRoot;

	private PlayerInputBehaviour input;

	private Collider[] colliders;

	private Rigidbody body;

	private HeadlightSway headlightSway;

	private GroundSampler ground;

	private IHandleLifecycle lifecycle;

	private IGearControl gearControl;

	private ImpactReporter impactReporter;

	private Transform ragdollRoot;

	private List<Renderer> renderers;

	private bool isActive;

	private bool isFalling;

	private bool hasLostControl;

	/// <summary>
	/// While false, ReferencePosition stays at the point where control was lost.
	/// </summary>
	private bool isTrackingPosition;

	private int slotIndex;

	private VehicleController.VehicleState state;

	private float steerInput;

	private float throttleInput;

	private float brakeInput;

	private float steerCorrection;

	private LocomotionParameter locomotionParams;

	/// <summary>
	/// Simulated position that is integrated each fixed step and then written to vehicleRoot;
	/// vehicleRoot still holds the previous step's pose until then.
	/// </summary>
	private Vector3 position;

	private float yaw;

	private float pitch;

	private Vector3 lostControlPosition;

	private Vector3 centerOfMass;

	private float verticalSpeed;

	private float planarSpeed;

	private float totalSpeed;

	private float yawVelocity;

	private float pitchVelocity;

	/// <summary>
	/// Set to 1 / Boost in Initialize, so with Boost 20 the speed ratio used for water depth
	/// reaches 1 at planar speed 20.
	/// </summary>
	private float inverseReferenceSpeed;

	/// <summary>
	/// Velocity from before the current fixed step, kept for the impact measure and for a
	/// fall-impact ragdoll launch.
	/// </summary>
	private Vector3 previousVelocity;

	/// <summary>
	/// Summed by ApplyWheelForce during a fixed step and cleared after it is applied to
	/// yawVelocity.
	/// </summary>
	private float accumulatedTorque;

	private float lostControlDeadline;

	private float fallDeadline;

	private float fallStartHeight;

	private float slideAmount;

	private float leanAngle;

	private RaycastHit groundHit;

	private RaycastHit frontHit;

	private RaycastHit rearHit;

	/// <summary>
	/// Ground contact of the front sample, 1 at rest on the ground and 0 when half a unit or more
	/// above it; it can exceed 1 when the sample sinks below the ground.
	/// </summary>
	private float frontContact;

	private float rearContact;

	private float frontRayDistance;

	private float rearRayDistance;

	private float grip;

	private bool hasFrontSuspension;

	private bool hasRearSuspension;

	private Vector3 frontWheelRestPosition;

	private Vector3 frontWheelExtendedPosition;

	private float frontSuspensionRayLength;

	private float frontSuspensionScale;

	private Quaternion rearSwingArmRestRotation;

	[Header("Statistics, Analytics & Debug")]
	[SerializeField]
	private bool showStatistics;

	private Vector3 crashPosition;

	private CrashReason lostControlReason;

	private CrashReason crashReason;

	private RunStatistics statistics;

	private bool forceToggle;

	/// <summary>
	/// Horizontal velocity, with its y component holding world z.
	/// </summary>
	private PlanarVector velocity;

	private PlanarVector forward2D;

	/// <summary>
	/// Planar force summed by ApplyWheelForce and cleared once it has been integrated into
	/// velocity.
	/// </summary>
	private PlanarVector accumulatedForce;

	private PlanarVector fallStartPosition;

	/// <summary>
	/// Four-sample windows of per-step contact increases, used to judge how hard a wheel landed.
	/// </summary>
	private SmoothedValue frontSlip;

	private SmoothedValue rearSlip;

	/// <summary>
	/// Four-sample window of per-step velocity changes, whose peak decides landing crashes.
	/// </summary>
	private SmoothedValue impactHistory;

	private RagdollBodyPart[] ragdollParts;

	private static Color gizmoColor = new Color(0.2f, 1f, 0.4f);

	public Vector3 Position
	{
		get
		{
			return this.position;
		}
		// Moves both the transform and the simulated position, so the next fixed step continues
		// from the new spot.
		set
		{
			this.vehicleRoot.position = value;
			this.position = value;
		}
	}

	/// <summary>
	/// After LoseControl this stays at the spot where control was lost instead of following the
	/// vehicle.
	/// </summary>
	public Vector3 ReferencePosition
	{
		get
		{
			return this.isTrackingPosition ? this.position : this.lostControlPosition;
		}
	}

	/// <summary>
	/// Shifts the simulated position by a delta rather than setting it, and makes the input skip
	/// its next update.
	/// </summary>
	public void SetPosition(Vector3 delta)
	{
		this.position += delta;
		this.vehicleRoot.position = this.position;
		this.input.SkipNextUpdate();
	}

	public Vector3 Forward
	{
		get
		{
			return this.vehicleRoot.forward;
		}
	}

	/// <summary>
	/// Reports the horizontal speed magnitude from the last fixed step.
	/// </summary>
	public float Throttle
	{
		get
		{
			return this.planarSpeed;
		}
	}

	/// <summary>
	/// Reports the combined horizontal and vertical speed from the last fixed step.
	/// </summary>
	public float Brake
	{
		get
		{
			return this.totalSpeed;
		}
	}

	public PlanarVector PlanarVelocity
	{
		get
		{
			return this.velocity;
		}
	}

	/// <summary>
	/// Rebuilds a world velocity: planar x, vertical speed, then planar y as world z.
	/// </summary>
	public Vector3 Velocity
	{
		get
		{
			return new Vector3(this.velocity.x, this.verticalSpeed, this.velocity.y);
		}
	}

	public Vector3 GroundDirection
	{
		get
		{
			return this.groundHit.normal;
		}
	}

	/// <summary>
	/// Reports the vertical speed only.
	/// </summary>
	public float Speed
	{
		get
		{
			return this.verticalSpeed;
		}
	}

	/// <summary>
	/// Reports the yaw angle in degrees.
	/// </summary>
	public float Steering
	{
		get
		{
			return this.yaw;
		}
	}

	public float Grip { get; private set; }

	public float Drift { get; private set; }

	public float Boost { get; private set; }

	public float Distance
	{
		get
		{
			// Reports the steer input including the lean correction added in Update.
			return this.steerInput;
		}
	}

	public float Progress
	{
		get
		{
			// After Update splits the value, one of the two inputs is always zero, so this is the
			// signed throttle or brake.
			return this.throttleInput - this.brakeInput;
		}
	}

	public float Elevation
	{
		get
		{
			// Nonzero only when throttle was multiplied past 1 while shifting, for example 0.8
			// times 2 gives 1.6 and reports 0.6.
			return Mathf.Clamp01(this.throttleInput - 1f);
		}
	}

	public string SessionLabel
	{
		get
		{
			return this.input.DeviceName;
		}
	}

	// The checkpoint of the section being ridden, as the analytics report it.
	public string Label
	{
		get
		{
			return RunController.CurrentRace.GetCurrentSection().name;
		}
	}

	public GroundSampler GroundInfo
	{
		set
		{
			this.ground = value;
		}
	}

	/// <summary>
	/// Front contact amount; the right-named counterpart reports the rear.
	/// </summary>
	public float LeftContact2
	{
		get
		{
			return this.frontContact;
		}
	}

	public float RightContact2
	{
		get
		{
			return this.rearContact;
		}
	}

	public float LeftRayDistance
	{
		get
		{
			return this.frontRayDistance;
		}
	}

	public float RightRayDistance
	{
		get
		{
			return this.rearRayDistance;
		}
	}

	/// <summary>
	/// Average of the last four rear contact increases.
	/// </summary>
	public float RightSlipIntensity
	{
		get
		{
			return this.rearSlip.Average();
		}
	}

	public float LeftSlipIntensity
	{
		get
		{
			return this.frontSlip.Average();
		}
	}

	public GroundSampler CurrentGround
	{
		get
		{
			return this.ground;
		}
	}

	public bool IsUnderControl
	{
		get
		{
			return !this.hasLostControl;
		}
	}

	public bool IsCrashed { get; private set; }

	public CrashReason Reason
	{
		get
		{
			return this.crashReason;
		}
	}

	public Vector3 ImpactPoint
	{
		get
		{
			// Raised by two wheel radii, one unit with the default radius of 0.5.
			return this.crashPosition + Vector3.up * (2f * this.wheelColliderRadius);
		}
	}

	public int Level
	{
		get
		{
			return this.slotIndex;
		}
	}

	public IWheelState Wheels
	{
		get
		{
			// The run statistics object is also what is exposed as the wheel state.
			return this.statistics;
		}
	}

	public void SetRenderers(List<Renderer> _rendererList)
	{
		this.renderers = _rendererList;
	}

	/// <summary>
	/// Must run before Refresh, Reset or any update, since those use the body, colliders, slip
	/// windows and statistics created here.
	/// </summary>
	public void Initialize(IGearControl gearControl, LocomotionParameter locomotionParameters, int slotIndex)
	{
		this.slotIndex = slotIndex;
		this.vehicleRoot = base.transform;
		this.gearControl = gearControl;
		this.locomotionParams = locomotionParameters;
		// Boost fixes the reference speed, so inverseReferenceSpeed becomes 0.05.
		this.Boost = 20f;
		this.inverseReferenceSpeed = 1f / this.Boost;
		this.colliders = this.rayCollider.GetComponentsInChildren<Collider>();
		this.body = this.rayCollider.GetComponent<Rigidbody>();
		this.lifecycle = base.GetComponent<IHandleLifecycle>();
		// The collider object is bound to this controller and then unparented, so its rigidbody is
		// driven by MovePosition each fixed step instead of inheriting the root's transform.
		this.rayCollider.GetComponent<IVehicleBinder>().Bind(this);
		this.rayCollider.parent = null;
		this.hasFrontSuspension = (this.locomotionParams.FrontSuspension > 0.01f);
		this.hasRearSuspension = (this.locomotionParams.RearSuspension > 0.01f);
		this.frontWheelRestPosition = this.frontWheel.localPosition;
		// The suspension ray reaches 10% of a radius beyond the wheel surface; with a rest offset
		// of length 1 and radius 0.5 it is 1.55 long, and the fully extended wheel sits at 1.05
		// times its rest offset.
		this.frontSuspensionRayLength = this.frontWheelRestPosition.magnitude + this.wheelColliderRadius * 1.1f;
		this.frontSuspensionScale = 1f / this.frontWheelRestPosition.magnitude;
		this.frontWheelExtendedPosition = this.frontWheelRestPosition * (this.frontSuspensionRayLength - this.wheelColliderRadius) * this.frontSuspensionScale;
		this.rearSwingArmRestRotation = this.rearSwingArm.localRotation;
		this.frontSlip = new SmoothedValue();
		this.rearSlip = new SmoothedValue();
		this.frontSlip.Initialize(4, 0f);
		this.rearSlip.Initialize(4, 0f);
		this.impactHistory = new SmoothedValue();
		this.impactHistory.Initialize(4, 0f);
		this.isActive = false;
		this.isTrackingPosition = true;
		this.statistics = new RunStatistics();
		// These four subscriptions are removed again in Rebuild.
		EventBus.AddListener(GameEvent.GameResumed, new UnityAction(this.OnGameResumed));
		EventBus.AddListener(GameEvent.GamePaused, new UnityAction(this.OnGamePaused));
		EventBus.AddListener(GameEvent.InputDevicesChanged, new UnityAction(this.AssignInput));
		EventBus.AddListener(GameEvent.RiderReset, new UnityAction(this.OnMount));
		this.impactReporter = new ImpactReporter(this, this.slotIndex);
		this.headlightSway = base.GetComponent<HeadlightSway>();
		this.headlightSway.RefreshLightGroup();
	}

	/// <summary>
	/// Re-enables the colliders and unfreezes the body that Crash disabled and froze, then resets
	/// and waits for resume or run start.
	/// </summary>
	public void Refresh()
	{
		this.AssignInput();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = true;
		}
		this.body.constraints = RigidbodyConstraints.None;
		this.Reset();
		this.gearControl.Reset();
		this.state = VehicleController.VehicleState.Waiting;
		this.SetupRagdoll();
		// Resume is delayed by 1 in Scheduler units, and it only takes effect once the scene flow
		// is complete.
		Scheduler.DelayedCall(new Action(this.OnGameResumed), 1);
		// Subscribed on every Refresh; OnRunStarted unsubscribes itself on its first call.
		EventBus.AddListener(GameEvent.RunStarted, new UnityAction(this.OnRunStarted));
	}

	/// <summary>
	/// Takes the pose from vehicleRoot and clears all motion, crash and lost-control state.
	/// </summary>
	public void Reset()
	{
		this.isActive = false;
		this.position = this.vehicleRoot.position;
		this.velocity = new PlanarVector(0f, 0f);
		this.yaw = this.vehicleRoot.rotation.eulerAngles.y;
		this.pitch = 0f;
		this.verticalSpeed = 0f;
		this.planarSpeed = 0f;
		this.yawVelocity = 0f;
		this.pitchVelocity = 0f;
		this.slideAmount = 0f;
		// Contacts start at 1 so the first fixed step does not record a landing spike in the slip
		// windows, which only count contact increases.
		this.frontContact = 1f;
		this.rearContact = 1f;
		this.frontRayDistance = 0f;
		this.rearRayDistance = 0f;
		this.frontSlip.Fill(0f);
		this.rearSlip.Fill(0f);
		this.impactHistory.Fill(0f);
		// Placeholder until FixedUpdate recomputes grip from vehicle and ground grip.
		this.grip = 0.5f;
		this.HideRagdoll();
		this.body.velocity = Vector3.zero;
		this.body.angularVelocity = Vector3.zero;
		this.rayCollider.position = this.vehicleRoot.position;
		this.rayCollider.rotation = this.vehicleRoot.rotation;
		this.hasLostControl = false;
		this.isFalling = false;
		this.IsCrashed = false;
		this.isTrackingPosition = true;
		this.crashReason = CrashReason.NoCrash;
		this.crashPosition = Vector3.zero;
		this.rearSwingArm.localRotation = this.rearSwingArmRestRotation;
		this.frontWheel.localPosition = this.frontWheelRestPosition;
		this.lifecycle.Reset();
		this.statistics.Reset();
	}

	/// <summary>
	/// Removes the listeners added in Initialize; delegates compare by target and method, so new
	/// delegates match the registered ones.
	/// </summary>
	public void Rebuild()
	{
		EventBus.RemoveListener(GameEvent.GameResumed, new UnityAction(this.OnGameResumed));
		EventBus.RemoveListener(GameEvent.GamePaused, new UnityAction(this.OnGamePaused));
		EventBus.RemoveListener(GameEvent.InputDevicesChanged, new UnityAction(this.AssignInput));
		EventBus.RemoveListener(GameEvent.RiderReset, new UnityAction(this.OnMount));
		if (this.ragdollRoot != null)
		{
			UnityEngine.Object.Destroy(this.ragdollRoot.gameObject);
		}
		if (this.rayCollider != null)
		{
			UnityEngine.Object.Destroy(this.rayCollider.gameObject);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Runs again whenever input devices change, so the impact reporter always sends to the current
	/// input.
	/// </summary>
	private void AssignInput()
	{
		this.input = InputManager.GetInput(this.slotIndex);
		this.impactReporter.Receiver = this.input;
	}

	/// <summary>
	/// Stops updates and zeroes the collider body's motion so it does not drift while paused.
	/// </summary>
	private void OnGamePaused()
	{
		this.isActive = false;
		this.lifecycle.Pause();
		this.body.velocity = Vector3.zero;
		this.body.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// Ignored until the scene flow is complete; a Waiting vehicle is promoted to Riding here.
	/// </summary>
	private void OnGameResumed()
	{
		if (SceneFlow.State != SceneFlow.SceneFlowState.Complete)
		{
			return;
		}
		if (this.state == VehicleController.VehicleState.Waiting)
		{
			this.state = VehicleController.VehicleState.Riding;
		}
		this.isActive = true;
		this.lifecycle.Resume();
	}

	private void OnRunStarted()
	{
		EventBus.RemoveListener(GameEvent.RunStarted, new UnityAction(this.OnRunStarted));
		this.state = VehicleController.VehicleState.Riding;
		if (this.ground == null)
		{
			Log.Warning("Running without groundInfo applied! This should have been done by TrackRegionChecker and it's collider...", Array.Empty<object>());
		}
	}

	public void OnMount()
	{
		this.state = VehicleController.VehicleState.Waiting;
	}

	public void OnDismount()
	{
		this.LoseControl(CrashReason.ExternalTrigger);
	}

	/// <summary>
	/// An impulse of 5 reports strength 0.16 and duration 0.125; the duration is capped at 0.25.
	/// </summary>
	public void OnSeatChanged(ImpactInfo other)
	{
		if (other.Impulse > 1f)
		{
			this.impactReporter.Report((other.Impulse - 1f) * 0.04f, Mathf.Min(0.25f, other.Impulse * 0.025f));
		}
		if (!this.IsCrashed && other.Impulse > this.obstacleCrashImpulse)
		{
			this.Crash(CrashReason.ObstacleHit);
			return;
		}
		// Redirects planar velocity along the collider body's velocity, keeping the smaller of the
		// two speeds; with planarSpeed 0 the ratio is infinite, clamps to 1 and the result stays
		// zero.
		PlanarVector b = PlanarVector.From(this.body.velocity);
		float magnitude = b.Magnitude();
		if (magnitude > 0.001f)
		{
			this.velocity = PlanarVector.Scale(PlanarVector.Scale(b.Normalized(), Mathf.Min(magnitude / this.planarSpeed, 1f)), this.planarSpeed);
		}
	}

	/// <summary>
	/// Chooses steering and throttle by state before the shared throttle and brake split; does
	/// nothing while inactive.
	/// </summary>
	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		switch (this.state)
		{
		case VehicleController.VehicleState.Crashed:
			this.steerInput = 0f;
			this.throttleInput = 0f;
			break;
		case VehicleController.VehicleState.Waiting:
			this.steerInput = 0f;
			// A throttle of -1 becomes full brake after the split below, holding a waiting vehicle
			// still.
			this.throttleInput = -1f;
			break;
		case VehicleController.VehicleState.LosingControl:
			// Out of control the steering wobbles by plus or minus 0.5 over time and the throttle
			// is dropped.
			this.steerInput = Mathf.Cos(Scheduler.GetTime() * 5f) * 0.5f;
			this.steerInput += this.steerCorrection;
			this.throttleInput = 0f;
			break;
		case VehicleController.VehicleState.Riding:
			{
				this.input.GetSteeringAndThrottle(out this.steerInput, out this.throttleInput);
				this.steerInput += this.steerCorrection;
				// Throttle above 0.1 on the ground survives only while gearControl reports
				// braking, and is doubled by shiftThrottleFactor while it reports shifting.
				if (this.throttleInput > 0.1f && !this.isFalling)
				{
					if (this.input.IsAvailable)
					{
						this.gearControl.Stop();
					}
					if (!this.gearControl.IsBraking)
					{
						this.throttleInput = 0f;
					}
					else if (this.gearControl.IsShifting)
					{
						this.throttleInput *= this.shiftThrottleFactor;
					}
					if (this.gearControl.IsShifting)
					{
						this.statistics.ShiftTime += Scheduler.GetDeltaTime();
					}
				}
				this.statistics.RideTime += Scheduler.GetDeltaTime();
				if (this.throttleInput > 0.05f)
				{
					this.statistics.CountThrottle();
				}
				if (this.throttleInput < -0.05f)
				{
					this.statistics.CountBrake();
				}
				// When input is not ready, throttle becomes a gentle brake that fades with speed
				// and pitch: at total speed 0 and pitch 0 it is -0.3, at speed 1 it is -0.075, and
				// at speed √2 or more it is 0.
				if (!this.input.IsReady)
				{
					float num2 = Mathf.Max(0f, 1f - 0.5f * this.totalSpeed * this.totalSpeed);
					float num3 = Mathf.Max(0f, 1f - this.pitch * this.pitch * this.pitch * this.pitch * 1.2E-05f);
					this.throttleInput = -0.3f * num2 * num2 * num3;
				}
				this.gearControl.Tick(Scheduler.GetDeltaTime());
				AnalyticsTracker.TrackPlayerPosition(this.position, this.yaw, this.totalSpeed, this.gearControl.IsShifting);
				break;
			}
		}
		this.lifecycle.Begin();
		this.headlightSway.SetShakeStrength(this.planarSpeed * (this.frontContact + this.rearContact));
		// Negative throttle is turned into a positive brake input, so throttle and brake are never
		// both nonzero.
		if (this.throttleInput < 0f)
		{
			this.brakeInput = -this.throttleInput;
			this.throttleInput = 0f;
		}
		else
		{
			this.brakeInput = 0f;
		}
		// Writes the position to the debug output once every 60 frames.
		if (Time.frameCount % 60 == 0)
		{
			DebuggingOutput.AddOutput("playerPos", "Player Position: " + this.position.ToString("0.0"));
		}
		// Ragdoll parts are ticked only after a crash.
		if (this.IsCrashed)
		{
			for (int i = 0; i < this.ragdollParts.Length; i++)
			{
				this.ragdollParts[i].Tick(Scheduler.GetDeltaTime());
			}
		}
	}

	/// <summary>
	/// Poses the wheel and swing arm after the frame's other updates.
	/// </summary>
	private void LateUpdate()
	{
		if (!this.isActive)
		{
			return;
		}
		this.AdjustObjectsWithRays();
	}

	/// <summary>
	/// Advances the whole simulation one step: ground rays, wheel forces, integration, ground
	/// clamp, crash checks, pitch, then writing the pose.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.isActive)
		{
			return;
		}
		// A crashed vehicle clears its outputs and is no longer simulated; the ragdoll carries on
		// instead.
		if (this.IsCrashed)
		{
			this.Grip = 0f;
			this.Drift = 0f;
			this.frontSlip.Fill(0f);
			this.rearSlip.Fill(0f);
			this.totalSpeed = 0f;
			this.planarSpeed = 0f;
			return;
		}
		this.UpdateCenterOfMass();
		// Captured before any force is applied, for the velocity change measured at the end of the
		// step.
		this.previousVelocity.x = this.velocity.x;
		this.previousVelocity.y = this.verticalSpeed;
		this.previousVelocity.z = this.velocity.y;
		float dt = Scheduler.GetDeltaTime();
		this.grip = this.GetGrip(this.locomotionParams.Grip, this.ground.Grip);
		this.forward2D = new PlanarVector(this.vehicleRoot.forward).Normalized();
		PlanarVector right = new PlanarVector(this.vehicleRoot.right).Normalized();
		// Lean eases toward the steer input scaled by the speed curve; values inside plus or minus
		// 0.1 snap to zero.
		this.leanAngle = AngleMath.Damp(this.leanAngle, this.steerInput * -this.steerLeanCurve.Evaluate(this.planarSpeed), this.leanRate, dt);
		if (this.leanAngle > -0.1 && this.leanAngle < 0.1)
		{
			this.leanAngle = 0f;
		}
		// Only the front sample uses the leaned heading; the rear uses the body heading.
		PlanarVector leanedForward = AngleMath.Rotate(this.forward2D, this.leanAngle);
		float previousFrontContact = this.frontContact;
		float previousRearContact = this.rearContact;
		// Contacts stay 0 for the step when a ray misses.
		this.frontContact = 0f;
		this.rearContact = 0f;
		this.slideAmount = 0f;
		Vector3 frontOrigin = this.rayFL.position;
		Vector3 rearOrigin = this.rayRL.position;
		// The ray starts one unit above the sample, so the -1 in the distance removes that offset.
		// Flat ground gives slope 0, sine 1, and subtracts one radius; at the clamp of -0.7 the
		// sine is about 0.714 and about 1.4 radii are subtracted.
		if (Physics.Raycast(frontOrigin + Vector3.up, Vector3.down, out this.frontHit, 250f, (int)this.groundLayer))
		{
			float slope = PlanarVector.Dot(PlanarVector.From(this.frontHit.normal), leanedForward);
			slope = Mathf.Clamp(slope, -0.7f, 0.2f);
			float sine = Mathf.Sin(Mathf.Acos(slope));
			this.frontRayDistance = this.frontHit.distance - this.wheelColliderRadius / sine - 1f;
			// Distance 0 gives contact 1, 0.25 gives 0.5, and 0.5 or more gives 0.
			this.frontContact = Mathf.Max(0f, 1f - this.frontRayDistance * 2f);
			float penetration = this.frontRayDistance / this.wheelColliderRadius;
			// Sinking more than 1.2 radii raises a synthetic impact; with radius 0.5 and distance
			// -0.7 the penetration is -1.4 and the impulse 1.12, and the nose is kicked upward
			// through pitchVelocity.
			if (penetration < -1.2f)
			{
				ImpactInfo other = new ImpactInfo(frontOrigin, this.velocity, -penetration * 0.8f);
				this.pitchVelocity += this.planarSpeed * 10f;
				this.OnSeatChanged(other);
			}
		}
		if (Physics.Raycast(rearOrigin + Vector3.up, Vector3.down, out this.rearHit, 250f, (int)this.groundLayer))
		{
			float slope = PlanarVector.Dot(PlanarVector.From(this.rearHit.normal), this.forward2D);
			slope = Mathf.Clamp(slope, -0.7f, 0.2f);
			float sine = Mathf.Sin(Mathf.Acos(slope));
			this.rearRayDistance = this.rearHit.distance - this.wheelColliderRadius / sine - 1f;
			this.rearContact = Mathf.Max(0f, 1f - this.rearRayDistance * 2f);
		}
		// Only contact increases count as slip; the rear increase is also capped by the downward
		// speed.
		this.frontSlip.Add(Mathf.Max(0f, this.frontContact - previousFrontContact));
		this.rearSlip.Add(Mathf.Max(0f, Mathf.Min(-this.verticalSpeed, this.rearContact - previousRearContact)));
		float steerSign = Mathf.Sign(this.steerInput);
		// The front and rear get opposite sideways pushes, so steering acts as a yaw torque pair.
		// With airSteerFactor 0.25, a wheel with no contact still steers at a quarter of full
		// weight.
		float turn = this.locomotionParams.TurnRate(this.planarSpeed) * this.steerCurve.Evaluate(steerSign * this.steerInput) * steerSign;
		this.ApplyWheelForce(PlanarVector.From(frontOrigin), PlanarVector.Scale(right, turn), this.airSteerFactor + this.frontContact * (1f - this.airSteerFactor));
		this.ApplyWheelForce(PlanarVector.From(rearOrigin), PlanarVector.Scale(right, -turn), this.airSteerFactor + this.rearContact * (1f - this.airSteerFactor));
		// While shifting, the acceleration curve is sampled at 0.75 times the real speed. Braking
		// is split 40% front and 60% rear, and only the rear wheel drives.
		float acceleration = this.locomotionParams.Acceleration(this.planarSpeed * (this.gearControl.IsShifting ? this.shiftSpeedFactor : 1f)) * this.throttleInput;
		float braking = this.locomotionParams.Braking(this.planarSpeed) * this.brakeInput;
		float lateral = 0f;
		PlanarVector frontForce = PlanarVector.Scale(1f + this.forceBalance, this.ComputeWheelForce(leanedForward, this.frontHit.normal, frontOrigin, 0f, braking * 0.4f, out lateral));
		this.slideAmount += lateral * this.frontContact;
		PlanarVector rearForce = PlanarVector.Scale(1f - this.forceBalance, this.ComputeWheelForce(this.forward2D, this.rearHit.normal, rearOrigin, acceleration, braking * 0.6f, out lateral));
		this.slideAmount += lateral * this.rearContact;
		float rearSurface, frontSurface;
		float yawDamping = 0.32f;
		float surfaceDrag = 0f;
		PlanarVector frontSurfaceForce, rearSurfaceForce;
		// Surface hits lower yaw damping, add drag and add the surface push to each wheel force.
		if (this.SampleSurfaces(frontOrigin, rearOrigin, out frontSurface, out rearSurface, out frontSurfaceForce, out rearSurfaceForce))
		{
			// With the front fully in a surface, damping falls from 0.32 to 0.016.
			yawDamping *= (1f - frontSurface) * 0.95f + 0.05f;
			surfaceDrag = (frontSurface + rearSurface) * this.surfaceDragFactor;
			frontForce = PlanarVector.Add(frontForce, PlanarVector.Scale(frontSurfaceForce, this.surfaceForceScale));
			rearForce = PlanarVector.Add(rearForce, PlanarVector.Scale(rearSurfaceForce, this.surfaceForceScale));
		}
		// Wheel forces are weighted by contact cubed, so half contact applies only an eighth of
		// the force.
		this.ApplyWheelForce(PlanarVector.From(frontOrigin), frontForce, this.frontContact * this.frontContact * this.frontContact);
		this.ApplyWheelForce(PlanarVector.From(rearOrigin), rearForce, this.rearContact * this.rearContact * this.rearContact);
		// The torque from all ApplyWheelForce calls this step is applied here and cleared below.
		this.yawVelocity = AngleMath.Damp(this.yawVelocity, yawDamping, dt) + this.accumulatedTorque * dt * this.yawTorqueFactor;
		float contact = (this.frontContact + this.rearContact) * 0.5f;
		float drag = this.locomotionInertia * (surfaceDrag + this.baseDrag + this.ground.Drag * contact);
		// Retention is capped at 0.999 so velocity always decays; with inertia 1, no surface and
		// no contact the drag is 0.025 and retention 0.975.
		float retention = Mathf.Min(1f - drag, 0.999f);
		this.velocity = PlanarVector.Add(AngleMath.Damp(this.velocity, retention, dt), PlanarVector.Scale(this.accumulatedForce, dt));
		this.planarSpeed = this.velocity.Magnitude();
		// With little lean, while moving forward, velocity is turned toward the heading at 2 per
		// second.
		if (Mathf.Abs(this.leanAngle) < 5f && this.planarSpeed > 0.1f && PlanarVector.Dot(this.velocity, this.forward2D) > 0.1)
		{
			this.velocity.MoveTowards(this.forward2D, Scheduler.GetDeltaTime() * 2f);
		}
		this.accumulatedForce = PlanarVector.From(Vector2.zero);
		this.accumulatedTorque = 0f;
		Vector3 step = new Vector3(this.velocity.x * dt, 0f, this.velocity.y * dt);
		this.position += step;
		// The origins move with the vehicle so the bottom-out check below compares against this
		// step's positions.
		frontOrigin += step;
		rearOrigin += step;
		this.yaw += this.yawVelocity * dt;
		float forwardSpeed = PlanarVector.Dot(this.velocity, this.forward2D);
		if (!this.IsCrashed)
		{
			// Slide, backward and side-slope checks run only when at least one wheel is nearly
			// fully on the ground.
			if (this.frontContact > 0.9f || this.rearContact > 0.9f)
			{
				// The slide score multiplies sideways speed by recent landing slip, so sliding
				// alone does not trip it without hard contact changes.
				float slide = Mathf.Abs(this.slideAmount) * (this.frontSlip.Average() + this.rearSlip.Average());
				if (slide > this.slideLossThreshold)
				{
					if (!this.hasLostControl)
					{
						this.LoseControl(CrashReason.HardSlide);
					}
					if (slide > this.slideLossThreshold * 1.2f)
					{
						this.Crash(CrashReason.HardSlide);
					}
				}
				if (forwardSpeed < 2f)
				{
					if (forwardSpeed < -0.05f)
					{
						this.yawVelocity += Mathf.Sin(Scheduler.GetTime() * 1f * forwardSpeed) * 100f * forwardSpeed;
						// The backward limit shrinks with pitch: at pitch 20 it is -5 × 0.8 = -4,
						// so below -4 control is lost and below -8 it crashes. From about 45
						// degrees the limit is 0 and any backward speed past -0.05 crashes.
						float limit = this.minSpeedKph * Mathf.Max(0f, 1f - this.pitch * this.pitch * 0.0005f);
						if (forwardSpeed < limit)
						{
							if (!this.hasLostControl)
							{
								this.LoseControl(CrashReason.BackwardMovement);
							}
							if (forwardSpeed < limit * 2f)
							{
								this.Crash(CrashReason.BackwardMovement);
							}
						}
					}
					// Averages the two ground normals; a sideways component above 0.75 crashes the
					// vehicle at low forward speed.
					Vector3 normal = (this.frontHit.normal + this.rearHit.normal) * 0.5f;
					float sideSlope = Vector3.Dot(normal, this.vehicleRoot.right);
					if (Mathf.Abs(sideSlope) > 0.75f)
					{
						this.Crash(CrashReason.ExtremSlope);
					}
				}
			}
		}
		bool grounded = false;
		// Missing ground within 250 units crashes the vehicle as out of bounds.
		if (Physics.Raycast(this.position + Vector3.up, Vector3.down, out this.groundHit, 250f, (int)this.groundLayer))
		{
			float groundHeight = this.groundHit.point.y;
			float wheelBase = (frontOrigin.y + rearOrigin.y) * 0.5f - this.wheelColliderRadius;
			// Ground above the average height of the two sample points means the vehicle has sunk
			// into terrain.
			if (groundHeight > wheelBase + this.wheelColliderRadius)
			{
				this.Crash(CrashReason.BottomOut);
			}
			float gravityStep = dt * this.gravity;
			// Surface depth weakens gravity; both surfaces fully deep cancel it.
			if (rearSurface > 0f || frontSurface > 0f)
			{
				gravityStep *= 1f - (frontSurface + rearSurface) * 0.5f;
			}
			this.verticalSpeed += gravityStep;
			// Vertical motion is integrated only while the vehicle is above the ground; below it,
			// the vehicle is clamped to the ground next.
			if (groundHeight <= this.position.y)
			{
				this.position.y += this.verticalSpeed * dt;
			}
			float fallSpeed = this.verticalSpeed;
			if (groundHeight > this.position.y)
			{
				// The climb rate is the planar velocity tilted onto the ground plane, so uphill
				// ground lifts the vehicle at least that fast.
				Vector3 slopeVelocity = Quaternion.FromToRotation(Vector3.up, this.groundHit.normal) * new Vector3(this.velocity.x, 0f, this.velocity.y);
				float climb = slopeVelocity.y;
				if (this.verticalSpeed < climb)
				{
					this.verticalSpeed = climb;
				}
				this.position.y = groundHeight + 0.001f;
				// Capping vertical speed at planar speed keeps the ratio under the root below 1,
				// so the root stays real.
				this.verticalSpeed = Mathf.Min(this.verticalSpeed, this.planarSpeed);
				// Planar speed pays for vertical speed gained on contact: planar 10, fall -2 and
				// new vertical 3 give (9 - 4) / 100.01 ≈ 0.05 and retain about 97.5%. A harder
				// fall gives a value above 1, which is clamped to 1.
				float retained = Mathf.Sqrt(1f - (this.verticalSpeed * this.verticalSpeed - fallSpeed * fallSpeed) / (this.planarSpeed * this.planarSpeed + 0.01f));
				retained = Mathf.Min(1f, retained);
				this.velocity = PlanarVector.Scale(this.velocity, retained);
				this.planarSpeed *= retained;
				grounded = true;
			}
			if (!this.hasLostControl && grounded && this.pitch > 60f)
			{
				this.LoseControl(CrashReason.ExtremSlope);
			}
		}
		else if (!this.IsCrashed)
		{
			this.Crash(CrashReason.OutOfBounds);
		}
		if (!this.hasLostControl)
		{
			float submersion = (frontSurface + rearSurface) * 0.5f;
			float speedRatio = this.planarSpeed * this.inverseReferenceSpeed;
			// The threshold lerps with speed ratio: at planar speed 10 it is 0.5 depth.
			if (submersion > Mathf.Lerp(this.waterLevelMin, this.waterLevelMax, speedRatio))
			{
				this.Crash(CrashReason.Water);
			}
		}
		// Total velocity change this step, fed to the window whose peak CheckLanding uses as
		// impact.
		float velocityChange = new Vector3(this.previousVelocity.x - this.velocity.x, this.previousVelocity.y - this.verticalSpeed, this.previousVelocity.z - this.velocity.y).magnitude;
		this.impactHistory.Add(velocityChange);
		// Ground-following pitch runs while either wheel ray is within 2 units; otherwise the
		// airborne branch below runs.
		if (this.frontRayDistance < 2f || this.rearRayDistance < 2f)
		{
			Vector3 wheelDelta = this.rearHit.point - this.frontHit.point;
			float horizontal = Mathf.Sqrt(wheelDelta.x * wheelDelta.x + wheelDelta.z * wheelDelta.z);
			// Pitch in degrees from the slope between the two wheel hits; a higher rear point
			// gives a positive, nose-down pitch under Quaternion.Euler.
			float targetPitch = Mathf.Atan2(wheelDelta.y, horizontal) * 57.29578f;
			// Both distances at 2 give a blend of 1, fully toward airPitch; Lerp clamps larger
			// values.
			float airBlend = this.frontRayDistance * this.rearRayDistance * 0.25f;
			targetPitch = Mathf.Lerp(targetPitch, this.airPitch, airBlend);
			bool pitchAbove = this.pitch > targetPitch;
			bool pitchBelow = this.pitch < targetPitch;
			bool frontFull = this.frontContact > 0.999f;
			bool rearFull = this.rearContact > 0.999f;
			float pitchError = targetPitch - this.pitch;
			float errorOffset = 10f;
			float errorScale = 0.8f;
			// Gain falls smoothly as the error grows: error 10 gives about 0.52, large positive
			// errors near 0 and large negative errors about 1.04.
			float pitchGain = (1.56f - Mathf.Atan((pitchError - errorOffset) * errorScale)) * 0.3325f;
			// The target pitch rate would close a quarter of the error in one step before damping.
			this.pitchVelocity = AngleMath.Damp(this.pitchVelocity, pitchError * 0.25f / dt, 0.5f, dt);
			this.pitch = AngleMath.Damp(this.pitch, this.pitch + this.pitchVelocity * dt, this.pitchDamping, dt);
			float pitchBlend = 0f;
			if (pitchAbove)
			{
				// Nose above target with only the front fully down snaps faster the less the rear
				// touches; otherwise a fixed 0.4 blend is used.
				if (frontFull && !rearFull)
				{
					pitchBlend += 1f - this.rearContact;
				}
				else
				{
					pitchBlend += 0.4f;
				}
			}
			if (pitchBelow && rearFull && !frontFull)
			{
				// The factor is positive only when rear contact exceeds 1, meaning the rear has
				// sunk below the ground; Lerp clamps any negative result to no snap.
				pitchBlend += (1f - this.frontContact) * Mathf.Min(1f, pitchGain * (this.rearContact - 1f) * 50f);
			}
			// With dt 0.02 and blend 0.4, the step moves 80% of the way to the target.
			this.pitch = Mathf.Lerp(this.pitch, targetPitch, dt * pitchBlend * 100f);
			// Both contacts under 0.25 count as airborne; otherwise the landing is checked and any
			// running fall ends.
			if (this.frontContact < 0.25f && this.rearContact < 0.25f)
			{
				this.UpdateFreeFall();
			}
			else
			{
				if (!this.IsCrashed)
				{
					this.CheckLanding();
				}
				if (this.isFalling)
				{
					this.statistics.LastJumpDistance = PlanarVector.Distance(PlanarVector.From(this.position), this.fallStartPosition);
				}
				this.isFalling = false;
			}
		}
		else
		{
			// Far from the ground, pitch eases toward airPitch faster the faster the vehicle moves
			// vertically.
			this.pitch = AngleMath.Damp(this.pitch, this.airPitch, Mathf.Abs(this.airPitchRate * this.verticalSpeed), dt);
			this.UpdateFreeFall();
		}
		// Drift and Grip combine sideways slip as a fraction of speed with brake load, gated by
		// contact: contact 0.2 or more gives the full value.
		PlanarVector side = new PlanarVector(-this.forward2D.y, this.forward2D.x);
		float sideSpeed = Mathf.Abs(PlanarVector.Dot(side, this.velocity)) / (this.planarSpeed + 0.01f);
		float brakeLoad = this.brakeInput * this.planarSpeed;
		this.Drift = (brakeLoad * 0.05f + sideSpeed) * Mathf.Min(1f, this.frontContact * 5f);
		this.Grip = (brakeLoad * 0.1f + sideSpeed) * Mathf.Min(1f, this.rearContact * 5f);
		// Runs before vehicleRoot is moved, so the root still holds last step's pose for measuring
		// travel.
		this.UpdateStatistics(grounded);
		this.vehicleRoot.SetPositionAndRotation(this.position, Quaternion.Euler(0f, this.yaw, 0f) * Quaternion.Euler(this.pitch, 0f, 0f));
		this.body.MovePosition(this.vehicleRoot.position);
		// The collider body's up axis follows upReference relative to the root, not the world up.
		this.body.MoveRotation(Quaternion.LookRotation(this.vehicleRoot.forward, this.upReference.position - this.vehicleRoot.position));
		this.body.velocity = new Vector3(this.velocity.x, this.verticalSpeed, this.velocity.y);
		// The correction computed here is added to steering on the next Update.
		this.LayHeadingCorrection(dt);
		this.totalSpeed = Mathf.Sqrt(this.planarSpeed * this.planarSpeed + this.verticalSpeed * this.verticalSpeed);
	}

	/// <summary>
	/// Measures this step's travel as the gap between the old root pose and the new simulated
	/// position; a positive drop counts as descent and a negative one as ascent.
	/// </summary>
	private void UpdateStatistics(bool grounded)
	{
		float distance = PlanarVector.Distance(PlanarVector.From(this.vehicleRoot.position), PlanarVector.From(this.position));
		float drop = this.vehicleRoot.position.y - this.position.y;
		if (drop > 0f)
		{
			this.statistics.Descent += drop;
		}
		else
		{
			this.statistics.Ascent -= drop;
		}
		this.statistics.Distance += distance;
		if (!grounded)
		{
			this.statistics.AirDistance += distance;
		}
		else
		{
			// Grounded distance counts as coasting or unbraked when throttle or brake stays under
			// 0.05.
			if (this.throttleInput < 0.05f)
			{
				this.statistics.CoastDistance += distance;
				this.statistics.AddCoasting(distance);
			}
			if (this.brakeInput < 0.05f)
			{
				this.statistics.UnbrakedDistance += distance;
				this.statistics.AddUnbraked(distance);
			}
		}
		this.statistics.Speed = this.planarSpeed;
	}

	/// <summary>
	/// Called every airborne step; the first call records where the fall started and publishes the
	/// free-fall event once. Exceeding the time or the height loses control.
	/// </summary>
	private void UpdateFreeFall()
	{
		if (this.hasLostControl)
		{
			return;
		}
		if (!this.isFalling)
		{
			this.fallDeadline = Scheduler.GetTime() + this.maxFreeFallTime;
			this.fallStartHeight = this.position.y;
			this.fallStartPosition = PlanarVector.From(this.position);
			this.isFalling = true;
			EventBus.Publish(GameEvent.BIKER_START_FREEFALL);
		}
		if (this.fallDeadline < Scheduler.GetTime())
		{
			this.LoseControl(CrashReason.FallTime);
		}
		float fallen = this.fallStartHeight - this.position.y;
		if (fallen > this.maxFreeFallHeight)
		{
			this.LoseControl(CrashReason.FallHeight);
		}
	}

	/// <summary>
	/// Decides whether touching down after air or under lost control ends in a crash.
	/// </summary>
	private void CheckLanding()
	{
		float frontSlipAverage = this.frontSlip.Average();
		float rearSlipAverage = this.rearSlip.Average();
		// Shock is the squared weighted slip; averages of 0.1 each give 0.368 squared ≈ 0.135,
		// which is above 0.05 and reports strength 0.258 and duration 0.0235.
		float shock = frontSlipAverage * 1.92f + rearSlipAverage * 1.76f;
		shock *= shock;
		// A peak velocity change of 20 gives an impact of 1, compared against the vehicle's
		// ImpactTolerance.
		float impact = this.impactHistory.Peak() * 0.05f;
		if (shock > 0.05f)
		{
			this.impactReporter.Report(0.15f + shock * 0.8f, Mathf.Min(0.3f, 0.1f * (0.1f + shock)));
		}
		if (this.isFalling)
		{
			this.statistics.TotalFallHeight += this.fallStartHeight - this.position.y;
		}
		if (impact > this.locomotionParams.ImpactTolerance)
		{
			if (this.isFalling)
			{
				this.statistics.CrashFallHeight = this.fallStartHeight - this.position.y;
			}
			this.statistics.CrashImpact = impact;
			this.Crash(CrashReason.FallImpact);
		}
		// Once control is lost, any impact above the tolerance set by LoseControl, or the passing
		// of its deadline, crashes. This is only checked while a wheel is on the ground.
		if (this.hasLostControl && !this.IsCrashed)
		{
			if (impact > this.lostControlImpactTolerance || Scheduler.GetTime() > this.lostControlDeadline)
			{
				if (this.isFalling)
				{
					this.statistics.CrashFallHeight = this.fallStartHeight - this.position.y;
				}
				this.Crash(CrashReason.LostControl);
			}
		}
	}

	/// <summary>
	/// Restores the bike's appearance that Crash hid and resets every ragdoll part's pose.
	/// </summary>
	private void HideRagdoll()
	{
		if (this.ragdollRoot != null)
		{
			this.ragdollRoot.gameObject.SetActive(false);
			for (int i = 0; i < this.ragdollParts.Length; i++)
			{
				this.ragdollParts[i].ResetPose();
			}
		}
		for (int j = 0; j < this.renderers.Count; j++)
		{
			this.renderers[j].enabled = true;
		}
		this.headlightSway.SetLightGroupVisible(true);
	}

	/// <summary>
	/// Each call restarts the deadline: 0.5 with a stricter 0.05 impact tolerance for external
	/// triggers and extreme slopes, 4 with 0.01 otherwise. It also freezes ReferencePosition.
	/// </summary>
	private void LoseControl(CrashReason reason)
	{
		Log.Write(LogLevel.Verbose, "Losing control because {0}.", new object[] { reason });
		this.hasLostControl = true;
		this.state = VehicleController.VehicleState.LosingControl;
		if (reason == CrashReason.ExternalTrigger || reason == CrashReason.ExtremSlope)
		{
			this.lostControlDeadline = Scheduler.GetTime() + 0.5f;
			this.lostControlImpactTolerance = 0.05f;
		}
		else
		{
			this.lostControlDeadline = Scheduler.GetTime() + 4f;
			this.lostControlImpactTolerance = 0.01f;
		}
		this.crashPosition = this.vehicleRoot.position;
		this.lostControlReason = reason;
		this.isTrackingPosition = false;
		this.lostControlPosition = this.position;
	}

	/// <summary>
	/// LostControl keeps the position and reason saved by LoseControl; NoCrash only logs and leaves
	/// the reason unchanged.
	/// </summary>
	private void Crash(CrashReason reason)
	{
		switch (reason)
		{
		case CrashReason.LostControl:
			this.crashReason = this.lostControlReason;
			break;
		case CrashReason.NoCrash:
			Log.Warning(LogLevel.Verbose, "Crashed without specifing a reason!", Array.Empty<object>());
			break;
		default:
			this.crashPosition = this.vehicleRoot.position;
			this.crashReason = reason;
			break;
		}
		Log.Write(LogLevel.Verbose, "Crash because {0}.", new object[] { reason });
		this.hasLostControl = true;
		this.state = VehicleController.VehicleState.Crashed;
		// Freezes and disables the collider body and hides the bike so only the ragdoll remains.
		this.body.constraints = RigidbodyConstraints.FreezeAll;
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		for (int j = 0; j < this.renderers.Count; j++)
		{
			this.renderers[j].enabled = false;
		}
		this.headlightSway.SetLightGroupVisible(false);
		if (this.ragdollRoot == null || this.ragdollParts == null)
		{
			this.SetupRagdoll();
		}
		this.ragdollRoot.gameObject.SetActive(true);
		this.ragdollRoot.transform.position = this.vehicleRoot.position;
		this.ragdollRoot.transform.rotation = this.vehicleRoot.rotation;
		// A fall impact launches the ragdoll with the pre-step velocity scaled twice, 1.44 times
		// with the default; other crashes use the current velocity scaled once.
		Vector3 inheritedVelocity = this.previousVelocity * this.ragdollInheritVelocity;
		if (this.crashReason == CrashReason.FallImpact)
		{
			inheritedVelocity *= this.ragdollInheritVelocity;
		}
		else
		{
			inheritedVelocity = new Vector3(this.velocity.x, this.verticalSpeed, this.velocity.y) * this.ragdollInheritVelocity;
		}
		// Water crashes release the ragdoll parts in 20 of 100 cases; all other crashes always
		// release them.
		bool release = reason != CrashReason.Water || UnityEngine.Random.Range(0, 100) < 20;
		for (int k = 0; k < this.ragdollParts.Length; k++)
		{
			this.ragdollParts[k].Activate();
			this.ragdollParts[k].SetVelocity(inheritedVelocity, Vector3.zero);
			if (release)
			{
				this.ragdollParts[k].Release();
			}
		}
		// Collisions are ignored between ragdoll colliders where one is an ancestor of the other,
		// so connected parts do not push each other apart.
		Collider[] ragdollColliders = this.ragdollRoot.GetComponentsInChildren<Collider>();
		for (int x = 0; x < ragdollColliders.Length; x++)
		{
			for (int y = x + 1; y < ragdollColliders.Length; y++)
			{
				if (ragdollColliders[x].transform.IsChildOf(ragdollColliders[y].transform) || ragdollColliders[y].transform.IsChildOf(ragdollColliders[x].transform))
				{
					Physics.IgnoreCollision(ragdollColliders[x], ragdollColliders[y], true);
				}
			}
		}
		// Motion is zeroed so speed outputs read 0 after the crash.
		this.velocity = PlanarVector.From(Vector3.zero);
		this.planarSpeed = 0f;
		this.verticalSpeed = 0f;
		this.IsCrashed = true;
		EventBus.Publish(GameEvent.PlayerCrashed);
		EventBus.Publish(CheatEventId.BIKER_END_RUNNING);
	}

	/// <summary>
	/// The ragdoll is the player's HandTransform hierarchy, and every decay controller under it is
	/// linked to this vehicle's impact reporter.
	/// </summary>
	private void SetupRagdoll()
	{
		this.ragdollRoot = PlayerManager.Get(this.slotIndex).Controller.HandTransform;
		this.ragdollParts = this.ragdollRoot.GetComponentsInChildren<RagdollBodyPart>();
		ImpactDecayController[] decayControllers = this.ragdollRoot.GetComponentsInChildren<ImpactDecayController>();
		for (int i = 0; i < decayControllers.Length; i++)
		{
			decayControllers[i].Activate(this.impactReporter);
		}
	}

	private void UpdateCenterOfMass()
	{
		this.centerOfMass = this.vehicleRoot.TransformPoint(Vector3.forward * this.centerOfMassOffset);
	}

	/// <summary>
	/// Builds one wheel's planar force from ground normal and velocity: a sideways grip force, a
	/// downhill pull, and a drive or brake force along the heading. It also returns the sideways
	/// speed through lateralSpeed.
	/// </summary>
	private PlanarVector ComputeWheelForce(PlanarVector heading, Vector3 normal, Vector3 origin, float drive, float brake, out float lateralSpeed)
	{
		// Capping the normal's y keeps Asin defined and the flatness below 1.
		normal.y = Mathf.Min(0.99999f, normal.y);
		PlanarVector slope = PlanarVector.From(normal);
		float slopeMagnitude = slope.Magnitude();
		PlanarVector side = new PlanarVector(-heading.y, heading.x);
		// Side is the heading turned 90 degrees, so lateral is the velocity component across the
		// wheel, negated to oppose it.
		float lateral = -(side.x * this.velocity.x + side.y * this.velocity.y);
		PlanarVector lateralForce = PlanarVector.Scale(PlanarVector.Scale(lateral, side), this.ScaleGrip(this.grip, Mathf.Abs(lateral)) + this.ground.Drag);
		float slopeAlong = PlanarVector.Dot(slope, heading);
		PlanarVector slopeForward = PlanarVector.Scale(slopeAlong, heading);
		// The extra downhill pull starts once the horizontal part of the normal exceeds 0.25
		// (about 14.5 degrees) and grows with its cube.
		float steepness = Mathf.Max(0f, slopeMagnitude - 0.25f);
		PlanarVector steepForce = PlanarVector.Scale(PlanarVector.Scale(PlanarVector.Scale(slope, steepness), steepness), steepness);
		// With gravity -12 and slopeFactor 0.1, the downhill terms are scaled by 1.2.
		PlanarVector gravityForce = PlanarVector.Scale(PlanarVector.Scale(PlanarVector.Add(slopeForward, steepForce), -this.gravity), this.slopeFactor);
		// Flat ground gives about 1; at 45 degrees asin gives half of π/2, and 0.5 to the power
		// 2.8 ≈ 0.144, so drive fades sharply on steep ground.
		float flatness = Mathf.Asin(normal.y) / 1.5707964f;
		flatness = Mathf.Pow(flatness, 2.8f);
		float forwardSpeed = PlanarVector.Dot(this.velocity, heading);
		// Braking always opposes forward motion and reaches full strength at 0.1 forward speed
		// either way.
		float brakeDirection = Mathf.Clamp(forwardSpeed * -10f, -1f, 1f);
		float driveAmount = drive * flatness;
		float brakeAmount = brake * brakeDirection;
		float lateralGrip = this.lateralGripCurve.Evaluate(Mathf.Abs(lateral));
		PlanarVector driveForce = PlanarVector.Scale(PlanarVector.Scale(PlanarVector.Scale(heading, this.ScaleGrip(this.grip, forwardSpeed)), driveAmount + brakeAmount), lateralGrip);
		// Braking below 1.5 speed cuts the downhill pull to 10% and multiplies sideways grip by
		// 10, holding the vehicle nearly still.
		if (this.planarSpeed < 1.5f && brake > 0.1f)
		{
			gravityForce = PlanarVector.Scale(gravityForce, 0.1f);
			lateralForce = PlanarVector.Scale(lateralForce, 10f);
		}
		lateralSpeed = lateral;
		return PlanarVector.Add(PlanarVector.Add(lateralForce, gravityForce), driveForce);
	}

	/// <summary>
	/// Planar cross product of the lever arm and the force, divided by the force magnitude;
	/// ApplyWheelForce multiplies the magnitude back in.
	/// </summary>
	private float ComputeTorque(PlanarVector point, PlanarVector force, float magnitude, PlanarVector center)
	{
		PlanarVector arm = PlanarVector.Subtract(point, center);
		return (force.x * arm.y - force.y * arm.x) / magnitude;
	}

	/// <summary>
	/// Casts down from 2 units above each sample, reaching one radius below it. The depth amount is
	/// 0.25 with a surface level with the sample and 1 once the surface is 1.5 units above it, with
	/// radius 0.5. A hit collider is expected to carry a MeshSurfaceSampler, whose normal becomes
	/// the surface push.
	/// </summary>
	private bool SampleSurfaces(Vector3 raycastPosFront, Vector3 raycastPosBack, out float frontAmount, out float rearAmount, out PlanarVector frontForce, out PlanarVector rearForce)
	{
		RaycastHit raycastHit;
		RaycastHit raycastHit2;
		float num = 2f;
		Vector3 vector = new Vector3(0f, num, 0f);
		float maxDistance = num + this.wheelColliderRadius;
		bool result = false;
		frontAmount = 0f;
		rearAmount = 0f;
		if (Physics.Raycast(raycastPosFront + vector, Vector3.down, out raycastHit, maxDistance, (int)this.surfaceLayer, QueryTriggerInteraction.Ignore))
		{
			frontAmount = Mathf.Clamp01((maxDistance - raycastHit.distance) / (this.wheelColliderRadius * 4f));
			frontForce = PlanarVector.From(raycastHit.collider.GetComponent<MeshSurfaceSampler>().GetNormal(raycastHit.triangleIndex, raycastHit.barycentricCoordinate) * frontAmount);
			SurfaceEffects.Emit(raycastHit.collider.gameObject, this.vehicleRoot, raycastHit.point, new Vector3(this.velocity.x, this.verticalSpeed, this.velocity.y));
			result = true;
		}
		else
		{
			frontForce = PlanarVector.From(Vector3.zero);
		}
		if (Physics.Raycast(raycastPosBack + vector, Vector3.down, out raycastHit2, maxDistance, (int)this.surfaceLayer, QueryTriggerInteraction.Ignore))
		{
			rearAmount = Mathf.Clamp01((maxDistance - raycastHit2.distance) / (this.wheelColliderRadius * 4f));
			rearForce = PlanarVector.From(raycastHit2.collider.GetComponent<MeshSurfaceSampler>().GetNormal(raycastHit2.triangleIndex, raycastHit2.barycentricCoordinate) * rearAmount);
			SurfaceEffects.Emit(raycastHit2.collider.gameObject, this.vehicleRoot, raycastHit2.point, new Vector3(this.velocity.x, this.verticalSpeed, this.velocity.y));
			result = true;
		}
		else
		{
			rearForce = PlanarVector.From(Vector3.zero);
		}
		return result;
	}

	/// <summary>
	/// Adds the weighted force and its torque about the center of mass to this step's accumulators.
	/// </summary>
	private void ApplyWheelForce(PlanarVector point, PlanarVector relativeForce, float lerpFactor)
	{
		this.forceToggle = !this.forceToggle;
		// Near-zero weights or forces return early, which also keeps ComputeTorque from dividing
		// by zero.
		if (lerpFactor < 1E-06f)
		{
			return;
		}
		float num = relativeForce.Magnitude();
		if (num > -1E-06f && num < 1E-06f)
		{
			return;
		}
		float torque = this.ComputeTorque(point, relativeForce, num, PlanarVector.From(this.centerOfMass));
		this.accumulatedForce = PlanarVector.Add(this.accumulatedForce, PlanarVector.Scale(relativeForce, lerpFactor));
		this.accumulatedTorque += torque * num * lerpFactor;
	}

	private float ScaleGrip(float gripAmount, float speed)
	{
		return gripAmount * this.locomotionParams.GripFactor(speed);
	}

	/// <summary>
	/// Weighted average of vehicle and terrain grip in which the lower grip weighs more: vehicle 1
	/// and terrain 0.5 have weights 1 and 1.707, giving about 0.685.
	/// </summary>
	private float GetGrip(float gripAmount, float terrainGripRatio)
	{
		float gripPowerToAdd = this.GetGripPowerToAdd(gripAmount);
		float gripPowerToAdd2 = this.GetGripPowerToAdd(terrainGripRatio);
		return (terrainGripRatio * gripPowerToAdd2 + gripAmount * gripPowerToAdd) / (gripPowerToAdd2 + gripPowerToAdd);
	}

	private float GetGripPowerToAdd(float gripAmount)
	{
		return (1f - gripAmount) * 1.4142135f + 1f;
	}

	/// <summary>
	/// Steers against a sideways ground slope relative to travel: the horizontal part of the ground
	/// normal is dotted with the velocity turned 90 degrees. The result is capped at 0.028, scaled
	/// by contact and eased into steerCorrection for the next Update.
	/// </summary>
	private void LayHeadingCorrection(float delta)
	{
		if (this.correctWhileLayingFactor < 0.001f)
		{
			return;
		}
		PlanarVector vector = new PlanarVector(this.groundHit.normal);
		PlanarVector vector2 = new PlanarVector(-this.velocity.y, this.velocity.x);
		float num = PlanarVector.Dot(vector, vector2) * -this.correctWhileLayingFactor;
		num = Mathf.Min(0.028f, num * (this.frontContact + this.rearContact) * 0.6f);
		this.steerCorrection = AngleMath.Damp(this.steerCorrection, num, 0.7f, delta);
	}

	private void AdjustObjectsWithRays()
	{
		RaycastHit raycastHit;
		if (this.hasFrontSuspension)
		{
			// The ray runs along the wheel parent's -right axis. The hit distance minus one
			// radius, as a fraction of the rest length, places the wheel, with compression limited
			// to FrontSuspension: rest length 1, radius 0.5, FrontSuspension 0.3 and a hit at 1.2
			// give 0.7 of the rest offset.
			if (Physics.Raycast(this.frontWheel.parent.position, -this.frontWheel.parent.right, out raycastHit, this.frontSuspensionRayLength, (int)this.groundLayer))
			{
				float num = (raycastHit.distance - this.wheelColliderRadius) * this.frontSuspensionScale;
				this.frontWheel.localPosition = this.frontWheelRestPosition * Mathf.Max(1f - this.locomotionParams.FrontSuspension, num);
			}
			else
			{
				this.frontWheel.localPosition = this.frontWheelExtendedPosition;
			}
		}
		if (this.hasRearSuspension)
		{
			// Only hits closer than one radius compress the rear, rotating the swing arm up to 40
			// degrees times RearSuspension. The rest rotation is restored first because Rotate is
			// relative.
			if (Physics.Raycast(this.rayRL.position, -this.rayRL.up, out raycastHit, 2f, (int)this.groundLayer) && raycastHit.distance < this.wheelColliderRadius)
			{
				this.rearSwingArm.localRotation = this.rearSwingArmRestRotation;
				float compression = (1f - raycastHit.distance / this.wheelColliderRadius) * this.locomotionParams.RearSuspension;
				this.rearSwingArm.Rotate(0f, 0f, -40f * compression);
			}
			else
			{
				this.rearSwingArm.localRotation = this.rearSwingArmRestRotation;
			}
		}
	}

	[Conditional("UNITY_EDITOR")]
	private void OnDrawGizmosSelected()
	{
		// In edit mode Initialize has not run, so the root is taken from the transform here.
		if (this.vehicleRoot == null)
		{
			this.vehicleRoot = base.transform;
		}
		this.DrawWheelGizmos(this.rayFL.position, this.frontContact);
		this.DrawWheelGizmos(this.rayRL.position, this.rearContact);
		Gizmos.color = Color.blue;
		// Recomputed here because outside play the field is not updated by FixedUpdate.
		this.UpdateCenterOfMass();
		Gizmos.DrawSphere(this.centerOfMass, 0.05f);
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(this.vehicleRoot.position, 0.08f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(this.groundHit.point, 0.1f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(this.frontHit.point, 0.08f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(this.rearHit.point, 0.08f);
		Gizmos.color = Color.white;
	}

	/// <summary>
	/// Each sample is drawn with a wheel sphere colored from blue at no contact to red at full
	/// contact.
	/// </summary>
	private void DrawWheelGizmos(Vector3 position, float floorRatio)
	{
		Gizmos.color = VehicleController.gizmoColor;
		Gizmos.DrawLine(position, position + Vector3.down * this.wheelColliderRadius);
		Gizmos.DrawWireSphere(position, this.wheelColliderRadius * 0.1f);
		Gizmos.color = new Color(floorRatio, 0f, 1f - floorRatio);
		Gizmos.DrawWireSphere(position + Vector3.down * this.wheelColliderRadius, this.wheelColliderRadius * 0.75f);
	}

	/// <summary>
	/// Waiting brakes fully, LosingControl wobbles the steering, and Crashed drops all input in
	/// Update.
	/// </summary>
	private enum VehicleState
	{
		Riding,
		Waiting,
		LosingControl,
		Crashed
	}
}

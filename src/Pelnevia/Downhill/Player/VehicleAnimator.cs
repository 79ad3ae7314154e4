/*
 * Feeds a child Animator's steering, acceleration, velocity, vertical speed, grounded and height
 * parameters from the vehicle's motion, lifecycle and track-status components. Each Begin reads
 * state, smooths the inputs and pushes them to the animator. Reset snaps everything to a grounded
 * rest pose and advances the animator one second. Pause and Resume freeze and restore the animator
 * speed. Resume also caches the inverse of the motion boost, which is 0 before the first Resume,
 * so velocity stays 0 until then.
 */
using UnityEngine;

internal class VehicleAnimator : MonoBehaviour, IHandleLifecycle
{
	[SerializeField]
	private float m_animAccelResponsivenss;

	[SerializeField]
	private float m_animSteerResponsivenss;

	private Animator animator;

	private float steering;

	private float acceleration;

	private int steeringHash;

	private int accelerationHash;

	private int velocityHash;

	private int groundedHash;

	private int heightAboveGroundHash;

	private int verticalSpeedHash;

	private float frontContact;

	private float rearContact;

	private float frontHeight;

	private float rearHeight;

	private float velocity;

	private Vector3 velocityVector;

	private float inverseBoost;

	private bool isGrounded;

	private IVehicleMotion motion;

	private IStatePublisher statePublisher;

	private ITrackStatus trackStatus;

	private IVehicleLifecycle lifecycle;

	public VehicleAnimator()
	{
		m_animAccelResponsivenss = 15f;
		m_animSteerResponsivenss = 3f;
		isGrounded = true;
	}

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();
		// Parameter names are hashed once so each frame's setters avoid string lookups.
		steeringHash = Animator.StringToHash("Steering");
		accelerationHash = Animator.StringToHash("Acceleration");
		velocityHash = Animator.StringToHash("Velocity");
		groundedHash = Animator.StringToHash("Grounded");
		heightAboveGroundHash = Animator.StringToHash("HeightAboveGround");
		verticalSpeedHash = Animator.StringToHash("VerticalSpeed");
		motion = GetComponent<IVehicleMotion>();
		statePublisher = GetComponent<IStatePublisher>();
		trackStatus = GetComponent<ITrackStatus>();
		lifecycle = GetComponent<IVehicleLifecycle>();
	}

	public void Begin()
	{
		ReadState();
		ApplyToAnimator();
	}

	private void ReadState()
	{
		frontContact = lifecycle.LeftContact2;
		rearContact = lifecycle.RightContact2;
		frontHeight = lifecycle.LeftRayDistance;
		rearHeight = lifecycle.RightRayDistance;
		velocityVector = new Vector3(motion.PlanarVelocity.x, motion.Speed, motion.PlanarVelocity.y);
		velocity = motion.Throttle * inverseBoost;
		// Progress, Distance and Elevation fill the acceleration input, steering input and
		// acceleration offset respectively. They are smoothed, not snapped.
		UpdateInputs(trackStatus.Progress, trackStatus.Distance, trackStatus.Elevation, false);
	}

	public void Reset()
	{
		velocity = 0f;
		velocityVector = Vector3.zero;
		frontContact = 1f;
		rearContact = 1f;
		isGrounded = true;
		UpdateInputs(0f, 0f, 0f, true);
		ApplyToAnimator();
		animator.speed = 1f;
		// Advancing one second lets the animator settle into the rest pose right away.
		animator.Update(1f);
	}

	public void Pause()
	{
		animator.speed = 0f;
	}

	public void Resume()
	{
		inverseBoost = 1f / motion.Boost;
		animator.speed = 1f;
	}

	private void UpdateInputs(float accelInput, float steerInput, float accelOffset, bool immediate)
	{
		// Steering scales with ground contact. Example: contacts 0.2 and 0.2 give 0.4 × 2.5 = 1.0,
		// and no contact cancels steering.
		steerInput *= Mathf.Min(1f, frontContact + rearContact) * 2.5f;
		// Capped before the offset, so the offset can push the result above 1.
		accelInput = Mathf.Min(1f, accelInput) + accelOffset;
		if (immediate)
		{
			acceleration = accelInput;
			steering = steerInput;
		}
		else
		{
			// Cubing softens small inputs. Example: 0.5 becomes 0.125, while ±1 stays ±1.
			float cubed = Mathf.Clamp(steerInput, -1f, 1f);
			cubed = cubed * cubed * cubed;
			// Closes a fraction of the gap each step. Example: a 0.02 s delta × 3 moves steering 6
			// percent toward the target.
			steering = Mathf.Lerp(steering, cubed, Scheduler.GetDeltaTime() * m_animSteerResponsivenss);
			acceleration = Mathf.Lerp(acceleration, accelInput, Scheduler.GetDeltaTime() * m_animAccelResponsivenss);
		}
		// Grounded when either contact passes its threshold, 0.85 for front and 0.75 for rear.
		isGrounded = frontContact > 0.85f || rearContact > 0.75f;
	}

	private void ApplyToAnimator()
	{
		animator.SetFloat(steeringHash, steering);
		animator.SetFloat(accelerationHash, acceleration);
		animator.SetFloat(velocityHash, velocity);
		animator.SetFloat(verticalSpeedHash, velocityVector.y);
		animator.SetBool(groundedHash, isGrounded);
		if (!isGrounded)
		{
			if (velocityVector.y < 0f)
			{
				// Negative while falling, with a magnitude equal to the seconds until the average
				// ray height is covered. Example: a height of 0.5 at -10 gives -0.05, which is
				// within 0.1 s, so grounded is set early.
				float timeToGround = (frontHeight + rearHeight) * 0.5f / velocityVector.y;
				if (timeToGround > -0.1f)
				{
					animator.SetBool(groundedHash, true);
				}
			}
			// Uses the lower of the two ray heights.
			animator.SetFloat(heightAboveGroundHash, Mathf.Min(frontHeight, rearHeight));
		}
	}
}

/*
 * Declares serializable boid data, a prefab with a count and a list of such groups, plus a fish
 * that swims along an externally set steering Velocity. HandleProximity switches a roaming fish to
 * Returning on an IdleNode alignment and sets any other state back to Roaming on Unknown. While
 * Returning, Simulate blends the target toward the home point and, once close, snaps there and
 * enters Resting, where Simulate does nothing. Each movement step turns SmoothedVelocity toward
 * the capped target, moves and orients the fish, and sets the swim animation from the resulting
 * speed.
 */
using System.Collections.Generic;
using Pelnevia.Framework.Helper;
using UnityEngine;

namespace Pelnevia.Downhill.Environment.Animals.Flocking.Boids
{
    [System.Serializable]
    public class BoidGroup
    {
        public GameObject m_prefab;
        public int m_count;
    }
    [System.Serializable]
    public class BoidCollection
    {
        public List<BoidGroup> m_boidTypes;
    }
}

public class FishController : SteeredAnimal
{
    private static readonly int SwimIntensity = Animator.StringToHash("SwimIntensity");
    private enum FishState
    {
        Roaming,
        Returning,
        Resting
    }

    [SerializeField]
    private GameObject m_fishGameObject;

    private FishState m_state;

    [SerializeField]
    [Header("Swimming Parameters")]
    private VarianceValue m_maxVelocity;
    [SerializeField]
    private VarianceValue m_maxTurnSpeed;
    /// <summary>
    /// Return blend factor, raised over time while Returning and clamped to 0..1 by Lerp; nothing
    /// here resets it, so after one return it stays above 1 and later returns steer fully home from
    /// the start.
    /// </summary>
    private float m_interpolatedFlyModeProgress;

    [SerializeField]
    private VarianceValue m_scale = VarianceValue.Constant(1f);

    [Tooltip("Max delta angle in radians per second")]
    [SerializeField]
    private float m_velocityDirectionAdaptionSpeed = 2f;
    [Tooltip("Max delta magnitude per second")]
    [SerializeField]
    private float m_velocityMagnitudeAdaptionSpeed = 2f;
    [Tooltip("Intensity of swimming animation per sqrMag of desired velocity")]
    [SerializeField]
    private float m_swimSpeedIntensityScale = 0.5f;
    [SerializeField]
    private float m_idleBlendSpeed = 1f;

    [Header("Idle Behaviour")]
    [SerializeField]
    private float m_minTurnDegree = 30f;
    [SerializeField]
    private float m_maxTurnDegree = 80f;
    [SerializeField]
    private float m_turnDuration = 0.4f;
    [SerializeField]
    private float m_minIdleWaitTime;
    [SerializeField]
    private float m_maxIdleWaitTime;
    [SerializeField]
    private float m_idleWaitChance = 0.2f;
    private int m_currentSittingState;
    private Animator m_fishAnimator;
    private float m_landingTriggerTime;

    /// <summary>
    /// Rolls per-instance speed, turn rate and scale; m_state defaults to Roaming.
    /// </summary>
    void Awake()
    {
        m_fishAnimator = m_fishGameObject.GetComponent<Animator>();

        m_maxVelocity.RandomizeValue();
        m_maxTurnSpeed.RandomizeValue();
        m_scale.RandomizeValue();
        transform.localScale *= m_scale.Value;
    }

    public override void Simulate()
    {
        if (m_state != FishState.Resting)
        {
            UpdateSwimmingMovement();
        }
    }

    private void UpdateSwimmingMovement()
    {
        Vector3 targetVelocity = Velocity * m_maxVelocity.Value;
        if (m_state == FishState.Returning)
        {
            Vector3 offVector = HomePosition - CurrentPosition;
            // At progress 0 the target is the flock velocity; with blend speed 1 it becomes the
            // raw offset to home after one second.
            targetVelocity = Vector3.Lerp(targetVelocity, offVector, m_interpolatedFlyModeProgress);
            m_interpolatedFlyModeProgress += Time.deltaTime * m_idleBlendSpeed;
            // Snaps home once fully blended and within about 0.32 units (squared 0.1), keeping
            // only the horizontal heading. The transform is set directly, so CurrentPosition and
            // Rotation are synced to keep later ApplyTransform calls from moving the fish back.
            if (m_interpolatedFlyModeProgress > 1f && targetVelocity.sqrMagnitude < 0.1f)
            {
                Vector3 lookForwardsDirection = transform.forward;
                lookForwardsDirection.y = 0f;
                transform.SetPositionAndRotation(HomePosition, Quaternion.LookRotation(lookForwardsDirection, Vector3.up));
                CurrentPosition = HomePosition;
                Rotation = transform.rotation;
                ChangeState(FishState.Resting);
                return;
            }
        }

        float maxVelocity = m_maxVelocity.Value;
        float targetVelocitySqrMag = targetVelocity.sqrMagnitude;
        // Weaker targets turn faster: squared length 0.25 adds 0.75 to both adaption rates, while
        // 1 or more adds nothing.
        float adaptionBonus = 1f - Mathf.Clamp01(targetVelocitySqrMag);
        // Cap velocity...
        if (targetVelocitySqrMag > maxVelocity * maxVelocity)
        {
            float ratio = maxVelocity / Mathf.Sqrt(targetVelocitySqrMag);
            Vector3 resultTargetVelocity = targetVelocity * (ratio);
            Vector3 desiredVelocity = Vector3.RotateTowards(SmoothedVelocity, resultTargetVelocity,
                Scheduler.GetDeltaTime() * (m_velocityDirectionAdaptionSpeed + adaptionBonus),
                Scheduler.GetDeltaTime() * (m_velocityMagnitudeAdaptionSpeed + adaptionBonus));
            // Vertical speed follows the target directly instead of easing.
            desiredVelocity.y = resultTargetVelocity.y;
            SmoothedVelocity = desiredVelocity;
        }
        else
        {
            Vector3 desiredVelocity = Vector3.RotateTowards(SmoothedVelocity, targetVelocity,
                Scheduler.GetDeltaTime() * (m_velocityDirectionAdaptionSpeed + adaptionBonus),
                Scheduler.GetDeltaTime() * (m_velocityMagnitudeAdaptionSpeed + adaptionBonus));
            desiredVelocity.y = targetVelocity.y;
            SmoothedVelocity = desiredVelocity;
        }

        CurrentPosition += SmoothedVelocity * Scheduler.GetDeltaTime();

        Vector3 lookRotationDirection = SmoothedVelocity;
        lookRotationDirection.y *= 0.1f;
        // Up leans by the difference between the new heading and the current forward, so the fish
        // rolls into turns; pitch is damped to a tenth above.
        Vector3 lookRotationUpUp = lookRotationDirection - transform.forward;
        lookRotationUpUp.y = 1f;
        Quaternion desiredLookRotation = Quaternion.LookRotation(lookRotationDirection, lookRotationUpUp);
        Rotation = Quaternion.RotateTowards(transform.rotation, desiredLookRotation,
            m_maxTurnSpeed.Value * Scheduler.GetDeltaTime());

        ApplyTransform();

        UpdateSwimmingIntensity();
    }

    private void UpdateSwimmingIntensity()
    {
        float swim = 0f;
        // Driven by the smoothed speed, not the target: squared speed 1 gives 0.5, and the
        // intensity saturates at squared speed 2 with the default scale.
        swim = Mathf.Clamp01(SmoothedVelocity.sqrMagnitude * m_swimSpeedIntensityScale);
        m_fishAnimator.SetFloat(SwimIntensity, swim);
    }

    /// <summary>
    /// Only records the state; the fish has no per-state animation or object swaps.
    /// </summary>
    private void ChangeState(FishState state)
    {
        m_state = state;
    }

    public override void HandleProximity(Alignment spawnPoint, bool spawnFinished)
    {
        if (spawnPoint == Alignment.IdleNode)
        {
            if (m_state == FishState.Roaming)
            {
                ChangeState(FishState.Returning);
            }
        }
        else if (spawnPoint == Alignment.Unknown)
        {
            if (m_state != FishState.Roaming)
            {
                ChangeState(FishState.Roaming);
            }
        }
    }

}

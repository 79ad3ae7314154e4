/*
 * Animates one bird that follows an externally set steering Velocity while flying, glides back to
 * its home point when landing, and then plays a randomized sitting idle loop. HandleProximity
 * drives the states: an IdleNode alignment moves a flying bird into Landing, and Unknown sends a
 * sitting or landing bird back to Flying. Simulate integrates flight each step, while sitting
 * behaviour runs from Scheduler delayed calls that reschedule themselves. A separate
 * self-rescheduling chain plays random sounds while the object is active.
 */
using System;
using DG.Tweening;
using Pelnevia.Framework.Audio;
using Pelnevia.Framework.Helper;
using UnityEngine;
using Random = UnityEngine.Random;

public class BirdController : SteeredAnimal
{
    /// <summary>
    /// Animator parameter hashes are computed once so per-frame SetTrigger and SetFloat calls avoid
    /// string lookups.
    /// </summary>
    private static readonly int LiftOff = Animator.StringToHash("LiftOff");
    private static readonly int Land = Animator.StringToHash("Land");
    private static readonly int FlyIntensity = Animator.StringToHash("FlyIntensity");

    [SerializeField]
    private GameObject m_sittingBird;
    [SerializeField]
    private GameObject m_flyingBird;

    [SerializeField]
    private VarianceValue m_scale = VarianceValue.Constant(1f);

    [SerializeField]
    private AudioClipGroup m_randomSounds;
    [SerializeField]
    private float m_minRandomSoundDelay = 10f;
    [SerializeField]
    private float m_maxRandomSoundDelay = 40f;
    /// <summary>
    /// Exponent applied to a uniform random number before it scales the delay range; values above 1
    /// bias delays toward the minimum.
    /// </summary>
    [SerializeField]
    [Range(0.1f, 10f)]
    private float m_randomSoundDelayDistributionGamma = 1.5f;

    [Header("Flying Parameters")]
    [SerializeField]
    private VarianceValue m_maxFlyVelocity;
    [SerializeField]
    private float m_maxFlyVelocityClimbFactor = 0.8f;
    [SerializeField]
    private float m_maxFlyVelocityFallFactor = 1.2f;
    [SerializeField]
    private VarianceValue m_maxFlyTurnSpeed;
    [Tooltip("Max delta angle in radians per second")]
    [SerializeField]
    private float m_velocityDirectionAdaptionSpeed = 2f;
    [Tooltip("Max delta magnitude per second")]
    [SerializeField]
    private float m_velocityMagnitudeAdaptionSpeed = 2f;
    [SerializeField]
    private float m_slopeFlappingIntensityScale = 2f;
    [SerializeField]
    private float m_speedFlappingIntensityScale = 0.1f;
    [SerializeField]
    private float m_turningLeanScale = 2f;
    [SerializeField]
    private float m_landingBlendSpeed = 1f;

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
    /// <summary>
    /// Widens the random pose range past the pose count; indices above 5 wait without a pose, e.g.
    /// 0.4 gives Range(0, 7), so index 6 waits.
    /// </summary>
    [SerializeField]
    private float m_idleWaitChance = 0.2f;

    [Header("Lift Off behaviour")]
    [SerializeField]
    private float m_randomLiftOffTime;

    [Header("Audio")]
    [SerializeField]
    public AudioSource m_flyLoopSound;

    private static readonly int IdleStep0 = Animator.StringToHash("Idle_0");
    private static readonly int IdleStep1 = Animator.StringToHash("Idle_1");
    private static readonly int IdleStep2A = Animator.StringToHash("Idle_2_A");
    private static readonly int IdleStep2B = Animator.StringToHash("Idle_2_B");
    private static readonly int IdleReset = Animator.StringToHash("Idle_Reset");
    private static readonly int Turn = Animator.StringToHash("Turn");
    private static readonly int Landing = Animator.StringToHash("Landing");

    private enum BirdState
    {
        Sitting,
        Landing,
        Flying
    }

    private BirdState m_state;
    /// <summary>
    /// Landing blend factor, which Lerp clamps to 0..1 when mixing flock velocity with the vector
    /// home; values above 1 also allow the final snap. It starts in [-2, 0] so birds begin steering
    /// home at staggered times.
    /// </summary>
    private float m_interpolatedFlyModeProgress;
    private Animator m_flyingAnimator;
    private Animator m_sittingAnimator;
    private int m_currentSittingState;
    private float m_landingTriggerTime;
    private float m_airborneTime;

    /// <summary>
    /// Each instance rolls its own max speed, turn speed and scale, and the scale multiplies the
    /// existing prefab scale; the state starts as Flying without calling ChangeState.
    /// </summary>
    void Awake()
    {
        m_flyingAnimator = m_flyingBird.GetComponent<Animator>();
        m_sittingAnimator = m_sittingBird.GetComponent<Animator>();

        m_maxFlyVelocity.RandomizeValue();
        m_maxFlyTurnSpeed.RandomizeValue();
        m_scale.RandomizeValue();
        transform.localScale *= m_scale.Value;

        m_state = BirdState.Flying;
    }

    public override void Simulate()
    {
        if (m_state == BirdState.Flying || m_state == BirdState.Landing)
        {
            UpdateFlyingMode();
        }
    }

    private void OnEnable()
    {
        if (m_randomSounds != null)
        {
            PlayRandomSounds();
        }
    }

    private void PlayRandomSounds()
    {
        // Raising the uniform value to gamma keeps it in [0, 1]; e.g. 0.25 with gamma 1.5 gives
        // 0.125, so with the defaults the delay is 10 + 0.125 * 30 = 13.75 seconds.
        float randomValue = Mathf.Pow(UnityEngine.Random.Range(0f, 1f), m_randomSoundDelayDistributionGamma);
        Scheduler.DelayedCall(TryStartPlaySound, m_minRandomSoundDelay + randomValue * (m_maxRandomSoundDelay - m_minRandomSoundDelay));
    }

    private void TryStartPlaySound()
    {
        // An inactive object ends the chain without rescheduling; OnEnable starts a new one.
        if (!gameObject.activeSelf)
        {
            return;
        }
        AudioPlayer.Play(m_randomSounds, UnityEngine.Random.Range(0.8f, 1f), transform);

        PlayRandomSounds();
    }

    /// <summary>
    /// Builds the target from the steering Velocity times this bird's speed, caps it for climbing
    /// or falling, turns SmoothedVelocity toward it at a bounded rate, moves and orients the bird,
    /// then drives the flap animation.
    /// </summary>
    private void UpdateFlyingMode()
    {
        Vector3 targetVelocity = Velocity * m_maxFlyVelocity.Value;
        if (m_state == BirdState.Landing)
        {
            if (!LandingAdaption(ref targetVelocity)) return;
        }

        float maxVelocity = m_maxFlyVelocity.Value;
        float targetY = targetVelocity.y;
        // Small dead zone so level flight keeps the base speed; e.g. base 5 caps climbing at 4 and
        // falling at 6 with the default factors.
        if (targetY > 0.01f) // climbing
        {
            maxVelocity *= m_maxFlyVelocityClimbFactor;
        }
        else if (targetY < -0.01f) // falling
        {
            maxVelocity *= m_maxFlyVelocityFallFactor;
        }
        float targetVelocitySqrMag = targetVelocity.sqrMagnitude;
        // Weak targets adapt faster: squared length 0.25 gives a bonus of 0.75, anything at or
        // above 1 gives 0, and landing adds its progress so the final approach tightens.
        float adaptionBonus = 1f - Mathf.Clamp01(targetVelocitySqrMag) + (m_state == BirdState.Landing ? m_interpolatedFlyModeProgress : 0f);
        // Cap velocity...

        if (targetVelocitySqrMag > maxVelocity * maxVelocity)
        {
            // Scales the target onto the cap; e.g. cap 4 and squared length 25 give ratio 0.8, a
            // 4-unit vector.
            float ratio = maxVelocity / Mathf.Sqrt(targetVelocitySqrMag);
            Vector3 resultTargetVelocity = targetVelocity * (ratio);
            Vector3 desiredVelocity = Vector3.RotateTowards(SmoothedVelocity, resultTargetVelocity,
                Scheduler.GetDeltaTime() * (m_velocityDirectionAdaptionSpeed + adaptionBonus),
                Scheduler.GetDeltaTime() * (m_velocityMagnitudeAdaptionSpeed + adaptionBonus));
            // Vertical speed skips the smoothing and follows the target directly, so height
            // changes at once while heading and horizontal speed ease in.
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
        // Pitch is flattened to a tenth so climbs and dives barely tilt the body.
        lookRotationDirection.y *= 0.1f;
        // The up vector leans toward the steering correction, scaled by m_turningLeanScale, so the
        // bird banks into turns; y stays 1 to keep it upright.
        Vector3 lookRotationUp = (targetVelocity - SmoothedVelocity).normalized;
        lookRotationUp.y = 1f;
        lookRotationUp.x *= m_turningLeanScale;
        lookRotationUp.z *= m_turningLeanScale;
        Quaternion desiredLookRotation = Quaternion.LookRotation(lookRotationDirection, lookRotationUp);
        Rotation = Quaternion.RotateTowards(transform.rotation, desiredLookRotation, 
            m_maxFlyTurnSpeed.Value * Scheduler.GetDeltaTime());

        ApplyTransform();

        UpdateFlyModeIntensity(targetVelocitySqrMag, targetY);
    }

    private bool LandingAdaption(ref Vector3 targetVelocity)
    {
        // While progress is 0 or less, Lerp keeps the pure flock velocity; at 1 the target is the
        // raw offset to home.
        Vector3 offVector = HomePosition - CurrentPosition;
        targetVelocity = Vector3.Lerp(targetVelocity, offVector, m_interpolatedFlyModeProgress);
        m_interpolatedFlyModeProgress += Time.deltaTime * m_landingBlendSpeed;
        // Finishing needs a full blend and a target of squared length under 0.1, about 0.32 units
        // from home; the bird then snaps there level, switches to Sitting, and returns false so
        // the caller skips this frame's flight step.
        if (m_interpolatedFlyModeProgress > 1f && targetVelocity.sqrMagnitude < 0.1f)
        {
            Vector3 lookForwardsDirection = transform.forward;
            lookForwardsDirection.y = 0f;
            CurrentPosition = HomePosition;
            Rotation = Quaternion.LookRotation(lookForwardsDirection, Vector3.up);
            ApplyTransform();
            ChangeState(BirdState.Sitting);
            return false;
        }

        return true;
    }

    private void UpdateFlyModeIntensity(float targetMagSqr, float targetY)
    {
        // Flying: e.g. targetY 1 and squared speed 5 give 2 + 0.5 = 2.5. Landing: a positive climb
        // term is squared and a negative one becomes 0, speed lowers the base from 0.5, and
        // progress adds twice its value, so flapping grows near home.
        float climbCoefficient = targetY * m_slopeFlappingIntensityScale;
        float speedModifier = 0f;
        if (m_state == BirdState.Flying)
        {
            speedModifier = Mathf.Clamp01(targetMagSqr * m_speedFlappingIntensityScale);
        }
        else
        {
            speedModifier = 0.5f - 0.5f * Mathf.Clamp01(targetMagSqr * m_speedFlappingIntensityScale) + m_interpolatedFlyModeProgress * 2f;
            climbCoefficient *= Mathf.Max(0f, climbCoefficient);
        }
        m_flyingAnimator.SetFloat(FlyIntensity, climbCoefficient + speedModifier);
    }

    private void ChangeState(BirdState state)
    {
        m_state = state;

        switch (m_state)
        {
            case BirdState.Sitting:
                m_flyingBird.SetActive(false);
                m_sittingBird.SetActive(true);
                // A later lift-off starts smoothing from an upward vector instead of zero.
                SmoothedVelocity = Vector3.up;
                PlaySittingState(Landing);
                Scheduler.DelayedCall(UpdateIdleBehaviour, 0.1f);
                break;
            case BirdState.Flying:
                m_flyingBird.SetActive(true);
                m_sittingBird.SetActive(false);
                // Clearing a pending Land trigger keeps a landing animation from firing after the
                // lift-off.
                m_flyingAnimator.ResetTrigger(Land);
                m_flyingAnimator.SetTrigger(LiftOff);
                m_flyingAnimator.SetFloat(FlyIntensity, 1f);
                break;
            case BirdState.Landing:
                if (!m_flyingBird.activeSelf)
                {
                    m_flyingBird.SetActive(true);
                    m_sittingBird.SetActive(false);
                }
                m_flyingAnimator.ResetTrigger(LiftOff);
                m_flyingAnimator.SetTrigger(Land);
                break;
            default:
                break;
        }
    }

    private void UpdateIdleBehaviour()
    {
        // The loop ends when the bird leaves Sitting or is deactivated; each branch below
        // schedules the next run.
        if (m_state != BirdState.Sitting || !gameObject.activeSelf) return;
        if (m_currentSittingState != 0)
        {
            m_sittingAnimator.ResetTrigger(m_currentSittingState);
        }
        float randomWaitTime = Random.Range(m_minIdleWaitTime, m_maxIdleWaitTime);

        const int poseCount = 5;
        // With poseCount 5 and the default chance 0.2 the upper bound is round(6) = 6, giving
        // indices 0 to 5, of which Turn takes two.
        int poseIdx = Random.Range(0, Mathf.RoundToInt(poseCount * (1f + m_idleWaitChance)));
        if (poseIdx > 5) // wait again
        {
            Scheduler.DelayedCall(UpdateIdleBehaviour, randomWaitTime);
        } 
        else
        {
            switch (poseIdx)
            {
                case 0:
                    PlaySittingState(IdleStep0);
                    Scheduler.DelayedCall(UpdateIdleBehaviour, randomWaitTime);
                    break;
                case 1:
                    PlaySittingState(IdleStep1);
                    Scheduler.DelayedCall(UpdateIdleBehaviour, randomWaitTime);
                    break;
                case 2:
                    PlaySittingState(IdleStep2A);
                    // Short poses hold for half the wait, then FinishedShortPose resets the
                    // animator and resumes the loop.
                    Scheduler.DelayedCall(FinishedShortPose, randomWaitTime * 0.5f);
                    break;
                case 3:
                    PlaySittingState(IdleStep2B);
                    Scheduler.DelayedCall(FinishedShortPose, randomWaitTime * 0.5f);
                    break;
                case 4:
                case 5: // Turn, Sit
                    PlaySittingState(Turn);
                    PlayTurnAnimation(m_turnDuration);
                    Scheduler.DelayedCall(UpdateIdleBehaviour, randomWaitTime);
                    break;
            }
        }        
    }

    private void FinishedShortPose()
    {
        m_sittingAnimator.ResetTrigger(m_currentSittingState);
        m_sittingAnimator.SetTrigger(IdleReset);
        Scheduler.DelayedCall(UpdateIdleBehaviour, Random.Range(m_minIdleWaitTime, m_maxIdleWaitTime));
    }

    private void PlayTurnAnimation(float time)
    {
        // DORotate targets an absolute world yaw of 30 to 80 degrees by default with a random
        // sign, not a turn relative to the current heading.
        transform.DORotate(new Vector3(0f, Random.Range(m_minTurnDegree, m_maxTurnDegree) * (Random.Range(0, 2) > 0 ? 1f : -1f), 0f), time, RotateMode.Fast)
            .SetEase(Ease.InOutCubic);
    }

    private void PlaySittingState(int triggerHash)
    {
        m_sittingAnimator.SetTrigger(triggerHash);
        m_currentSittingState = triggerHash;
    }

    /// <summary>
    /// IdleNode starts landing a flying bird with a random delay; spawnFinished forces progress to
    /// 10 so the blend is full and the snap only waits on distance. Unknown makes any non-flying
    /// bird lift off.
    /// </summary>
    public override void HandleProximity(Alignment spawnPoint, bool spawnFinished)
    {
        if (spawnPoint == Alignment.IdleNode)
        {
            if (m_state == BirdState.Flying)
            {
                m_interpolatedFlyModeProgress = UnityEngine.Random.Range(-2f, 0f);
                ChangeState(BirdState.Landing);
            }

            if (spawnFinished)
            {
                m_interpolatedFlyModeProgress = 10f;
            }
        }
        else if (spawnPoint == Alignment.Unknown)
        {
            if (m_state != BirdState.Flying)
            {
                ChangeState(BirdState.Flying);
            }
        }
    }
}

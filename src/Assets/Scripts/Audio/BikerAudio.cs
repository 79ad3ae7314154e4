/*
 * Drives the rider's looping and one-shot sounds from the vehicle's motion, ground and track
 * state. OnEnable subscribes to event-bus events, resolves the parent interfaces and builds the
 * wind, roll and slide sources. BeginRide arms the per-frame updates and the freewheel click
 * coroutine, and EndRide stops them. The two swap which of their listeners is registered, so only
 * one of them is listening at a time. While riding, Update derives speed values, smooths them with
 * frame-rate-scaled lerps and feeds them to the three sources, and the click coroutine reads the
 * same fields on its own timer.
 */
using System.Collections; 
using Pelnevia.Framework.Audio;
using Pelnevia.Downhill.Tracks.Grounds;
using UnityEngine;

public partial class BikerAudio : MonoBehaviour
{
    [SerializeField]
    private AudioClipGroup m_windAudioClipGroup;
    [SerializeField]
    private AudioClipGroup m_freewheelClickAudioGroup;
    [SerializeField]
    private float m_clickFrequency = 1.5f;
    [SerializeField]
    private float m_clickVolume = 0.5f;
    [SerializeField]
    private AudioClipGroup m_bikerFreefallSounds;
    [SerializeField]
    private AudioClipGroup m_bikerHitSounds;
    [SerializeField]
    private AudioClipGroup m_bikerGroan;
    [SerializeField]
    private float m_mindGroundImpactTimeout;
    
    /// <summary>
    /// These three are resolved from parents in OnEnable, and Update reads them without null
    /// checks, so the parent hierarchy must supply all three interfaces.
    /// </summary>
    private IVehicleMotion m_accelerationController;
    private IVehicleLifecycle m_groundCollisions;
    private ITrackStatus m_wheelController;

    //Sound vars
    private float m_normSpeed;
    private float m_normWheelSpeed;
    private float m_waterDist;

    private float m_usedCurveMultiplier = 1f;
    private float m_characterUpSlopePower;
    private float m_characterSideSlopePower;
    private bool m_isNotAerial;
    private Transform m_transform;
    /// <summary>
    /// This is the earliest Scheduler time at which another slip impact clip may play. BeginRide
    /// sets it to now, and each played impact pushes it forward by m_mindGroundImpactTimeout.
    /// </summary>
    private float m_nextGroundImpactTime;
    /// <summary>
    /// Holds the hash of the ground audio group whose loops are playing; a different hash restarts
    /// both loops.
    /// </summary>
    private int m_groundGroupHash;
    private WindAudioSource windSound;
    private DualBlendedAudioSource rollSound;
    private DualBlendedAudioSource slideSound;

    private void OnEnable()
    {
        // Update computes nothing until BeginRide sets this flag.
        m_isNotAerial = false;
        EventBus.AddListener(GameEvent.BIKER_START_RUNNING, BeginRide);
        EventBus.AddListener(GameEvent.GROUND_IMPACT, GroundImpactHandler);
        EventBus.AddListener(GameEvent.BIKER_START_FREEFALL, FreefallHandler);
        
        m_transform = transform;
        m_accelerationController = GetComponentInParent<IVehicleMotion>();
        m_wheelController = GetComponentInParent<ITrackStatus>();
        m_groundCollisions = GetComponentInParent<IVehicleLifecycle>();
        windSound = new WindAudioSource(m_transform);
        rollSound = new DualBlendedAudioSource(m_transform);
        slideSound = new DualBlendedAudioSource(m_transform);
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.BIKER_START_RUNNING, BeginRide);
        // Both ride listeners are removed, since either one may be registered depending on whether
        // a ride was in progress.
        EventBus.RemoveListener(CheatEventId.BIKER_END_RUNNING, EndRide);
        EventBus.RemoveListener(GameEvent.GROUND_IMPACT, GroundImpactHandler);
        EventBus.RemoveListener(GameEvent.BIKER_START_FREEFALL, FreefallHandler);
    }

    public void BeginRide()
    {
        m_isNotAerial = true;
        windSound.Play(m_windAudioClipGroup);
        // The coroutine is started by name so that the string StopCoroutine in EndRide can stop
        // it; Unity only stops coroutines that way when they were started by string.
        StartCoroutine("FreewheelClickRoutine");
        m_nextGroundImpactTime = Scheduler.GetTime();
        // Swapping the listeners keeps a repeated start event from launching a second click
        // coroutine during a ride.
        EventBus.RemoveListener(GameEvent.BIKER_START_RUNNING, BeginRide);
        EventBus.AddListener(CheatEventId.BIKER_END_RUNNING, EndRide);
    }

    public void EndRide()
    {
        m_isNotAerial = false;
        windSound.Stop();
        rollSound.Stop();
        slideSound.Stop();
        StopCoroutine("FreewheelClickRoutine");
        EventBus.AddListener(GameEvent.BIKER_START_RUNNING, BeginRide);
        EventBus.RemoveListener(CheatEventId.BIKER_END_RUNNING, EndRide);
    }

    public void Update()
    {
        if (!m_isNotAerial) return;

        m_normSpeed = m_accelerationController.Brake / m_accelerationController.Boost; //normSpeed
        m_normWheelSpeed = m_accelerationController.Throttle / m_accelerationController.Boost; //normWheelSpeed 
        m_waterDist = m_wheelController.Progress; //normWaterdist
        
        // Each Lerp with Time.deltaTime * 10 works as exponential smoothing: at 60 fps about 17%
        // of the remaining gap closes per frame.
        m_usedCurveMultiplier = Mathf.Lerp(m_usedCurveMultiplier, (m_accelerationController.Grip + m_accelerationController.Drift) * 0.5f, Time.deltaTime * 10f);
        // The target is 1 when either side ray is within 0.1 and 0 otherwise. The smoothed value
        // scales both roll and slide volume, so both fade out when neither ray is that close.
        m_characterSideSlopePower = Mathf.Lerp(m_characterSideSlopePower, m_groundCollisions.LeftRayDistance < 0.1f || m_groundCollisions.RightRayDistance < 0.1f ? 1f : 0f, Time.deltaTime * 10f);

        m_characterUpSlopePower = Mathf.Lerp(m_characterUpSlopePower, m_normSpeed, Time.deltaTime * 10f);

        //windsounds
        UpdateWind();
        UpdateSkidAndGroundRoll();
    }

    private void UpdateWind()
    {
        windSound.SetVolume(m_characterUpSlopePower);
        windSound.SetPitch(m_characterUpSlopePower);
        windSound.Update();
    }

    private void UpdateSkidAndGroundRoll()
    {
        //groundAudio

        GroundAudioGroup groundAudioGroup = m_groundCollisions.CurrentGround.GroundAudio;
        int groundGroupHash = groundAudioGroup.GetHashCode();
        // The stored hash starts at 0, so the loops start on the first frame that sees a ground
        // group whose hash differs from it.
        if (groundGroupHash != m_groundGroupHash)
        {
            rollSound.Play(groundAudioGroup.rollAudio);
            slideSound.Play(groundAudioGroup.slideAudio);
            m_groundGroupHash = groundGroupHash;
        }

        // A slip above 0.1 on either side plays an impact one-shot, limited by the timeout. Its
        // volume comes from the right-side slip, and the last argument is the summed slip of both
        // sides.
        if (m_groundCollisions.LeftSlipIntensity > 0.1f || m_groundCollisions.RightSlipIntensity > 0.1f)
        {
            if (m_nextGroundImpactTime < Scheduler.GetTime())
            {
                m_nextGroundImpactTime = Scheduler.GetTime() + m_mindGroundImpactTimeout;
                AudioPlayer.Play(groundAudioGroup.impactAudio, m_groundCollisions.RightSlipIntensity, m_transform, m_groundCollisions.RightSlipIntensity + m_groundCollisions.LeftSlipIntensity);
            }
        }
    

        //skid
    
        slideSound.SetPitch(m_characterUpSlopePower);
        // Example: curve 0.6, up-slope 0.5 and side 1 give 0.5 * 2 * 1 * 1 = 1.0. The Min term
        // only attenuates when up-slope power is below 0.01; for instance, 0.005 halves the
        // volume.
        slideSound.SetVolume((m_usedCurveMultiplier - 0.1f) * 2f * Mathf.Min(1f, 100f * m_characterUpSlopePower) * m_characterSideSlopePower);
        //ground roll
        rollSound.SetPitch(m_characterUpSlopePower);
        // Roll fades as cornering rises: up-slope 0.8, curve 0.5 and side 1 give 0.8 - 0.25 =
        // 0.55.
        rollSound.SetVolume((m_characterUpSlopePower - m_usedCurveMultiplier * m_usedCurveMultiplier) * m_characterSideSlopePower);

        rollSound.Update();
        slideSound.Update();
    }

    /// <summary>
    /// Groan and hit play together on every ground impact event, whether or not a ride is active.
    /// </summary>
    private void GroundImpactHandler()
    {
        AudioPlayer.Play(m_bikerGroan, 1f, m_transform);
        AudioPlayer.Play(m_bikerHitSounds, 1f, m_transform);
    }

    private void FreefallHandler()
    {
        AudioPlayer.Play(m_bikerFreefallSounds, 1f, m_transform);
    }

    private IEnumerator FreewheelClickRoutine()
    {
        float waitFrequency = 0f;
        float clickVolume = 0f;
        while (true)
        {
            //Freewheel click volume
            if (m_normSpeed > 0.2f)
            {
                // Clicks fade as m_waterDist rises and are skipped below 20% of m_clickVolume,
                // which happens once m_waterDist reaches 0.8.
                clickVolume = Mathf.Clamp01(1 - m_waterDist) * m_clickVolume;
                if (clickVolume > 0.2f * m_clickVolume) AudioPlayer.Play(m_freewheelClickAudioGroup, clickVolume, m_transform);
            }

            // Example: frequency 1.5, speed 1 and waterDist 0.2 give 1 / (1.5 * 0.7) ≈ 0.95 s.
            // Zero speed or a waterDist of 2/3 or more makes the divisor 0; the float result is
            // then infinity, which clamps to the 1 s ceiling.
            waitFrequency = Mathf.Clamp(1 / (m_clickFrequency * m_normSpeed * (1f - Mathf.Clamp01(m_waterDist * 1.5f))), 0.02f, 1f);

            yield return new WaitForSeconds(waitFrequency);
        }
    }
}

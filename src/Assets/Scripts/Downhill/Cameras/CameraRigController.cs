/*
 * Wraps the ICameraController on the same object and forwards registration, blending, heading and
 * shake calls to it. LateUpdate runs the rig's update and then applies the CameraShake, but only
 * while updateEnabled is set. RESET_COUNTER turns that flag on, entering the bike-scrub state
 * turns it off, and it starts off. Focus distance changes reported by the rig are copied into
 * FocusDistance through the subscription made in OnInitialize, and the lens controller receives
 * the fatigue offset.
 */
using System;
using Pelnevia.Downhill.Cameras;
using UnityEngine;
using UnityEngine.Events;
using Rewired;
using DG.Tweening;
using Pelnevia.Downhill.Cameras.Modifier;

public partial class CameraRigController : CameraRigBase, CameraHolder, IAnimatable
{
    public ICameraController CameraRig
    {
        get
        {
            return this.cameraRig;
        }
        private set
        {
            this.cameraRig = value;
        }
    }

    private void FixedUpdate()
    {
        // Runs every physics step, whether or not updateEnabled is set.
        this.CameraRig.Release();
    }

    public override void ForceUpdate()
    {
        // Runs one LateUpdate even while updates are off, then puts the flag back as it was.
        bool isToggled = this.updateEnabled;
        this.updateEnabled = true;
        this.LateUpdate();
        this.updateEnabled = isToggled;
    }

    protected override void OnInitialize()
    {
        this.cameraShake = base.gameObject.GetComponent<CameraShake>(true);
        this.CameraRig = base.GetComponent<ICameraController>();
        // Keeps FocusDistance in step with the value the rig reports.
        this.CameraRig.Subscribe(new Action<float>(this.OnFocusDistanceChanged));
        this.lensController = base.GetComponent<LensController>();
    }

    private void OnEnable()
    {
        EventBus.AddListener(CheatEventId.EVENT_SECTION_CHANGED, new UnityAction(this.OnSectionChanged));
        EventBus.AddListener(GameEvent.RESET_COUNTER, new UnityAction(this.OnResetCounter));
        EventBus.AddListener(GameEvent.STATE_ENTERED_BIKE_SCRUB, new UnityAction(this.OnBikeScrub));
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(CheatEventId.EVENT_SECTION_CHANGED, new UnityAction(this.OnSectionChanged));
        EventBus.RemoveListener(GameEvent.RESET_COUNTER, new UnityAction(this.OnResetCounter));
        EventBus.RemoveListener(GameEvent.STATE_ENTERED_BIKE_SCRUB, new UnityAction(this.OnBikeScrub));
    }

    private void OnResetCounter()
    {
        this.updateEnabled = true;
    }

    private void OnBikeScrub()
    {
        this.updateEnabled = false;
    }

    private void OnSectionChanged()
    {
        this.CameraRig.ResetBlend();
    }

    public void Register(ITrackable target)
    {
        this.CameraRig.AddOriginPoint(target);
    }

    public void Unregister(ITrackable target)
    {
        this.CameraRig.RemoveOriginPoint(target);
    }

    public void RegisterSpline(SplineProjector spline)
    {
        this.CameraRig.Register(spline);
    }

    public void UnregisterSpline(SplineProjector spline)
    {
        this.CameraRig.Unregister(spline);
    }

    public void BlendTo(CameraModifierParameters parameters, float duration)
    {
        this.CameraRig.ApplyModifier(parameters, duration);
    }

    public void BlendTo(Transform target, float distance, float duration)
    {
        this.CameraRig.ApplyFollow(target, distance, duration);
    }

    public void ResetBlend(float duration, int flags)
    {
        // Passes the duration and flags to the rig's Shake.
        this.CameraRig.Shake(duration, flags);
    }

    public void ShowImpact(float min, float max)
    {
        this.cameraShake.StartShake(min, max);
    }

    /// <summary>
    /// Returns the rig's Heading; SetRotation below writes the same property.
    /// </summary>
    public float GetSmoothing()
    {
        return this.CameraRig.Heading;
    }

    public void SetRotation(float smoothing)
    {
        this.CameraRig.Heading = smoothing;
    }

    public void SetFatigueEffect(float offset)
    {
        // The fatigue offset goes to the lens controller's FocusOffset.
        this.lensController.FocusOffset = offset;
    }

    private void OnFocusDistanceChanged(float distance)
    {
        this.FocusDistance = distance;
    }

    public void ResetView()
    {
        this.CameraRig.ResetBlend();
    }

    private void LateUpdate()
    {
        if (!this.updateEnabled)
        {
            return;
        }
        // The rig computes this frame's pose first, so the shake is applied on top of it.
        this.CameraRig.OnUpdate();
        this.cameraShake.ApplyShake();
    }

    private CameraShake cameraShake;

    /// <summary>
    /// False until RESET_COUNTER arrives, so the rig does not update before then unless ForceUpdate
    /// is called.
    /// </summary>
    private bool updateEnabled;

    private ICameraController cameraRig;

    private LensController lensController;
}

/*
 * Holds the current camera modifier parameters and blends them over time toward a given target or
 * back to the inspector default. BlendTo and Reset both record the current values as the start,
 * choose an end, set the speed to one over the duration and restart progress. Advance must then be
 * called each step to move progress and write the blended values. SnapToDefault jumps straight to
 * the default and stops any transition. Flag bits pick which pairs are blended: 1 for distance, 2
 * for pitch, 4 for vertical shift.
 */
using System;
using Pelnevia.Downhill.Cameras.Modifier;
using UnityEngine;

namespace Pelnevia.Downhill.Cameras
{
    [Serializable]
    public class DynamicCameraParameters
    {
        public DynamicCameraParameters()
        {
        }

        public CameraModifierParameters CurrentParameters { get => m_currentParameter; }

        public void SnapToDefault()
        {
            // Marking the default absolute makes a later Reset interpolate straight to its values
            // rather than treat them as factors.
            m_defaultParameter.absolute = true;
            m_currentParameter = m_defaultParameter;
            m_transition = false;
            m_transitionProgress = 0f;
            m_transitionSpeed = 1f;
        }

        public void BlendTo(CameraModifierParameters target, float duration)
        {
            // BlendTo always blends every axis group; Reset passes its own mask.
            this.m_resetFlags = ResetAxes.All;
            this.m_blendToParameter = target;
            this.m_blendFromParameter = this.m_currentParameter;
            this.m_blendFromParameter.absolute = true;
            // A zero duration gives infinite speed, which Advance finishes in one call. A duration
            // of 0.5 gives speed 2, so each 0.1 s step adds 0.2 progress.
            this.m_transitionSpeed = 1f / duration;
            this.m_transition = true;
            this.m_transitionProgress = 0f;
        }

        public void Reset(float duration, int flags)
        {
            this.m_resetFlags = (ResetAxes)flags;
            this.m_blendFromParameter = this.m_currentParameter;
            this.m_blendFromParameter.absolute = true;
            this.m_blendToParameter = this.m_defaultParameter;
            this.m_transitionSpeed = 1f / duration;
            this.m_transition = true;
            this.m_transitionProgress = 0f;
        }

        public void Advance(float deltaTime)
        {
            if (this.m_transition)
            {
                if (float.IsInfinity(this.m_transitionSpeed))
                {
                    this.m_transitionProgress = 1f;
                }
                else
                {
                    this.m_transitionProgress += deltaTime * this.m_transitionSpeed;
                }
                // Ends the transition at exactly 1 but still applies this last blend, so the
                // values land on the target.
                if (this.m_transitionProgress >= 1f)
                {
                    this.m_transition = false;
                    this.m_transitionProgress = 1f;
                }
                // SmoothStep eases in and out: progress 0.25 gives weight 0.15625, and 0.5 gives
                // 0.5.
                this.ApplyBlend(Mathf.SmoothStep(0f, 1f, this.m_transitionProgress));
            }
        }

        private void ApplyBlend(float weight)
        {
            float inverse = 1f - weight;
            // Absolute targets are a straight interpolation from the start values to the target
            // values.
            if (this.m_blendToParameter.absolute)
            {
                // Groups whose bit is clear keep their current values.
                if (((int)this.m_resetFlags & 1) > 0)
                {
                    this.m_currentParameter.distanceMax = this.m_blendFromParameter.distanceMax * inverse + this.m_blendToParameter.distanceMax * weight;
                    this.m_currentParameter.distanceMin = this.m_blendFromParameter.distanceMin * inverse + this.m_blendToParameter.distanceMin * weight;
                }
                if (((int)this.m_resetFlags & 2) > 0)
                {
                    this.m_currentParameter.pitchMax = this.m_blendFromParameter.pitchMax * inverse + this.m_blendToParameter.pitchMax * weight;
                    this.m_currentParameter.pitchMin = this.m_blendFromParameter.pitchMin * inverse + this.m_blendToParameter.pitchMin * weight;
                }
                if (((int)this.m_resetFlags & 4) > 0)
                {
                    this.m_currentParameter.verticalShiftMax = this.m_blendFromParameter.verticalShiftMax * inverse + this.m_blendToParameter.verticalShiftMax * weight;
                    this.m_currentParameter.verticalShiftMin = this.m_blendFromParameter.verticalShiftMin * inverse + this.m_blendToParameter.verticalShiftMin * weight;
                    return;
                }
            }
            else
            {
                // Non-absolute targets are factors applied to the default: a default distanceMax
                // of 10 with a target of 1.5 ends at 15.
                if (((int)this.m_resetFlags & 1) > 0)
                {
                    this.m_currentParameter.distanceMax = this.m_blendFromParameter.distanceMax * inverse + this.m_defaultParameter.distanceMax * this.m_blendToParameter.distanceMax * weight;
                    this.m_currentParameter.distanceMin = this.m_blendFromParameter.distanceMin * inverse + this.m_defaultParameter.distanceMin * this.m_blendToParameter.distanceMin * weight;
                }
                if (((int)this.m_resetFlags & 2) > 0)
                {
                    this.m_currentParameter.pitchMax = this.m_blendFromParameter.pitchMax * inverse + this.m_defaultParameter.pitchMax * this.m_blendToParameter.pitchMax * weight;
                    this.m_currentParameter.pitchMin = this.m_blendFromParameter.pitchMin * inverse + this.m_defaultParameter.pitchMin * this.m_blendToParameter.pitchMin * weight;
                }
                if (((int)this.m_resetFlags & 4) > 0)
                {
                    this.m_currentParameter.verticalShiftMax = this.m_blendFromParameter.verticalShiftMax * inverse + this.m_defaultParameter.verticalShiftMax * this.m_blendToParameter.verticalShiftMax * weight;
                    this.m_currentParameter.verticalShiftMin = this.m_blendFromParameter.verticalShiftMin * inverse + this.m_defaultParameter.verticalShiftMin * this.m_blendToParameter.verticalShiftMin * weight;
                }
            }
        }

        [SerializeField]
        private CameraModifierParameters m_defaultParameter;

        private CameraModifierParameters m_blendToParameter;

        private CameraModifierParameters m_blendFromParameter;

        private CameraModifierParameters m_currentParameter;

        private ResetAxes m_resetFlags;

        /// <summary>
        /// While false, Advance leaves the parameters untouched.
        /// </summary>
        private bool m_transition;

        private float m_transitionProgress;

        private float m_transitionSpeed = 1f;
    }
}
